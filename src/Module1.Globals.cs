using System;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    internal static bool gbCancel;

    internal static int gm_nDataindex;

    internal static unsafe CBCGPGridRow* gplastSelRow;

    internal static int nGLastPage;

    internal static unsafe CCaldeVexApp* theApp;

    internal static unsafe ST_PEEK_VALUES_HANDLER* gpPeekValuesHandler;

    /// <summary>CDlgMain's panes: the grids, the report grid and the graph.</summary>
    private static readonly int[] mainPanes = { 832, 1096, 7176, 25416, 32960 };

    internal static void SetPageNumber(int nPage, bool bUpdate)
    {
        nGLastPage = nPage;
    }

    /// <summary>
    /// Records the row's index in the selection index of CDlgMain, which the main window (the
    /// application's m_pMainWnd at +28) holds at +480.
    /// </summary>
    internal static unsafe void ProcessGridSelChange(CBCGPGridRow* pRow)
    {
        byte* outer = (byte*)*(int*)((byte*)AfxGetApp() + 28);
        *(int*)(outer + 480 + 71000) = *(int*)((byte*)pRow + 12);
    }

    /// <summary>
    /// Empty, VT_I2 and VT_I4 values, the kinds that ReportCtrlSqlLiteOnCreateVirtualItem routes
    /// here, become an integer item whose value is a VT_I4 (an empty value gives 0).
    /// </summary>
    internal static unsafe CBCGPGridItem* OnCreateVirtualItemStdAfx(BCGPGRID_DISPINFO* pdi)
    {
        byte* item = (byte*)@new((uint)sizeof(CBCGPGridItemINT));
        short vt = *(short*)((byte*)pdi + 20);
        *(short*)(item + 16) = 3;
        *(int*)(item + 24) = vt == 2 ? *(short*)((byte*)pdi + 28) : vt == 3 ? *(int*)((byte*)pdi + 28) : 0;
        return (CBCGPGridItem*)item;
    }

    /// <summary>
    /// Each pane whose window exists fills the client area below a 40-pixel band, with a 10-pixel
    /// margin.
    /// </summary>
    internal static unsafe void DlgMainResizePanes(CDlgMain* b, int cx, int cy)
    {
        foreach (int offset in mainPanes)
        {
            CWnd* pane = (CWnd*)((byte*)b + offset);
            if (*(int*)((byte*)pane + 32) != 0)
            {
                WndMoveWindow(pane, 10, 40, cx - 20, cy - 50, 1);
            }
        }
    }

    /// <summary>
    /// The settings pages are child dialogs whose ID is their command's number (1, 4, 5): a command
    /// makes its page on first use, shows it over the settings dialog's client area and hides the
    /// other pages.
    /// </summary>
    private static unsafe CWnd* SettingsPage(CDlgSettingsNew* b, int size, int nID)
    {
        int hWnd = *(int*)((byte*)b + 32);
        foreach (int id in new[] { 1, 4, 5 })
        {
            ShowWindow(GetDlgItem(hWnd, id), id == nID ? 5 : 0);
        }
        CWnd* page = fox((CWnd*)b, nID);
        if (page == null)
        {
            page = (CWnd*)@new((uint)size);
            DialogCreate((CDialog*)page, (uint)nID, (CWnd*)b);
        }
        tagRECT* rect = (tagRECT*)@new(16);
        WndGetClientRect((CWnd*)b, rect);
        WndMoveWindow(page, rect, 1);
        delete(rect);
        return page;
    }

    internal static unsafe void DlgSettingsNewShowDatabasePath(CDlgSettingsNew* b)
    {
        CWnd* page = SettingsPage(b, sizeof(CDlgSettingsDatabasePath), 1);
        DlgSettingsDatabasePathDoDataExchange((CDlgSettingsDatabasePath*)page, DataExchange(page, 0));
    }

    internal static unsafe void DlgSettingsNewShowLearningDuration(CDlgSettingsNew* b)
    {
        CWnd* page = SettingsPage(b, sizeof(CDlgSettingsLearningDuration), 4);
        DlgSettingsLearningDurationDoDataExchange((CDlgSettingsLearningDuration*)page, DataExchange(page, 0));
    }

    internal static unsafe void DlgSettingsNewShowSqlSettings(CDlgSettingsNew* b)
    {
        CWnd* page = SettingsPage(b, sizeof(CDlgSqlSettings), 5);
        DlgSqlSettingsDoDataExchange((CDlgSqlSettings*)page, DataExchange(page, 0));
    }

    /// <summary>
    /// A section holds its name (CString at +0) and a list of keys at +4, each key a name and a
    /// value CString. Each key is freed, then the list and the name.
    /// </summary>
    internal static unsafe void IniSectionDestruct(CIniFile.CIniSection* b)
    {
        for (int* node = (int*)*(int*)((byte*)b + 8); node != null; node = (int*)node[0])
        {
            ATL.aa* key = (ATL.aa*)node[2];
            fmq(key);
            fmq(key + 1);
            delete(key);
        }
        ListRemoveAll((kn*)((byte*)b + 4));
        fmq((ATL.aa*)b);
    }

    internal static unsafe CBCGPWinUITilesEx* TilesExConstruct(CBCGPWinUITilesEx* b)
    {
        return b;
    }

    internal static unsafe CBCGPWinUITilesGroupCaptionEx* TilesGroupCaptionExConstruct(CBCGPWinUITilesGroupCaptionEx* b, int nGroupID)
    {
        *(int*)((byte*)b + 4) = nGroupID;
        return b;
    }

    internal static unsafe void GridCtrlEx1ExtDestruct(CBCGPGridCtrlEx1EXT* b)
    {
        GridDestruct((CBCGPGridCtrl*)b);
    }

    internal static unsafe void UbaHandlerDestruct(CUBAHandler* b)
    {
    }

    /// <summary>Frees the handle of each series' CSQLLiteHandler that is still held.</summary>
    internal static unsafe void PeekValuesHandlerDestruct(ST_PEEK_VALUES_HANDLER* b)
    {
        for (int offset = 48; offset < 336; offset += 84)
        {
            if (*(int*)((byte*)b + offset) != 0)
            {
                FreeSQLLiteHandler((kk*)((byte*)b + offset));
            }
        }
    }

    [SecuritySafeCritical]
    internal static unsafe kk* GcrootConstruct(kk* b)
    {
        *(int*)b = (int)(nint)GCHandle.Alloc(null);
        return b;
    }

    [SecurityCritical]
    internal static unsafe kk* GcrootAssign(kk* b, CSQLLiteHandler t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)b);
        handle.Target = t;
        return b;
    }

    /// <summary>
    /// Counterpart of PeekValuesHandlerUninitialize: the four series (total, high, medium, low) get
    /// a CSQLLiteHandler each, on tables named after the handler in one database file, and their
    /// level at +0 (see PeekValuesAddValue).
    /// </summary>
    internal static unsafe void PeekValuesHandlerInitialize(ST_PEEK_VALUES_HANDLER* b, string strDatabase, string strName)
    {
        string[] series = { "Total", "High", "Medium", "Low" };
        int[] levels = { 0, 0, 1, 2 };
        for (int i = 0; i < 4; i++)
        {
            byte* values = (byte*)b + i * 84;
            *(int*)values = levels[i];
            GcrootAssign(GcrootConstruct((kk*)(values + 48)), new CSQLLiteHandler(CSQLShell.Open(strDatabase), strName + series[i]));
        }
    }

    /// <summary>
    /// Level 0 counts the value as high, medium and low (PeekValuesListAddHigh), level 1 as medium
    /// and low (PeekValuesListAddMedium), level 2 as low only (PeekValuesListAddLow).
    /// </summary>
    internal static unsafe void PeekValuesAddValue(ST_PEEK_VALUES* b, ATL.COleDateTime dt, int nCount)
    {
        ST_PEEK_VALUES_LIST* list = (ST_PEEK_VALUES_LIST*)((byte*)b + 44);
        switch (*(int*)b)
        {
            case 0:
                PeekValuesListAddHigh(list, dt, nCount);
                break;
            case 1:
                PeekValuesListAddMedium(list, dt, nCount);
                break;
            case 2:
                PeekValuesListAddLow(list, dt, nCount);
                break;
        }
    }

    /// <summary>True when the series stores the value nValY at the date nValX.</summary>
    internal static unsafe bool fby(ST_PEEK_VALUES_LIST* pList, double nValY, double nValX, ST_PEEK_VALUES* pValues, void* pHandler)
    {
        return efk((kk*)((byte*)pList + 4)).FindValue(nValX, nValY);
    }

    /// <summary>The application's key, HKEY_CURRENT_USER\Software\(name at +4), created when missing.</summary>
    internal static unsafe HKEY__* RegistryHandlingGetAppRegistryKey(CRegistryHandling* b)
    {
        HKEY__* hAppKey;
        fixed (char* path = "Software\\" + new string((char*)*(int*)((byte*)b + 4)))
        {
            return RegCreateKeyW((HKEY__*)HKEY_CURRENT_USER, path, &hAppKey) == 0 ? hAppKey : null;
        }
    }

    internal static unsafe HKEY__* RegistryHandlingGetSectionKey(CRegistryHandling* b, char* lpszSection)
    {
        HKEY__* hAppKey = RegistryHandlingGetAppRegistryKey(b);
        HKEY__* hSectionKey = null;
        if (hAppKey != null)
        {
            if (RegCreateKeyW(hAppKey, lpszSection, &hSectionKey) != 0)
            {
                hSectionKey = null;
            }
            RegCloseKey(hAppKey);
        }
        return hSectionKey;
    }

    internal static unsafe CRuntimeClass* VisualManagerRuntimeClass()
    {
        return RuntimeClass("CSysazoVisualManager", RuntimeClass("CBCGPVisualManager2013", null));
    }

    internal static unsafe void VisualManagerDestruct(CSysazoVisualManager* b)
    {
    }

    /// <summary>Nothing is drawn here; 1 reports the check box as drawn.</summary>
    internal static unsafe int VisualManagerDrawCheckBoxState(CSysazoVisualManager* b, CDC* pDC, CRect rect, int bHighlighted, int nState, int bEnabled, int bPressed)
    {
        return 1;
    }

    internal static unsafe int VisualManagerDrawRadioButton(CSysazoVisualManager* b, CDC* pDC, CRect rect, int bHighlighted, int bChecked, int bEnabled, int bPressed)
    {
        return 1;
    }

    /// <summary>Registered by RegisterAppAtExit: the application object's lists are destroyed at exit.</summary>
    internal static unsafe void DestroyApp()
    {
        if (theApp != null)
        {
            AppRemoveAllSeries(theApp);
        }
    }

    /// <summary>Registered by RegisterPeekValuesHandlerAtExit: the peak-values handler is destroyed at exit.</summary>
    internal static unsafe void DestroyPeekValuesHandler()
    {
        if (gpPeekValuesHandler != null)
        {
            PeekValuesHandlerDestruct(gpPeekValuesHandler);
            gpPeekValuesHandler = null;
        }
    }

    internal static unsafe AFX_MSGMAP* DlgDomainAddMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgEmailSettingsMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgFilterMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgIncludeComponentMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgLearningStatusPopupMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgMainMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgNextBackMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgOuterMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgPleaseWaitMessageMap() => MessageMap(DialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgSettingsDatabasePathMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgSettingsLearningDurationMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgSettingsNewMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgShowhideSeriesMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* DlgSqlSettingsMessageMap() => MessageMap(BCGPDialogMessageMap());
    internal static unsafe AFX_MSGMAP* SplitterControlMessageMap() => MessageMap(WndMessageMap());
    internal static unsafe AFX_MSGMAP* SysazoMessageBoxMessageMap() => MessageMap(BCGPDialogMessageMap());
}
