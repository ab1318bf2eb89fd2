/*
 * Builds a main window out of raw blocks of memory and drives it from typed console lines. Start
 * creates the application object, the peak-values store and the two nested dialogs, and lays them
 * out. Main then hands each line to Act, which either acts on the main window directly or calls
 * Open to make a dialog. Open records that dialog in openedDialog and openedName, and later
 * "command" and "cancel" lines are checked against that record. All window parts are reached
 * through byte offsets into the blocks that Types.cs sizes.
 */
using System;
using System.Globalization;

internal partial class Module1
{
    /// <summary>The paging bar under the main window.</summary>
    internal static unsafe CDlgNextBack* nextBack;

    /// <summary>The dialog opened last, the one that takes commands and cancel, and its name.</summary>
    internal static unsafe byte* openedDialog;

    /// <summary>
    /// Act compares this name before it casts openedDialog, so "command" only reaches a settings
    /// dialog and "cancel" only a wait or msgbox dialog; opening another dialog replaces it.
    /// </summary>
    private static string openedName;

    /// <summary>
    /// Creates the application object, the peak-values store on the database file and the main
    /// window: CDlgOuter with CDlgMain at +480, CDlgMain's controls bound and its panes made, the
    /// grid panes shown and the graph pane hidden, and the paging bar (CDlgNextBack with its buttons
    /// and its control 1000), laid out for the client size.
    /// </summary>
    internal static unsafe CDlgOuter* Start(string strDatabase, int cx, int cy)
    {
        // The application object is published in the module state before any window exists, so
        // later lookups through the application can find it.
        theApp = (CCaldeVexApp*)@new((uint)sizeof(CCaldeVexApp));
        *(int*)((byte*)AfxGetModuleState() + 4) = (int)theApp;
        // The store opens one database file for all four series, whose tables are named
        // "PeekValuesTotal", "PeekValuesHigh" and so on.
        gpPeekValuesHandler = (ST_PEEK_VALUES_HANDLER*)@new((uint)sizeof(ST_PEEK_VALUES_HANDLER));
        PeekValuesHandlerInitialize(gpPeekValuesHandler, strDatabase, "PeekValues");
        // Both at-exit registrations come after the globals they destroy have been set.
        RegisterAppAtExit();
        RegisterPeekValuesHandlerAtExit();
        CDlgOuter* outer = (CDlgOuter*)@new((uint)sizeof(CDlgOuter));
        byte* main = (byte*)outer + 480;
        DialogCreate((CDialog*)outer, 0, null);
        *(int*)((byte*)theApp + 28) = (int)outer;
        // CDlgMain lives inside CDlgOuter at +480 and is created as its child, so it owns no
        // memory of its own.
        DialogCreate((CDialog*)main, 0, (CWnd*)outer);
        // Controls are bound before the panes are created, and the panes need CDlgMain's window as
        // their parent.
        DlgMainDoDataExchange((CDlgMain*)main, DataExchange((CWnd*)main, 0));
        foreach (int offset in mainPanes)
        {
            WndCreate((CWnd*)(main + offset), (CWnd*)main, 0);
        }
        // +73880 is the first byte past CDlgMain (480 + 73400), so this window sits at the end of
        // CDlgOuter.
        WndCreate((CWnd*)((byte*)outer + 73880), (CWnd*)outer, 0);
        // The in-place tooltips of the grids at +1096 and +7176.
        WndCreate((CWnd*)(main + 1096 + 312), (CWnd*)(main + 1096), 0);
        WndCreate((CWnd*)(main + 7176 + 312), (CWnd*)(main + 7176), 0);
        // The report grid at +25416 gets ten rows, which gives "select N" a row to pick for N from
        // 0 to 9.
        for (int i = 0; i < 10; i++)
        {
            GridAddRow((CBCGPGridCtrl*)(main + 25416));
        }
        *(main + 38944) = 1;
        // The graph pane at +32960 is the one left hidden, so "toggle" starts from the grid view.
        foy((CWnd*)(main + 32960), 0);
        nextBack = (CDlgNextBack*)@new((uint)sizeof(CDlgNextBack));
        // The paging bar is a separate allocation, a child of the outer dialog rather than a part
        // of it.
        DialogCreate((CDialog*)nextBack, 0, (CWnd*)outer);
        DlgNextBackDoDataExchange(nextBack, DataExchange((CWnd*)nextBack, 0));
        WndCreate((CWnd*)@new((uint)sizeof(CWnd)), (CWnd*)nextBack, 1000);
        // The first layout uses the same path as a later "size" line.
        Resize(outer, cx, cy);
        return outer;
    }

