/*
 * Drives the application's dialogs and its grid, tile, splitter, combo box, window, font, menu,
 * device-context and visual-manager wrappers through raw pointers. It then checks the fields,
 * window handles and printed window tree that these calls leave behind. Some dialogs come from
 * Open, which starts the application on a new temporary file at 800 by 600 and types a command
 * line, so that openedDialog names the result. Others come from Dlg, which creates a dialog with
 * no start and no bound controls. The helpers read handles from fixed byte offsets, so every
 * offset given to Bound or H must match the layout of the dialog under test.
 */
using System;
using System.IO;
using Xunit;
using static Module1;

/// <summary>The dialogs and the controls.</summary>
public unsafe class ControlTests
{
	/// <summary>
	/// Creates the dialog with no parent and without the start or a command line, so none of its
	/// controls get windows until a test binds them itself.
	/// </summary>
	private static T* Dlg<T>() where T : unmanaged
	{
		T* d = Heap.New<T>();
		DialogCreate((CDialog*)d, 0, null);
		return d;
	}

	/// <summary>
	/// The returned record is what DDX_Control and the DoDataExchange calls need in order to bind
	/// controls of the dialog at d.
	/// </summary>
	private static CDataExchange* DX(void* d) => DataExchange((CWnd*)d, 0);

	/// <summary>
	/// Each Open call sets this field, and later Act calls reuse it, so a test must call Open
	/// before it types more command lines.
	/// </summary>
	private CDlgOuter* outer;

	/// <summary>Opens a dialog by the start's typed line, as a user does.</summary>
	private T* Open<T>(string line) where T : unmanaged
	{
		// Each test starts its own session on a new temporary file with an 800 by 600 frame; the
		// filter and settings layout checks depend on that size.
		outer = Start(Path.GetTempFileName(), 800, 600);
		Assert.True(Act(outer, line));
		// openedDialog is read right after Act, so it points at the dialog that this command line
		// just opened.
		return (T*)openedDialog;
	}

	/// <summary>
	/// A window object keeps its handle 32 bytes in, so H(d) is the dialog's own handle and H(d,
	/// 480) is the handle of the member control embedded at +480.
	/// </summary>
	private static int H(void* p, int at = 0) => Heap.Field(p, at + 32);

	/// <summary>A control (216 bytes, enough for a splitter) bound under the dialog.</summary>
	private static CWnd* Ctl(void* dlg, int id = 1)
	{
		CWnd* c = Heap.New<CWnd>(216);
		// Binding under id gives the control a window, which later H(c) and GetDlgItem calls find.
		DDX_Control(DX(dlg), id, c);
		return c;
	}

	private static void Bound(void* d, int[] ids, params int[] at)
	{
		// ids and at are paired by index, so at must be at least as long as ids. Each control
		// needs a nonzero handle equal to the one GetDlgItem finds under its id, and a failure
		// message names that id.
		for (int i = 0; i < ids.Length; i++)
			Assert.True(H(d, at[i]) != 0 && GetDlgItem(H(d), ids[i]) == H(d, at[i]), "control " + ids[i]);
	}

	/// <summary>
	/// Reads left, top, right and bottom in the same order that the rect assertions use.
	/// </summary>
	private static int[] Ints(void* p) => new[] { Heap.Field(p, 0), Heap.Field(p, 4), Heap.Field(p, 8), Heap.Field(p, 12) };

	/// <summary>The lines (ID, enabled, text) that the stand-in prints for the dialog's windows.</summary>
	private static string Tree(int h)
	{
		// Console output is redirected for the single PrintWindowTree call and then given back to
		// the previous writer.
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		PrintWindowTree(h, 0);
		Console.SetOut(old);
		return w.ToString();
	}

	/// <summary>
	/// The result is cast to CBCGPPoint or CBCGPRect, so two values make an x, y pair and four
	/// values make a rect.
	/// </summary>
	private static double* Doubles(params double[] v)
	{
		double* p = Heap.New<double>(32);
		for (int i = 0; i < v.Length; i++)
			p[i] = v[i];
		return p;
	}

