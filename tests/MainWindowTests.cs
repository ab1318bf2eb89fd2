/*
 * Drives the program's main window through Module1 as raw memory. Each test starts a window, reads
 * fields of the outer dialog and its embedded main dialog at fixed byte offsets, and exercises it
 * with keys, text commands through Act, and direct handler calls. A child window is identified by
 * the int handle 32 bytes into it, which the checks pass to GetWindowRect, IsWindowVisible and
 * EnableWindow. The last test runs the built program as a separate process and checks what it
 * prints for a typed script.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>The main window, through the start's creation code.</summary>
public unsafe class MainWindowTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so each test gets its own freshly started 800
    /// by 600 window and temporary data file.
    /// </summary>
    private readonly CDlgOuter* outer = Module1.Start(Path.GetTempFileName(), 800, 600);
    /// <summary>
    /// The main dialog starts 480 bytes into the outer dialog, and the tests cast this address to
    /// CDlgMain*.
    /// </summary>
    private byte* Main => (byte*)outer + 480;

    private int Hwnd(int offset) => *(int*)(Main + offset + 32);

    [Fact]
    public void MainWindowLaysOutBothDialogsOnResize()
    {
        // After a 640 by 480 resize, both dialogs fill it. The children at 25416 and 32960 are
        // inset by 10 on the left, right and bottom and by 40 at the top: 640 - 10 = 630 and 480 -
        // 10 = 470.
        Module1.Resize(outer, 640, 480);
        Assert.Equal(new[] { 0, 0, 640, 480 }, Heap.Rect(*(int*)(Main + 32)));
        Assert.Equal(new[] { 0, 0, 640, 480 }, Heap.Rect(*(int*)((byte*)outer + 73880 + 32)));
        Assert.Equal(new[] { 10, 40, 630, 470 }, Heap.Rect(Hwnd(25416)));
        Assert.Equal(new[] { 10, 40, 630, 470 }, Heap.Rect(Hwnd(32960)));
        Assert.Equal(1, Module1.DlgOuterOnEraseBkgnd(outer, null));
    }

    [Fact]
    public void OnSizeSkipsChildrenWithoutWindows()
    {
        // A dialog taken straight from the heap has no child windows, so both size handlers must
        // leave the zero handles at 480 + 32 and 73880 + 32 as they are.
        CDlgOuter* bare = Heap.New<CDlgOuter>();
        Module1.DialogCreate((CDialog*)bare, 0, null);
        Module1.DlgOuterOnSize(bare, 0, 300, 200);
        Module1.DlgMainResizePanes((CDlgMain*)((byte*)bare + 480), 300, 200);
        Assert.Equal(0, Heap.Field(bare, 480 + 32));
        Assert.Equal(0, Heap.Field(bare, 73880 + 32));
    }

    [Fact]
    public void EscEnterAndAltF4AreSwallowed()
    {
        // Key-down (256) with Esc (27) or Enter (13) is swallowed and returns 1; another key such
        // as 65 passes on with 0.
        Assert.Equal(1, Module1.DlgMainPreTranslateMessage((CDlgMain*)Main, Heap.Msg(256, 27)));
        Assert.Equal(1, Module1.DlgMainPreTranslateMessage((CDlgMain*)Main, Heap.Msg(256, 13)));
        Assert.Equal(0, Module1.DlgMainPreTranslateMessage((CDlgMain*)Main, Heap.Msg(256, 65)));
        // The close system command passes on unless key 115 is down, which SetKeyDown simulates.
        // The key is released afterwards so later calls see it up.
        Assert.Equal(0, Module1.DlgMainPreTranslateMessage((CDlgMain*)Main, Heap.Msg(274, 0xF060)));
        Module1.SetKeyDown(115, true);
        Assert.Equal(1, Module1.DlgMainPreTranslateMessage((CDlgMain*)Main, Heap.Msg(274, 0xF060)));
        Module1.SetKeyDown(115, false);
        Assert.Equal(1, Module1.DlgOuterPreTranslateMessage(outer, Heap.Msg(256, 27)));
        Assert.Equal(0, Module1.DlgOuterPreTranslateMessage(outer, Heap.Msg(256, 65)));
        CDlgNextBack* nextBack = Heap.New<CDlgNextBack>();
        Assert.Equal(1, Module1.DlgNextBackPreTranslateMessage(nextBack, Heap.Msg(256, 13)));
        Assert.Equal(0, Module1.DlgNextBackPreTranslateMessage(nextBack, Heap.Msg(256, 65)));
    }

    [Fact]
    public void ToggleSwitchesBetweenGridsAndGraph()
    {
        // The first toggle hides the grids and shows the child at 32960. The second shows all four
        // grids again and hides both 32960 and 71008.
        Module1.DlgMainToggleGraph((CDlgMain*)Main);
        Assert.Equal(0, Module1.IsWindowVisible(Hwnd(1096)));
        Assert.Equal(0, Module1.IsWindowVisible(Hwnd(25416)));
        Assert.Equal(1, Module1.IsWindowVisible(Hwnd(32960)));
        Module1.DlgMainToggleGraph((CDlgMain*)Main);
        foreach (int grid in new[] { 832, 1096, 7176, 25416 })
        {
            Assert.Equal(1, Module1.IsWindowVisible(Hwnd(grid)));
        }
        Assert.Equal(0, Module1.IsWindowVisible(Hwnd(32960)));
        Assert.Equal(0, Module1.IsWindowVisible(Hwnd(71008)));
    }

    [Fact]
    public void TrackbarSetsThePage()
    {
        // The index is set to 5 first, so the -1 afterwards can only come from the page command.
        Module1.gm_nDataindex = 5;
        Assert.True(Module1.Act(outer, "page 3"));
        Assert.Equal(3, Module1.nGLastPage);
        Assert.Equal(-1, Module1.gm_nDataindex);
    }

    /// <summary>
    /// EnableWindow returns nonzero when the window was already disabled. Disabling it and checking
    /// for 0 therefore reveals the earlier state, and the second call puts that state back.
    /// </summary>
    private static bool Enabled(CDlgNextBack* dialog, int offset)
    {
        int hWnd = Heap.Field(dialog, offset + 32);
        bool enabled = Module1.EnableWindow(hWnd, 0) == 0;
        Module1.EnableWindow(hWnd, enabled ? 1 : 0);
        return enabled;
    }

    [Theory]
    [InlineData(0, 5, false, true)]
    [InlineData(2, 5, true, true)]
    [InlineData(4, 5, true, false)]
    [InlineData(0, 1, false, false)]
    public void PagingButtonsFollowThePage(int page, int pages, bool back, bool next)
    {
        // Each row sets the page count before the page. The back pair (496, 2448) is enabled only
        // past page 0 and the next pair (4400, 6352) only before the last page, so with one page
        // all four are disabled.
        CDlgNextBack* dialog = Module1.nextBack;
        Assert.True(Module1.Act(outer, "pages " + pages));
        Assert.True(Module1.Act(outer, "page " + page));
        Assert.Equal(back, Enabled(dialog, 496));
        Assert.Equal(back, Enabled(dialog, 2448));
        Assert.Equal(next, Enabled(dialog, 4400));
        Assert.Equal(next, Enabled(dialog, 6352));
    }

    [Fact]
    public void GridSelectionIsRecordedOnceAndReset()
    {
        // Selecting row 2 records it at offset 71000. The reset writes -1 there and -1.0 into the
        // double at 31456.
        Assert.True(Module1.Act(outer, "select 2"));
        Assert.Equal(2, Heap.Field(Main, 71000));
        Module1.DlgMainOnResetSelection((CDlgMain*)Main, 0, 0);
        Assert.Equal(-1, Heap.Field(Main, 71000));
        Assert.Equal(-1.0, *(double*)(Main + 31456));
        // After a reset, selecting the same row again leaves -1. Moving the current row to 4 with
        // a key press through the grid's own message filter also records nothing. The "select 4"
        // command then records 4.
        Module1.Act(outer, "select 2");
        Assert.Equal(-1, Heap.Field(Main, 71000));
        Module1.GridSetCurSel((CBCGPGridCtrl*)(Main + 25416), 4);
        Module1.ReportCtrlSqlLitePreTranslateMessage((CBCGPReportCtrlSqlLite*)(Main + 25416), Heap.Msg(256, 0));
        Assert.Equal(-1, Heap.Field(Main, 71000));
        Module1.Act(outer, "select 4");
        Assert.Equal(4, Heap.Field(Main, 71000));
    }

    [Fact]
    public void TooltipsHideOnlyOverVisibleGrids()
    {
        // The toggle pair leaves the grids visible, with their tooltip windows (312 bytes past
        // each grid) shown. Updating the tooltips hides them.
        Module1.DlgMainToggleGraph((CDlgMain*)Main);
        Module1.DlgMainUpdateToolTips((CDlgMain*)Main);
        Module1.DlgMainToggleGraph((CDlgMain*)Main);
        Assert.Equal(1, Module1.IsWindowVisible(Hwnd(1096 + 312)));
        Module1.DlgMainUpdateToolTips((CDlgMain*)Main);
        Assert.Equal(0, Module1.IsWindowVisible(Hwnd(1096 + 312)));
        Assert.Equal(0, Module1.IsWindowVisible(Hwnd(7176 + 312)));
        // A tooltip shown by hand with 5 is hidden again when its own grid updates it.
        Module1.ShowWindow(Hwnd(7176 + 312), 5);
        Module1.GridCtrlEx1ExtUpdateToolTip((CBCGPGridCtrlEx1EXT*)(Main + 7176));
        Assert.Equal(0, Module1.IsWindowVisible(Hwnd(7176 + 312)));
    }

    [Fact]
    public void VirtualItemsDependOnTheValueType()
    {
        // In this 48-byte display-info block, the variant type goes at +20 and the value at +28.
        byte* pdi = Heap.New<byte>(48);
        *(short*)(pdi + 20) = 2;
        *(short*)(pdi + 28) = 7;
        // A type 2 (16-bit integer) value of 7 comes back as an item of type 3 (32-bit integer)
        // holding 7 at +24. A BSTR of type 8 keeps both its type and its text.
        byte* item = (byte*)Module1.ReportCtrlSqlLiteOnCreateVirtualItem((CBCGPReportCtrlSqlLite*)(Main + 25416), (BCGPGRID_DISPINFO*)pdi);
        Assert.Equal(3, *(short*)(item + 16));
        Assert.Equal(7, *(int*)(item + 24));
        *(short*)(pdi + 20) = 8;
        *(int*)(pdi + 28) = (int)Module1.SysAllocString(Heap.Text("abc"));
        item = (byte*)Module1.ReportCtrlSqlLiteOnCreateVirtualItem((CBCGPReportCtrlSqlLite*)(Main + 25416), (BCGPGRID_DISPINFO*)pdi);
        Assert.Equal(8, *(short*)(item + 16));
        Assert.Equal("abc", new string((char*)*(int*)(item + 24)));
        Assert.Equal(1, Module1.DlgMainGridCallback((BCGPGRID_DISPINFO*)pdi, 0));
    }

    [Fact]
    public void MessageTextIsShown()
    {
        // Console output is captured to read what the message command prints. It is restored in
        // finally so that a failing Act cannot leave later output going into this buffer.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Assert.True(Module1.Act(outer, "message disk  full"));
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("[message] disk full", output.ToString());
    }

    [Fact]
    public void StartRunsTypedActionsAndExitsWithZero()
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Module1.exe");
        ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + Path.GetTempFileName() + "\"")
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using (Process process = Process.Start(info))
        {
            process.StandardInput.Write("size 640 480\ntoggle\npage 3\nselect 2\nkey 27\nopen wait\ncancel\nvalues 2026-12-14T10:30 10 5 3 1\npeak 5 2026-12-14T10:30 0\ncommand 1\nnonsense\nexit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            // The output is read to the end before waiting, so the child cannot block on a full
            // output pipe.
            Assert.True(process.WaitForExit(60000));
            Assert.Equal(0, process.ExitCode);
            // The printed state matches the in-process checks: the inset child rectangle, page 3
            // with the data index reset, row 2 selected.
            Assert.Contains("rect=(10,40,630,470)", output);
            Assert.Contains("page=3 dataindex=-1 selection=2 cancel=1", output);
            Assert.Contains("peak=1", output);
            Assert.Contains("swallowed", output);
            // Splitting on the usage line and subtracting one counts its occurrences, which must
            // be exactly two.
            Assert.Equal(2, output.Split(new[] { "lines: size W H" }, StringSplitOptions.None).Length - 1);
        }
    }
}