    /// <summary>The user resizes the main window: both dialogs get OnSize for their client sizes.</summary>
    internal static unsafe void Resize(CDlgOuter* outer, int cx, int cy)
    {
        CWnd* main = (CWnd*)((byte*)outer + 480);
        // The outer window is moved first, so its client area, and with it CDlgMain's, has the new
        // size before either OnSize runs.
        WndMoveWindow((CWnd*)outer, 0, 0, cx, cy, 1);
        DlgOuterOnSize(outer, 0, cx, cy);
        CRect* rect = (CRect*)@new(16);
        WndGetClientRect(main, (tagRECT*)rect);
        // CDlgMain gets its own client width and height, not cx and cy, because it sits inside the
        // outer dialog.
        DlgMainOnSize((CDlgMain*)main, 0, RectWidth(rect), RectHeight(rect));
        delete(rect);
    }

    /// <summary>
    /// Opens a dialog under the main window, at its client size, as the program's menus do: the
    /// dialog is made and its controls bound (the stand-in base OnInitDialog, BCGPDialogOnInitDialog, cannot call a
    /// derived DoDataExchange, so that runs first), then initialised. False for an unknown name.
    /// </summary>
    private static unsafe bool Open(CDlgOuter* outer, string[] words)
    {
        // Only "filter" sets this, from its third word; for example "open filter 3" gives type 3.
        int nType = 0;
        // Each name accepts only its own word count, so a wrong count falls through to 0 and
        // returns false. "domain" takes either 2 words or 5 words ("open domain KEY USER
        // PASSWORD").
        int size = words[1] switch
        {
            "domain" when words.Length == 2 || words.Length == 5 => sizeof(CDlgDomainAdd),
            "email" when words.Length == 2 => sizeof(CDlgEmailSettings),
            "filter" when words.Length == 3 && int.TryParse(words[2], out nType) => sizeof(CDlgFilter),
            "settings" when words.Length == 2 => sizeof(CDlgSettingsNew),
            "series" when words.Length == 2 => sizeof(CDlgShowhideSeries),
            "wait" when words.Length == 2 => sizeof(CDlgPleaseWait),
            "msgbox" when words.Length == 2 => sizeof(CSysazoMessageBox),
            _ => 0,
        };
        if (size == 0)
        {
            return false;
        }
        byte* dialog = (byte*)@new((uint)size);
        DialogCreate((CDialog*)dialog, 0, (CWnd*)outer);
        // One data exchange is made for the new dialog and is passed to whichever DoDataExchange
        // the second switch picks.
        CDataExchange* pDX = DataExchange((CWnd*)dialog, 0);
        tagRECT* rect = (tagRECT*)@new(16);
        WndGetClientRect((CWnd*)outer, rect);
        // The dialog covers the outer dialog's client area, and the filter case below reuses the
        // same rect for its OnSize.
        WndMoveWindow((CWnd*)dialog, rect, 1);
        switch (words[1])
        {
            case "domain":
                DlgDomainAddDoDataExchange((CDlgDomainAdd*)dialog, pDX);
                // With the three extra words, the flag byte at +828 is set and the strings at
                // +832, +836 and +840 are filled from words 2, 3 and 4, before OnInitDialog reads
                // them.
                if (words.Length == 5)
                {
                    *(dialog + 828) = 1;
                    for (int i = 0; i < 3; i++)
                    {
                        fixed (char* text = words[2 + i])
                        {
                            fmk((ATL.aa*)(dialog + 832 + i * 4), text);
                        }
                    }
                }
                DlgDomainAddOnInitDialog((CDlgDomainAdd*)dialog);
                break;
            case "email":
                DlgEmailSettingsDoDataExchange((CDlgEmailSettings*)dialog, pDX);
                DlgEmailSettingsRestartTimer((CDlgEmailSettings*)dialog);
                break;
            case "filter":
                DlgFilterDoDataExchange((CDlgFilter*)dialog, pDX);
                // The filter's two child windows must exist before SetType and OnSize act on them.
                WndCreate((CWnd*)(dialog + 1136), (CWnd*)dialog, 0);
                WndCreate((CWnd*)(dialog + 13936), (CWnd*)dialog, 0);
                DlgFilterSetType((CDlgFilter*)dialog, nType);
                DlgFilterOnSize((CDlgFilter*)dialog, 0, RectWidth((CRect*)rect), RectHeight((CRect*)rect));
                break;
            case "settings":
                DlgSettingsNewDoDataExchange((CDlgSettingsNew*)dialog, pDX);
                break;
            case "series":
                DlgShowhideSeriesDoDataExchange((CDlgShowhideSeries*)dialog, pDX);
                break;
            case "wait":
                DlgPleaseWaitDoDataExchange((CDlgPleaseWait*)dialog, pDX);
                break;
        }
        // The rect is freed only after every case, including the filter's OnSize, has used it.
        delete(rect);
        openedName = words[1];
        openedDialog = dialog;
        return true;
    }