	[Fact]
	public void DomainEditFillsSavedValuesAndLocksTheKey()
	{
		// The three words after "open domain" become the texts of controls 1036, 1000 and 1001,
		// and the key control 1036 is the one left disabled.
		CDlgDomainAdd* d = Open<CDlgDomainAdd>("open domain key user pass");
		Bound(d, new[] { 1036, 1000, 1001 }, 480, 596, 712);
		string tree = Tree(H(d));
		Assert.Matches("id=1036 .*enabled=0 .*text=\"key\"", tree);
		Assert.Matches("id=1000 .*enabled=1 .*text=\"user\"", tree);
		Assert.Matches("id=1001 .*enabled=1 .*text=\"pass\"", tree);
	}

	[Fact]
	public void DomainAddLeavesControlsUntouchedUnlessTheFlagIsOne()
	{
		CDlgDomainAdd* d = Open<CDlgDomainAdd>("open domain");
		// Opened without saved values, the dialog has no disabled control and no control showing
		// lowercase text.
		Assert.DoesNotMatch("enabled=0|text=\"[a-z]", Tree(H(d)));
		// A key is stored at +832 and the flag byte at +828 is set to 2 before OnInitDialog runs
		// again; the call still returns 1 but changes no control.
		fmk((ATL.aa*)((byte*)d + 832), Heap.Text("key"));
		*((byte*)d + 828) = 2;
		Assert.Equal(1, DlgDomainAddOnInitDialog(d));
		Assert.DoesNotMatch("enabled=0|text=\"[a-z]", Tree(H(d)));
	}

	[Fact]
	public void EmailSettingsBindAndRestartTheTimer()
	{
		CDlgEmailSettings* d = Open<CDlgEmailSettings>("open email");
		Bound(d, new[] { 1008, 1000 }, 484, 600);
		// KillTimer returns 1 for timer id 1, which shows that opening the dialog left that timer
		// running.
		Assert.Equal(1, KillTimer(H(d), 1));
	}

	[Fact]
	public void EmailSettingsPassMessagesToTheBase()
	{
		CDlgEmailSettings* d = Open<CDlgEmailSettings>("open email");
		// Each handler returns the base's value for these arguments, and the dialog is still
		// visible after the kill-focus and timer calls.
		Assert.Equal(1, DlgEmailSettingsOnNcActivate(d, 1));
		Assert.Equal(0, DlgEmailSettingsOnNotify(d, 0, 0, Heap.New<int>(4)));
		Assert.Equal(0, DlgEmailSettingsOnCommand(d, 0, 0));
		DlgEmailSettingsOnKillFocus(d, null);
		DlgEmailSettingsOnTimer(d, 1);
		Assert.Equal(1, IsWindowVisible(H(d)));
	}

	[Fact]
	public void FilterBindsLaysOutAndKeepsItsType()
	{
		CDlgFilter* d = Open<CDlgFilter>("open filter 3");
		Bound(d, new[] { 1008, 1009, 1006, 1007, 1005, 1012 }, 7088, 8432, 9776, 10468, 11160, 11944);
		// At 800 by 600 both children keep 10 pixels at the left and right and 60 at the bottom:
		// right is 800 - 10 = 790 and bottom is 600 - 60 = 540, with tops at 40 and 70.
		Assert.Equal(new[] { 10, 40, 790, 540 }, Heap.Rect(H(d, 1136)));
		Assert.Equal(new[] { 10, 70, 790, 540 }, Heap.Rect(H(d, 13936)));
		// The number typed after "open filter" ends up in the int at +572.
		Assert.Equal(3, Heap.Field(d, 572));
	}

	[Fact]
	public void FilterLayoutPlacesTheSecondChildWhenTheFirstHasNoWindow()
	{
		// The dialog is built with Dlg, so the child at +1136 never gets a window and only the
		// child at +13936 is bound, under id 2001.
		CDlgFilter* d = Dlg<CDlgFilter>();
		DDX_Control(DX(d), 2001, (CWnd*)((byte*)d + 13936));
		// A 200 by 200 size uses the same margins: right is 200 - 10 = 190 and bottom is 200 - 60
		// = 140, while +1136 still has no handle.
		DlgFilterOnSize(d, 0, 200, 200);
		Assert.Equal(0, H(d, 1136));
		Assert.Equal(new[] { 10, 70, 190, 140 }, Heap.Rect(H(d, 13936)));
	}

