// The program's own classes, structures and template instantiations, sized to cover the offsets
// that the code uses.
using System.Runtime.InteropServices;

/// <summary>
/// 844 is the end of the last of the three strings that Open fills, at +832, +836 and +840, 4 bytes
/// each.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 844)] internal struct CDlgDomainAdd { }
[StructLayout(LayoutKind.Sequential, Size = 716)] internal struct CDlgEmailSettings { }
/// <summary>
/// The size covers the two child windows that Open creates at +1136 and +13936.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 15000)] internal struct CDlgFilter { }
[StructLayout(LayoutKind.Sequential, Size = 9288)] internal struct CDlgIncludeComponent { }
[StructLayout(LayoutKind.Sequential, Size = 480)] internal struct CDlgLearningStatusPopup { }
/// <summary>
/// The size covers every CDlgMain offset in use, up to the selection index at +71000, the message
/// string at +70608 and the trackbar handle at +42700.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 73400)] internal struct CDlgMain { }
/// <summary>
/// The page count at +484, which "pages" writes, falls inside this size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8304)] internal struct CDlgNextBack { }
/// <summary>
/// CDlgMain fills +480 to +73880 (480 + 73400), which leaves 116 bytes for the window created at
/// +73880.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 73996)] internal struct CDlgOuter { }
/// <summary>
/// These dialogs take exactly 480 bytes, which is the same offset at which CDlgMain begins inside
/// CDlgOuter.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 480)] internal struct CDlgPleaseWait { }
[StructLayout(LayoutKind.Sequential, Size = 2816)] internal struct CDlgSettingsDatabasePath { }
[StructLayout(LayoutKind.Sequential, Size = 1648)] internal struct CDlgSettingsLearningDuration { }
/// <summary>
/// SettingsPage reads the window handle from +32, the same slot that DlgMainResizePanes tests on
/// each pane.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 37472)] internal struct CDlgSettingsNew { }
[StructLayout(LayoutKind.Sequential, Size = 16160)] internal struct CDlgShowhideSeries { }
[StructLayout(LayoutKind.Sequential, Size = 480)] internal struct CDlgSqlSettings { }
[StructLayout(LayoutKind.Sequential, Size = 480)] internal struct CSysazoMessageBox { }
[StructLayout(LayoutKind.Sequential, Size = 6080)] internal struct CBCGPGridCtrlEx1EXT { }
[StructLayout(LayoutKind.Sequential, Size = 6080)] internal struct CBCGPGridCtrlEx1EXTCheckBoxFilter { }
[StructLayout(LayoutKind.Sequential, Size = 6080)] internal struct CBCGPGridCtrlEx1EXTCustFilter { }
[StructLayout(LayoutKind.Sequential, Size = 6080)] internal struct CBCGPGridCtrlEx1EXTEX111 { }
[StructLayout(LayoutKind.Sequential, Size = 6080)] internal struct CBCGPGridCtrlEx1EXTExtraHight { }
[StructLayout(LayoutKind.Sequential, Size = 6080)] internal struct CBCGPReportCtrlEX { }
/// <summary>
/// Grids take 6080 bytes, and the panes at +1096 and +7176 are exactly 6080 apart, so those two
/// grids sit back to back. Each grid's tooltip window at +312 falls inside it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 6080)] internal struct CBCGPReportCtrlSqlLite { }
[StructLayout(LayoutKind.Sequential, Size = 300)] internal struct CBCGPGridItemSelection1 { }
[StructLayout(LayoutKind.Sequential, Size = 348)] internal struct CBCGPGridPopupDlgItemEX { }
[StructLayout(LayoutKind.Sequential, Size = 296)] internal struct CBCGPGridBoldItem { }
[StructLayout(LayoutKind.Sequential, Size = 296)] internal struct CBCGPGridDurationItem { }
[StructLayout(LayoutKind.Sequential, Size = 296)] internal struct CBCGPGridItemCLickUser { }
[StructLayout(LayoutKind.Sequential, Size = 296)] internal struct CBCGPGridItemExtraHightToolTip { }
/// <summary>
/// The integer item that OnCreateVirtualItemStdAfx builds writes its type at +16 and its value at
/// +24, both well within 296 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 296)] internal struct CBCGPGridItemINT { }
[StructLayout(LayoutKind.Sequential, Size = 1912)] internal struct CBCGPMenuButtonEX { }
[StructLayout(LayoutKind.Sequential, Size = 1908)] internal struct CBCGPMenuButtonBorder { }
[StructLayout(LayoutKind.Sequential, Size = 124)] internal struct CBCGPDateTimeCtrlEx { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CBCGPEditEx { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CBCGPEditListBoxEx { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CBCGPButtonCheck { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CBCGPChartCtrlEx { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPChartVisualObjectEx { }
[StructLayout(LayoutKind.Sequential, Size = 8528)] internal struct CBCGPWinUITilesEx { }
[StructLayout(LayoutKind.Sequential, Size = 2344)] internal struct CBCGPWinUITilesGroupCaptionEx { }
[StructLayout(LayoutKind.Sequential, Size = 268)] internal struct CBCGPWinUITilesCtrlEx { }
[StructLayout(LayoutKind.Sequential, Size = 268)] internal struct CBCGPWinUITilesCtrlBottomEx { }
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct CBCGPWinUITileExFilter { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPVisualManager2013Ex { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CSysazoVisualManager { }
/// <summary>
/// The main-window slot at +28, which Start sets and ProcessGridSelChange reads, falls inside this
/// size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 876)] internal struct CCaldeVexApp { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CDatNode { }
[StructLayout(LayoutKind.Sequential, Size = 60)] internal struct CDayNight { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CDllIsolationWrapperBase { }
[StructLayout(LayoutKind.Sequential, Size = 60)] internal struct CGraphDatahandler { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct CMapStringToInt { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct CMapWordToBool { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct CMapWordToInt { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CParticipent { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CParticipentHelper { }
/// <summary>
/// The application name pointer that RegistryHandlingGetAppRegistryKey reads is the 4-byte slot at
/// +4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CRegistryHandling { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CSQLiteDataAdapterindependent { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CSequence { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CSequenceNode { }
[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct CSortedStringArray { }
[StructLayout(LayoutKind.Sequential, Size = 216)] internal struct CSplitterControl { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CUBAHandler { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ST_CDayNightNode { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ST_COMPONENT_SQL_DETAILS { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ST_LEARNING { }
/// <summary>
/// The level sits at +0 and the 40-byte list at +44, so the list ends exactly at 84. The handler
/// handle at +48 is the list's own +4, which is where fby reads it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 84)] internal struct ST_PEEK_VALUES { }
/// <summary>
/// Four series of 84 bytes fill 336 bytes, and the following-handler pointer at +340 that the
/// "peak" line writes ends at 344.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 344)] internal struct ST_PEEK_VALUES_HANDLER { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct ST_PEEK_VALUES_HANDLER_LIST_HANDLER { }
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct ST_PEEK_VALUES_LIST { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ST_ShowHideSeries { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct stDCSettings { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct je { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jf { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jg { }
/// <summary>
/// One 4-byte slot holds the GCHandle value that GcrootConstruct stores and GcrootAssign reads
/// back.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct kk { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ko { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct lz { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct nv { }
/// <summary>
/// Each 28-byte list keeps its first-node pointer at its own +4. A 12-byte node holds the next
/// pointer at slot 0 and the data at slot 2, which is how IniSectionDestruct walks it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct ab
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct af
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct ia
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct jz
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct ka
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct kj
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct hb
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct hc
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct lr
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct am
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct mh
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct ob
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct kn
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct CNotifyQueue
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct CUBAHandlerPointerList
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct ag
{
    [StructLayout(LayoutKind.Sequential, Size = 20)] internal struct CNode { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct jr
{
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CAssoc { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct ju
{
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CAssoc { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct jw
{
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CAssoc { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct ae
{
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CAssoc { }
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct ki
{
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CAssoc { }
}
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct CSimpleMapIntInt
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CAssoc { }
}
[StructLayout(LayoutKind.Sequential, Size = 72)]
internal struct CIniFile
{
    /// <summary>
    /// The name string takes +0 and the 28-byte key list +4, so the section ends at 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct CIniSection
    {
        /// <summary>
        /// A key is two 4-byte strings, name and value, which IniSectionDestruct frees as key and
        /// key + 1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CIniKey { }
    }
}