    /// <summary>A typed date, such as 2026-12-14T10:30, as an OLE date.</summary>
    private static unsafe bool TryDate(string text, ATL.COleDateTime* dt)
    {
        // The invariant culture makes the accepted formats the same on every machine.
        if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
        {
            return false;
        }
        // An OLE date counts days, with the time of day as the fraction, so 10:30 adds 0.4375
        // (10.5 / 24).
        OleDateTimeAssign(dt, date.ToOADate());
        return true;
    }

    private static unsafe tagMSG* Message(uint message, uint wParam)
    {
        // 28 bytes hold a 32-bit MSG: window, message, wParam, lParam, time and an 8-byte point.
        // Only the message and wParam slots are written here.
        int* msg = (int*)@new(28);
        msg[1] = (int)message;
        msg[2] = (int)wParam;
        return (tagMSG*)msg;
    }

    /// <summary>One typed line as a user action on the main window; false for an unknown line.</summary>
    internal static unsafe bool Act(CDlgOuter* outer, string line)
    {
        byte* main = (byte*)outer + 480;
        // Empty entries are dropped, so runs of spaces between words do not change the word count.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        int n = 0;
        if (words.Length == 0)
        {
            return false;
        }
        // The number in words[1] goes into n and is shared by every case; a case that needs it
        // tests number first.
        bool number = words.Length > 1 && int.TryParse(words[1], out n);
        ATL.COleDateTime dt;
        switch (words[0])
        {
            case "size" when number && words.Length == 3 && int.TryParse(words[2], out int cy):
                Resize(outer, n, cy);
                return true;
            case "key" when number && words.Length == 2:
            case "altf4" when words.Length == 1:
                bool altF4 = words[0] == "altf4";
                // Only the altf4 line holds the F4 key down while the message is routed, and it is
                // released again straight after.
                SetKeyDown(115, altF4);
                // WM_SYSCOMMAND with SC_CLOSE while F4 is held, or WM_KEYDOWN.
                tagMSG* msg = altF4 ? Message(274, 0xF060) : Message(256, (uint)n);
                // The outer dialog sees the message only if CDlgMain did not swallow it, as
                // happens when the inner window translates first.
                bool swallowed = DlgMainPreTranslateMessage((CDlgMain*)main, msg) != 0 || DlgOuterPreTranslateMessage(outer, msg) != 0;
                SetKeyDown(115, false);
                Console.WriteLine(swallowed ? "swallowed" : "passed on");
                return true;
            case "toggle" when words.Length == 1:
                DlgMainToggleGraph((CDlgMain*)main);
                return true;
            case "page" when number && words.Length == 2:
                // The trackbar's window handle is read from CDlgMain at +42700; its position is
                // set to n, and a notification naming that handle and control 1002 is then fed to
                // CDlgMain's handler.
                int hWndTrackbar = *(int*)(main + 42700);
                SendMessageW(hWndTrackbar, 1029, 1, n);
                int* nmhdr = (int*)@new(16);
                nmhdr[0] = hWndTrackbar;
                nmhdr[1] = 1002;
                // The third argument points into the same 16-byte block, past the header fields
                // that were written, as the handler's result slot.
                DlgMainOnTrackbarNotify((CDlgMain*)main, (tagNMHDR*)nmhdr, nmhdr + 3);
                // The paging bar's buttons are refreshed after the page change, so they reflect
                // the new page.
                DlgNextBackUpdateButtons(nextBack);
                return true;
            case "pages" when number && words.Length == 2:
                *(int*)((byte*)nextBack + 484) = n;
                DlgNextBackUpdateButtons(nextBack);
                return true;
            case "select" when number && words.Length == 2:
                // The row selection runs first, so the message that follows acts on row n of the
                // report grid.
                GridSetCurSel((CBCGPGridCtrl*)(main + 25416), n);
                ReportCtrlSqlLitePreTranslateMessage((CBCGPReportCtrlSqlLite*)(main + 25416), Message(257, 0));
                return true;
            case "tips" when words.Length == 1:
                DlgMainUpdateToolTips((CDlgMain*)main);
                return true;
            case "reset" when words.Length == 1:
                DlgMainOnResetSelection((CDlgMain*)main, 0, 0);
                return true;
            case "open" when words.Length > 1:
                return Open(outer, words);
            // Commands 1 to 5 are accepted only while a settings dialog is the one last opened.
            case "command" when number && words.Length == 2 && openedName == "settings" && n >= 1 && n <= 5:
                CDlgSettingsNew* settings = (CDlgSettingsNew*)openedDialog;
                switch (n)
                {
                    case 1:
                        DlgSettingsNewCommand1(settings);
                        break;
                    case 2:
                        DlgSettingsNewCommand2(settings);
                        break;
                    case 3:
                        DlgSettingsNewCommand3(settings);
                        break;
                    case 4:
                        DlgSettingsNewCommand4(settings);
                        break;
                    case 5:
                        DlgSettingsNewCommand5(settings);
                        break;
                }
                return true;
            case "cancel" when words.Length == 1 && openedName == "wait":
                DlgPleaseWaitOnCancel((CDlgPleaseWait*)openedDialog);
                return true;
            case "cancel" when words.Length == 1 && openedName == "msgbox":
                SysazoMessageBoxOnCancel((CSysazoMessageBox*)openedDialog);
                return true;
            case "values" when words.Length == 6 && TryDate(words[1], &dt) && int.TryParse(words[2], out int total) && int.TryParse(words[3], out int high) && int.TryParse(words[4], out int medium) && int.TryParse(words[5], out int low):
                // The add runs inside one transaction, so the four series' rows for a date are
                // committed together.
                PeekValuesHandlerBeginTransaction(gpPeekValuesHandler);
                PeekValuesHandlerAddValues(gpPeekValuesHandler, dt, total, high, medium, low);
                PeekValuesHandlerEndTransaction(gpPeekValuesHandler);
                return true;
            case "peak" when number && words.Length == 4 && TryDate(words[2], &dt) && int.TryParse(words[3], out int mode):
                // PeekValuesHandlerGetCurrentPeekValueNextPrevious searches the handler that follows it
                // at +340: the start's handler follows a head.
                byte* head = (byte*)@new((uint)sizeof(ST_PEEK_VALUES_HANDLER));
                *(int*)(head + 340) = (int)gpPeekValuesHandler;
                // The date's bytes are read as a double, the same reinterpretation that
                // AddAndUpdate uses to key its rows.
                Console.WriteLine("peak={0}", PeekValuesHandlerGetCurrentPeekValueNextPrevious((ST_PEEK_VALUES_HANDLER*)head, n, *(double*)&dt, mode) ? 1 : 0);
                delete(head);
                return true;
            case "message" when words.Length > 1:
                // The words after "message" are joined with single spaces and copied into
                // CDlgMain's string at +70608, which OnShowMessage then shows.
                fixed (char* text = string.Join(" ", words, 1, words.Length - 1))
                {
                    fmk((ATL.aa*)(main + 70608), text);
                }
                DlgMainOnShowMessage((CDlgMain*)main, 0, 0);
                return true;
        }
        return false;
    }

