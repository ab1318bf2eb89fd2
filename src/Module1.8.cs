using System;

internal partial class Module1
{
    /// <summary>
    /// Creates the application object, the peak-values store on the database file and the main
    /// window: CDlgOuter with CDlgMain at +480, CDlgMain's controls bound and its panes made, the
    /// grid panes shown and the graph pane hidden, laid out for the client size.
    /// </summary>
    internal static unsafe CDlgOuter* Start(string strDatabase, int cx, int cy)
    {
        theApp = (CCaldeVexApp*)@new((uint)sizeof(CCaldeVexApp));
        *(int*)((byte*)AfxGetModuleState() + 4) = (int)theApp;
        gpPeekValuesHandler = (ST_PEEK_VALUES_HANDLER*)@new((uint)sizeof(ST_PEEK_VALUES_HANDLER));
        PeekValuesHandlerInitialize(gpPeekValuesHandler, strDatabase, "PeekValues");
        exb();
        fbe();
        CDlgOuter* outer = (CDlgOuter*)@new((uint)sizeof(CDlgOuter));
        byte* main = (byte*)outer + 480;
        DialogCreate((CDialog*)outer, 0, null);
        *(int*)((byte*)theApp + 28) = (int)outer;
        DialogCreate((CDialog*)main, 0, (CWnd*)outer);
        ebz((CDlgMain*)main, DataExchange((CWnd*)main, 0));
        foreach (int offset in mainPanes)
        {
            WndCreate((CWnd*)(main + offset), (CWnd*)main, 0);
        }
        WndCreate((CWnd*)((byte*)outer + 73880), (CWnd*)outer, 0);
        // The in-place tooltips of the grids at +1096 and +7176.
        WndCreate((CWnd*)(main + 1096 + 312), (CWnd*)(main + 1096), 0);
        WndCreate((CWnd*)(main + 7176 + 312), (CWnd*)(main + 7176), 0);
        for (int i = 0; i < 10; i++)
        {
            GridAddRow((CBCGPGridCtrl*)(main + 25416));
        }
        *(main + 38944) = 1;
        foy((CWnd*)(main + 32960), 0);
        Resize(outer, cx, cy);
        return outer;
    }

    /// <summary>The user resizes the main window: both dialogs get OnSize for their client sizes.</summary>
    internal static unsafe void Resize(CDlgOuter* outer, int cx, int cy)
    {
        CWnd* main = (CWnd*)((byte*)outer + 480);
        dso((CWnd*)outer, 0, 0, cx, cy, 1);
        DlgOuterOnSize(outer, 0, cx, cy);
        CRect* rect = (CRect*)@new(16);
        dpl(main, (tagRECT*)rect);
        eck((CDlgMain*)main, 0, dsp(rect), dsq(rect));
        delete(rect);
    }

    private static unsafe tagMSG* Message(uint message, uint wParam)
    {
        int* msg = (int*)@new(28);
        msg[1] = (int)message;
        msg[2] = (int)wParam;
        return (tagMSG*)msg;
    }

    /// <summary>One typed line as a user action on the main window; false for an unknown line.</summary>
    internal static unsafe bool Act(CDlgOuter* outer, string line)
    {
        byte* main = (byte*)outer + 480;
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        int n = 0;
        if (words.Length == 0 || (words.Length > 1 && !int.TryParse(words[1], out n)))
        {
            return false;
        }
        switch (words[0])
        {
            case "size" when words.Length == 3 && int.TryParse(words[2], out int cy):
                Resize(outer, n, cy);
                return true;
            case "key" when words.Length == 2:
            case "altf4" when words.Length == 1:
                bool altF4 = words[0] == "altf4";
                SetKeyDown(115, altF4);
                // WM_SYSCOMMAND with SC_CLOSE while F4 is held, or WM_KEYDOWN.
                tagMSG* msg = altF4 ? Message(274, 0xF060) : Message(256, (uint)n);
                bool swallowed = edo((CDlgMain*)main, msg) != 0 || DlgOuterPreTranslateMessage(outer, msg) != 0;
                SetKeyDown(115, false);
                Console.WriteLine(swallowed ? "swallowed" : "passed on");
                return true;
            case "toggle" when words.Length == 1:
                edb((CDlgMain*)main);
                return true;
            case "page" when words.Length == 2:
                int hWndTrackbar = *(int*)(main + 42700);
                SendMessageW(hWndTrackbar, 1029, 1, n);
                int* nmhdr = (int*)@new(16);
                nmhdr[0] = hWndTrackbar;
                nmhdr[1] = 1002;
                edt((CDlgMain*)main, (tagNMHDR*)nmhdr, nmhdr + 3);
                return true;
            case "select" when words.Length == 2:
                GridSetCurSel((CBCGPGridCtrl*)(main + 25416), n);
                eeg((CBCGPReportCtrlSqlLite*)(main + 25416), Message(257, 0));
                return true;
            case "tips" when words.Length == 1:
                ecg((CDlgMain*)main);
                return true;
            case "reset" when words.Length == 1:
                ecy((CDlgMain*)main, 0, 0);
                return true;
        }
        return false;
    }

    internal static unsafe int Main(string[] args)
    {
        CDlgOuter* outer = Start(args.Length > 0 ? args[0] : "peakvalues.db", 1024, 768);
        PrintWindowTree(0, 0);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "exit")
        {
            if (!Act(outer, line))
            {
                Console.WriteLine("lines: size W H | key N | altf4 | toggle | page N | select N | tips | reset | exit");
                continue;
            }
            PrintWindowTree(0, 0);
            Console.WriteLine("page={0} dataindex={1} selection={2}", nGLastPage, gm_nDataindex, *(int*)((byte*)outer + 480 + 71000));
        }
        eyd(gpPeekValuesHandler);
        eda((CDlgMain*)((byte*)outer + 480));
        return 0;
    }
}