	[Fact]
	public void SettingsBindAndOpenTheDatabasePathPage()
	{
		CDlgSettingsNew* d = Open<CDlgSettingsNew>("open settings");
		Bound(d, new[] { 1029, 1030, 1031, 1032, 1033, 1034, 1005, 1006, 1009, 1013, 1014, 1039, 1040, 1041, 1043, 1042, 1044, 1015 },
			18808, 20760, 22712, 24696, 26648, 28600, 32520, 34472, 36428, 36544, 36660, 36776, 36892, 37008, 37124, 37240, 37356, 30552);
		// Command 1 creates a child page under id 1 that holds controls 1000 and 1001 and covers
		// the full 800 by 600 client area.
		Assert.True(Act(outer, "command 1"));
		int page = GetDlgItem(H(d), 1);
		Assert.NotEqual(0, GetDlgItem(page, 1000));
		Assert.NotEqual(0, GetDlgItem(page, 1001));
		Assert.Equal(new[] { 0, 0, 800, 600 }, Heap.Rect(page));
		Assert.Equal(1, DlgSettingsNewHandleMessage(d, 0, 0));
	}

	[Fact]
	public void SettingsCommandsShowOnePageEachAndOtherDialogsBind()
	{
		CDlgSettingsNew* d = Open<CDlgSettingsNew>("open settings");
		// Commands 2 and 3 and the context-menu handler leave no child page under ids 1, 4 or 5.
		Assert.True(Act(outer, "command 2"));
		Assert.True(Act(outer, "command 3"));
		DlgSettingsNewOnContextMenu(d, null, default);
		Assert.Equal(0, GetDlgItem(H(d), 1) | GetDlgItem(H(d), 4) | GetDlgItem(H(d), 5));
		// Page 4 holds control 1000 but not 1001, unlike page 1.
		Assert.True(Act(outer, "command 4"));
		int page = GetDlgItem(H(d), 4);
		Assert.NotEqual(0, GetDlgItem(page, 1000));
		Assert.Equal(0, GetDlgItem(page, 1001));
		// Sending command 1 twice after command 5 does not add a second page 1. The tree holds a
		// single id=1 entry, which is shown, while pages 4 and 5 stay but are hidden, and page 5
		// has no control 1000.
		foreach (string command in new[] { "command 5", "command 1", "command 1" })
			Assert.True(Act(outer, command));
		Assert.Equal(0, GetDlgItem(GetDlgItem(H(d), 5), 1000));
		string tree = Tree(H(d));
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(tree, "id=1 "));
		Assert.Matches("id=1 visible=1", tree);
		Assert.Matches("id=4 visible=0", tree);
		Assert.Matches("id=5 visible=0", tree);
		// Dialogs built with Dlg bind only through an explicit DoDataExchange call. The
		// learning-status popup binds no child at all, so its tree prints nothing.
		CDlgIncludeComponent* c = Dlg<CDlgIncludeComponent>();
		DlgIncludeComponentDoDataExchange(c, DX(c));
		Bound(c, new[] { 1008, 1042 }, 6600, 7944);
		CDlgLearningStatusPopup* p = Dlg<CDlgLearningStatusPopup>();
		DlgLearningStatusPopupDoDataExchange(p, DX(p));
		Assert.Equal("", Tree(H(p)));
	}

	[Fact]
	public void ShowHideSeriesBindsItsChecksAndSeesAllOff()
	{
		CDlgShowhideSeries* d = Open<CDlgShowhideSeries>("open series");
		Bound(d, new[] { 1003, 1011, 1012, 1013, 1014, 1015, 1016, 1017 }, 480, 2440, 4400, 6360, 8320, 10280, 12240, 14200);
		// A freshly allocated ST_ShowHideSeries counts as all off.
		Assert.True(ShowHideSeriesIsAllOff(Heap.New<ST_ShowHideSeries>()));
	}

	[Fact]
	public void ShowHideSeriesAnySingleFlagIsNotAllOff()
	{
		// Each of the first eight bytes is checked on its own: setting any one of them to 1 on a
		// fresh struct makes it not all off.
		for (int i = 0; i < 8; i++)
		{
			ST_ShowHideSeries* s = Heap.New<ST_ShowHideSeries>();
			((byte*)s)[i] = 1;
			Assert.False(ShowHideSeriesIsAllOff(s), "flag " + i);
		}
	}

	[Fact]
	public void PleaseWaitCancelSetsTheFlag()
	{
		// gbCancel is a global that other tests share, so it is cleared before the dialog opens
		// and again afterwards.
		gbCancel = false;
		Open<CDlgPleaseWait>("open wait");
		Assert.True(Act(outer, "cancel"));
		Assert.True(gbCancel);
		gbCancel = false;
	}

	[Fact]
	public void PleaseWaitSwallowsClosingKeysAndDoubleClicks()
	{
		CDlgPleaseWait* d = Open<CDlgPleaseWait>("open wait");
		// Five message and parameter pairs are swallowed and return 1. The same messages with
		// other parameters, and another message, return 0.
		foreach (int[] m in new[] { new[] { 256, 27 }, new[] { 256, 13 }, new[] { 163, 0 }, new[] { 515, 0 }, new[] { 260, 115 } })
			Assert.Equal(1, DlgPleaseWaitPreTranslateMessage(d, Heap.Msg(m[0], m[1])));
		Assert.Equal(0, DlgPleaseWaitPreTranslateMessage(d, Heap.Msg(260, 65)));
		Assert.Equal(0, DlgPleaseWaitPreTranslateMessage(d, Heap.Msg(256, 115)));
		Assert.Equal(0, DlgPleaseWaitPreTranslateMessage(d, Heap.Msg(513, 0)));
	}

	[Fact]
	public void MessageBoxCancelKeepsTheStyleAndEndsTheDialog()
	{
		CSysazoMessageBox* d = Open<CSysazoMessageBox>("open msgbox");
		// The style is written at index -16 before activation, so the later check shows that
		// cancel hides the dialog without changing that style.
		SetWindowLongW(H(d), -16, 0x10C80000);
		SysazoMessageBoxOnActivateApp(d, 1, null, 0);
		Assert.Equal(1, IsWindowVisible(H(d)));
		Assert.True(Act(outer, "cancel"));
		Assert.Equal(0x10C80000, GetWindowLongW(H(d), -16));
		Assert.Equal(0, IsWindowVisible(H(d)));
	}

	[Fact]
	public void GridShowsTheSwappedSortArrow()
	{
		CBCGPGridCtrlEx1EXT* g = Heap.New<CBCGPGridCtrlEx1EXT>();
		// With column 2 sorted ascending its header image is 5, while sorting the same column
		// descending gives 4.
		GridSetSortColumn((CBCGPGridCtrl*)g, 2, true);
		Assert.Equal(5, GridCtrlEx1ExtGetHeaderMenuButtonImageIndex(g, 2, 1));
	}

	[Fact]
	public void GridSortImagesSwapDescendingAndShiftTheRest()
	{
		CBCGPGridCtrlEx1EXT* g = Heap.New<CBCGPGridCtrlEx1EXT>();
		GridSetSortColumn((CBCGPGridCtrl*)g, 2, false);
		// Column 2 sorted descending shows 4, while another column, or column 2 queried with 0 as
		// the last argument, gives 3.
		Assert.Equal(4, GridCtrlEx1ExtGetHeaderMenuButtonImageIndex(g, 2, 1));
		Assert.Equal(3, GridCtrlEx1ExtGetHeaderMenuButtonImageIndex(g, 1, 1));
		Assert.Equal(3, GridCtrlEx1ExtGetHeaderMenuButtonImageIndex(g, 2, 0));
	}

	[Fact]
	public void GridRowMetrics()
	{
		CBCGPGridCtrlEx1EXT* g = Heap.New<CBCGPGridCtrlEx1EXT>();
		CBCGPGridCtrlEx1EXTExtraHight* x = Heap.New<CBCGPGridCtrlEx1EXTExtraHight>();
		// Both types set the same four ints at +1500, +1504, +1508 and +1520: the base type uses
		// 20 and the extra-height type uses 50.
		GridCtrlEx1ExtInitMetrics(g);
		GridCtrlExtraHightInitMetrics(x);
		foreach (int at in new[] { 1500, 1504, 1508, 1520 })
		{
			Assert.Equal(20, Heap.Field(g, at));
			Assert.Equal(50, Heap.Field(x, at));
		}
	}

	[Fact]
	public void GridSelectionColoursFollowTheSelectedFlag()
	{
		// The byte at +296 chooses the colour pair that OnDrawValue stores at +32 and +36. When
		// set, the pair is 0xFFFFFF and 14391348; when clear, it is 0 and 0xFFFFFF.
		CBCGPGridItemSelection1* item = Heap.New<CBCGPGridItemSelection1>();
		*((byte*)item + 296) = 1;
		GridItemSelection1OnDrawValue(item, null, default);
		Assert.Equal(new[] { 0xFFFFFF, 14391348 }, new[] { Heap.Field(item, 32), Heap.Field(item, 36) });
		*((byte*)item + 296) = 0;
		GridItemSelection1OnDrawValue(item, null, default);
		Assert.Equal(new[] { 0, 0xFFFFFF }, new[] { Heap.Field(item, 32), Heap.Field(item, 36) });
	}

	[Fact]
	public void GridRemovesARowAndItsDestructorFreesTheRows()
	{
		CBCGPGridCtrlEx1EXT* g = Heap.New<CBCGPGridCtrlEx1EXT>();
		CBCGPGridCtrl* b = (CBCGPGridCtrl*)g;
		CBCGPGridRow* r0 = GridAddRow(b), r1 = GridAddRow(b), r2 = GridAddRow(b), r3 = GridAddRow(b);
		// Trace: the rows are r0 to r3 with index 1 (r1) selected, and removing r1 moves the
		// selection to r2. The rows are then r0, r2 and r3, so index 2 is r3, and removing r0
		// keeps r3 selected. The extra-height destructor, reached through a cast, leaves no
		// current selection.
		GridSetCurSel(b, 1);
		GridCtrlEx1ExtRemoveRow(g, r1);
		Assert.True(GridGetCurSel(b) == r2);
		GridSetCurSel(b, 2);
		GridCtrlEx1ExtRemoveRow(g, r0);
		Assert.True(GridGetCurSel(b) == r3);
		GridCtrlExtraHightDestruct((CBCGPGridCtrlEx1EXTExtraHight*)g);
		Assert.True(GridGetCurSel(b) == null);
	}

	[Fact]
	public void GridPopupItemKeepsItsCheck()
	{
		CBCGPGridPopupDlgItemEX* item = Heap.New<CBCGPGridPopupDlgItemEX>();
		GridPopupDlgItemExSetCheck(item, true);
		Assert.True(GridPopupDlgItemExIsChecked(item));
		GridPopupDlgItemExSetCheck(item, false);
		Assert.False(GridPopupDlgItemExIsChecked(item));
	}

	[Fact]
	public void TilesAreMadeOnFirstUse()
	{
		CBCGPWinUITilesCtrlEx* c = Heap.New<CBCGPWinUITilesCtrlEx>();
		// GetTiles makes the tiles object on its first call and returns the same pointer
		// afterwards; this control kind sets the byte at +8496 to 1.
		CBCGPWinUITiles* t = TilesCtrlExGetTiles(c);
		Assert.True(t != null && TilesCtrlExGetTiles(c) == t);
		Assert.Equal(1, ((byte*)t)[8496]);
		TilesCtrlExDestruct(c);
		// After the destructor runs, an 8528-byte allocation hands back t, which shows that the
		// tiles object was freed.
		Assert.True(@new(8528) == t);
	}

	[Fact]
	public void TilesBottomCaptionsScrollBarHitTestAndRect()
	{
		CBCGPWinUITilesCtrlBottomEx* c = Heap.New<CBCGPWinUITilesCtrlBottomEx>();
		CBCGPWinUITilesEx* t = (CBCGPWinUITilesEx*)TilesCtrlBottomExGetTiles(c);
		Assert.True(t != null && TilesCtrlBottomExGetTiles(c) == (CBCGPWinUITiles*)t);
		// The bottom variant makes its tiles the same way on first use but leaves the byte at
		// +8496 at 0.
		Assert.Equal(0, ((byte*)t)[8496]);
		// The caption made for 7 keeps 7 in its int at +4.
		Assert.Equal(7, Heap.Field(TilesExCreateGroupCaption(t, 7), 4));
		CBCGPPoint* inside = (CBCGPPoint*)Doubles(5, 5), outside = (CBCGPPoint*)Doubles(20, 5);
		// While the scroll-bar rect is all zero, the point (5, 5) is outside it; setting right to
		// 10 and bottom to 100 puts that point inside.
		Assert.False(TilesExIsScrollBarVisible(t, inside));
		*(double*)((byte*)t + 4224) = 10; // scroll bar at +4200, its rect at +8: right, bottom
		*(double*)((byte*)t + 4232) = 100;
		Assert.True(TilesExIsScrollBarVisible(t, inside));
		// Hit testing finds nothing while the tile list at +8 is empty. Once a filter with rect 0,
		// 0, 10, 10 is appended, (5, 5) hits that filter and (20, 5) misses.
		Assert.True(TilesExHitTest(t, inside) == null);
		CBCGPWinUITileExFilter* f = Heap.New<CBCGPWinUITileExFilter>();
		TileExFilterSetRect(f, (CBCGPRect*)Doubles(0, 0, 10, 10));
		Assert.Equal(10.0, *(double*)((byte*)f + 24));
		ListAddTail((ob*)((byte*)t + 8), (ST_CDayNightNode*)f);
		Assert.True(TilesExHitTest(t, inside) == (CBCGPWinUIBaseObject*)f);
		Assert.True(TilesExHitTest(t, outside) == null);
	}

	[Fact]
	public void SplitterLinksAWindowThatSharesItsParent()
	{
		CDialog* p = Dlg<CDialog>();
		CSplitterControl* s = (CSplitterControl*)Ctl(p, 3000);
		CWnd* w = Ctl(p, 3001);
		// Side 1 links go into the list at +188: its count at +12 becomes 1 and its head node
		// holds the window at +8.
		Assert.Equal(1, SplitterControlAddLinkedWindow(s, 1, w));
		Assert.Equal(1, Heap.Field(s, 188 + 12));
		Assert.Equal((int)w, Heap.Field((void*)Heap.Field(s, 188 + 4), 8));
	}

	[Fact]
	public void SplitterRejectsBadLinksAndSetsItsCursorOnlyOverTheClientArea()
	{
		CDialog* p = Dlg<CDialog>();
		CSplitterControl* s = (CSplitterControl*)Ctl(p, 3000);
		CWnd* w = Ctl(p, 3001);
		// A null window, side 2, and a window under another parent dialog are each rejected with
		// 0, and neither the list at +160 nor the one at +188 gains an entry.
		Assert.Equal(0, SplitterControlAddLinkedWindow(s, 0, null));
		Assert.Equal(0, SplitterControlAddLinkedWindow(s, 2, w));
		Assert.Equal(0, SplitterControlAddLinkedWindow(s, 0, Ctl(Dlg<CDialog>(), 3001)));
		Assert.Equal(0, Heap.Field(s, 160 + 12) + Heap.Field(s, 188 + 12));
		*(int*)((byte*)s + 140) = 4242;
		// SetCursor(0) returns the previous cursor. It therefore reads 0 after hit-test code 2 and
		// 4242 after code 1, so the cursor stored at +140 is set only for code 1.
		SetCursor(0);
		Assert.Equal(0, SplitterControlOnSetCursor(s, null, 2, 512));
		Assert.Equal(0, SetCursor(0));
		Assert.Equal(1, SplitterControlOnSetCursor(s, null, 1, 512));
		Assert.Equal(4242, SetCursor(0));
	}

	[Fact]
	public void ComboBoxAddsFindsAndSelects()
	{
		CComboBox* c = (CComboBox*)Ctl(Dlg<CDialog>());
		// AddString appends and returns the new index. Find and select match by prefix regardless
		// of case, so "ban" finds Banana and "app" selects Apple.
		Assert.Equal(0, ComboBoxAddString(c, Heap.Text("Apple")));
		Assert.Equal(1, ComboBoxAddString(c, Heap.Text("Banana")));
		Assert.Equal(1, ComboBoxFindString(c, -1, Heap.Text("ban")));
		Assert.Equal(0, ComboBoxSelectString(c, -1, Heap.Text("app")));
		Assert.Equal(1, ComboBoxSetCurSel(c, 1));
	}

	[Fact]
	public void ComboBoxInsertsSearchesAfterAnIndexWrapsAndMisses()
	{
		CComboBox* c = (CComboBox*)Ctl(Dlg<CDialog>());
		ComboBoxAddString(c, Heap.Text("Banana"));
		// Trace: inserting Cherry at 0 gives Cherry, Banana; -1 appends Blueberry at 2; index 9 is
		// past the end and returns -1. A search for "b" starts after the given index: after 1 it
		// finds Blueberry at 2, and after 2 it wraps round to Banana at 1.
		Assert.Equal(0, ComboBoxInsertString(c, 0, Heap.Text("Cherry")));
		Assert.Equal(2, ComboBoxInsertString(c, -1, Heap.Text("Blueberry")));
		Assert.Equal(-1, ComboBoxInsertString(c, 9, Heap.Text("Fig")));
		Assert.Equal(2, ComboBoxFindString(c, 1, Heap.Text("b")));
		Assert.Equal(1, ComboBoxFindString(c, 2, Heap.Text("b")));
		// A prefix that matches nothing gives -1 from both find and select, and SetCurSel(-1) also
		// returns -1.
		Assert.Equal(-1, ComboBoxFindString(c, -1, Heap.Text("zz")));
		Assert.Equal(-1, ComboBoxSelectString(c, -1, Heap.Text("zz")));
		Assert.Equal(-1, ComboBoxSetCurSel(c, -1));
	}

	[Fact]
	public void RectsAndWindowPlacement()
	{
		CRect* r = RectConstruct(Heap.New<CRect>(), 10, 20, 110, 70);
		// The rect (10, 20, 110, 70) is 110 - 10 = 100 wide, 70 - 20 = 50 high and not empty.
		Assert.Equal(new[] { 100, 50, 0 }, new[] { RectWidth(r), RectHeight(r), RectIsRectEmpty(r) });
		CWnd* w = Ctl(Dlg<CDialog>());
		WndMoveWindow(w, RectOperatorLPRECT(r), 1);
		Assert.Equal(new[] { 10, 20, 110, 70 }, Heap.Rect(H(w)));
		// Offsetting the rect by (5, -5) to (15, 15, 115, 65) does not move the window. Its window
		// rect stays at the values it was moved to, and its client rect starts at 0, 0 with the
		// same 100 by 50 size.
		RectOffsetRect(r, 5, -5);
		Assert.Equal(new[] { 15, 15, 115, 65 }, Ints(r));
		WndGetWindowRect(w, (tagRECT*)r);
		Assert.Equal(new[] { 10, 20, 110, 70 }, Ints(r));
		WndGetClientRect(w, (tagRECT*)r);
		Assert.Equal(new[] { 0, 0, 100, 50 }, Ints(r));
		// RectConstruct with no coordinates gives an empty rect.
		Assert.Equal(1, RectIsRectEmpty(RectConstruct(r)));
		RectSetRect(r, 1, 2, 3, 4);
		Assert.Equal(new[] { 1, 2, 3, 4 }, Ints(r));
	}

	[Fact]
	public void WindowEnableVisibleAndIconic()
	{
		CWnd* w = Ctl(Dlg<CDialog>());
		WndDisable(w);
		// EnableWindow returns 1 when the window was disabled before the call, so 1 after
		// WndDisable and 0 after WndEnable show that each wrapper took effect.
		Assert.Equal(1, EnableWindow(H(w), 0));
		WndEnable(w);
		Assert.Equal(0, EnableWindow(H(w), 1));
		Assert.Equal(1, WndIsWindowVisible(w));
		foy(w, 0);
		Assert.Equal(0, WndIsWindowVisible(w));
		Assert.Equal(0, WndIsIconic(w));
		// WndIsIconic reads the style word: it returns 0 before and 1 once 0x20000000 is written
		// at index -16.
		SetWindowLongW(H(w), -16, 0x20000000);
		Assert.Equal(1, WndIsIconic(w));
		Assert.Equal(H(w), (int)WndGetSafeHwnd(w));
		Assert.True(WndGetSafeHwnd(null) == null);
	}

	[Fact]
	public void FontsAndMenus()
	{
		int* lf = Heap.New<int>(92), back = Heap.New<int>(92);
		// The ints are laid out as a LOGFONTW. Index 0 and index 4 come back unchanged through the
		// font, and FontGetLogFont reports 92 copied.
		lf[0] = -12;
		lf[4] = 700;
		CFont* f = Heap.New<CFont>();
		Assert.Equal(1, FontCreateFontIndirect(f, (tagLOGFONTW*)lf));
		Assert.Equal(92, FontGetLogFont(f, (tagLOGFONTW*)back));
		Assert.Equal(new[] { -12, 700 }, new[] { back[0], back[4] });
		CWnd* w = Ctl(Dlg<CDialog>());
		// A control starts with no font. Setting one gives back an object with the same handle at
		// +4, and setting null clears it again.
		Assert.True(WndGetFont(w) == null);
		WndSetFont(w, f, 1);
		Assert.Equal(Heap.Field(f, 4), Heap.Field(WndGetFont(w), 4));
		WndSetFont(w, null, 0);
		Assert.True(WndGetFont(w) == null);
		CMenu* m = Heap.New<CMenu>();
		// Loading menu 200 stores its handle at +4, which GetSafeHmenu returns; this menu has no
		// submenu at position 0, and a null menu gives null.
		Assert.Equal(1, MenuLoadMenu(m, 200));
		Assert.True(MenuGetSafeHmenu(m) != null && (int)MenuGetSafeHmenu(m) == Heap.Field(m, 4));
		Assert.True(MenuGetSubMenu(m, 0) == null);
		Assert.True(MenuGetSafeHmenu(null) == null);
	}

	[Fact]
	public void DcColoursNeedAnHdc()
	{
		CDC* dc = Heap.New<CDC>();
		// While the handle at +4 is zero both setters throw. Once it is nonzero each setter
		// returns the previous colour: the first brush call reports 0xFFFFFF, the next reports the
		// 0xFF just set, and the pen starts at 0.
		Assert.Throws<ArgumentException>(() => DcSetDCBrushColor(dc, 1));
		Assert.Throws<ArgumentException>(() => DcSetDCPenColor(dc, 1));
		*(int*)((byte*)dc + 4) = 7771;
		Assert.Equal(0xFFFFFFu, DcSetDCBrushColor(dc, 0xFF));
		Assert.Equal(0xFFu, DcSetDCBrushColor(dc, 0));
		Assert.Equal(0u, DcSetDCPenColor(dc, 0xFF00));
		Assert.Equal(0xFF00u, DcSetDCPenColor(dc, 0));
	}

	[Fact]
	public void DateTimeStyleSetsFiveFlagsAndClearsFourWithinItsMask()
	{
		CBCGPDateTimeCtrlEx* c = Heap.New<CBCGPDateTimeCtrlEx>();
		*(uint*)((byte*)c + 120) = 0xFFFFFFFF;
		DateTimeCtrlExSetDefaultState(c);
		Assert.Equal(0xFFFFFE73u, *(uint*)((byte*)c + 120));
	}

	[Fact]
	public void VisualManagerColoursAndForwardedDrawing()
	{
		CBCGPVisualManager2013Ex* v = Heap.New<CBCGPVisualManager2013Ex>();
		// The colour getters return fixed values with no drawing context, and both draw calls
		// return 1 with null contexts.
		Assert.Equal(16711680u, VisualManager2013ExGetHyperlinkColor(v, null));
		Assert.Equal(0u, VisualManager2013ExGetStatusBarTextColor(v, null));
		Assert.Equal(1, VisualManager2013ExDrawCheckBoxState(v, null, default, 0, 1, 1, 0));
		Assert.Equal(1, VisualManager2013ExDrawRadioButton(v, null, default, 0, 1, 1, 0));
		// The first word of the returned record points at its class name. The word at +16 leads,
		// through one more pointer, to the base record, whose first word names the base class.
		byte* rc = (byte*)GetVisualManager2013ExBaseClass();
		Assert.Equal("CSysazoVisualManager", new string((sbyte*)*(int*)rc));
		Assert.Equal("CBCGPVisualManager2013", new string((sbyte*)*(int*)*(int*)(rc + 16)));
	}
}