    internal static unsafe int Main(string[] args)
    {
        // Without an argument the store uses "peakvalues.db", and the window starts at 1024 by
        // 768.
        CDlgOuter* outer = Start(args.Length > 0 ? args[0] : "peakvalues.db", 1024, 768);
        PrintWindowTree(0, 0);
        string line;
        // The loop ends at end of input or on a line that is "exit" apart from surrounding spaces.
        while ((line = Console.ReadLine()) != null && line.Trim() != "exit")
        {
            if (!Act(outer, line))
            {
                Console.WriteLine("lines: size W H | key N | altf4 | toggle | page N | pages N | select N | tips | reset | open domain [KEY USER PASSWORD] | open email | open filter N | open settings | command N | open series | open wait | open msgbox | cancel | values DATE TOTAL HIGH MEDIUM LOW | peak VALUE DATE MODE | message TEXT | exit");
                continue;
            }
            PrintWindowTree(0, 0);
            // The selection field at +71000 inside CDlgMain is the one ProcessGridSelChange
            // writes, so this line shows the effect of "select".
            Console.WriteLine("page={0} dataindex={1} selection={2} cancel={3}", nGLastPage, gm_nDataindex, *(int*)((byte*)outer + 480 + 71000), gbCancel ? 1 : 0);
        }
        // The peak-values store is uninitialised before CDlgMain closes.
        PeekValuesHandlerUninitialize(gpPeekValuesHandler);
        DlgMainOnClose((CDlgMain*)((byte*)outer + 480));
        return 0;
    }
}
