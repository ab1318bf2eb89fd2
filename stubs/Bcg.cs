// Stand-in for the BCGControlBar library: the base-class members that the program's classes
// forward to. Dialog handlers pass messages on; a grid has rows, a current row and a sort column;
// grid items keep a value (VARIANT at +16), a text colour (+32) and a background colour (+36); a
// row keeps its index at +12; the date-time control its state at +120; a tiles object its tiles in
// a CList at +8 and each UI object its rect (four doubles) at +8, as does the scroll bar. Drawing
// calls draw nothing: the renderer is not rebuilt.
using System.Collections.Generic;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 480)] internal struct CBCGPDialog { }
[StructLayout(LayoutKind.Sequential, Size = 1524)] internal struct CBCGPGridCtrl { }
[StructLayout(LayoutKind.Sequential, Size = 296)] internal struct CBCGPGridItem { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CBCGPGridRow { }
[StructLayout(LayoutKind.Sequential, Size = 124)] internal struct CBCGPDateTimeCtrl { }
[StructLayout(LayoutKind.Sequential, Size = 1908)] internal struct CBCGPMenuButton { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CBCGPEditListBox { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CBCGPEdit { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CBCGPButton { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CBCGPChartCtrl { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPChartVisualObject { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPChartSeries { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct CBCGPColor { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPGraphicsManager { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CBCGPPoint { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct CBCGPRect { }
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct CBCGPWinUIBaseObject { }
[StructLayout(LayoutKind.Sequential, Size = 36)] internal struct CBCGPWinUITiles { }
[StructLayout(LayoutKind.Sequential, Size = 268)] internal struct CBCGPWinUITilesCtrl { }
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct CBCGPWinUITilesGroupCaption { }
[StructLayout(LayoutKind.Sequential, Size = 40)] internal struct CBCGPVisualScrollBar { }
[StructLayout(LayoutKind.Sequential, Size = 116)] internal struct CBCGPInplaceToolTipCtrl { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPVisualManager { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPVisualManagerVS2012 { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPVisualManager2013 { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPBaseTabWnd { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPRibbonHyperlink { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPRibbonStatusBar { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct CBCGPRibbonStatusBarPane { }
[StructLayout(LayoutKind.Sequential, Size = 48)] internal struct BCGPGRID_DISPINFO { }

internal unsafe partial class Module1
{
    private sealed class Grid
    {
        internal readonly List<int> Rows = new List<int>();
        internal int Current = -1, SortColumn = -1;
        internal bool Ascending;
    }

    private static readonly Dictionary<int, Grid> grids = new Dictionary<int, Grid>();

    private static Grid GridOf(CBCGPGridCtrl* grid)
    {
        if (!grids.TryGetValue((int)grid, out Grid g))
        {
            grids[(int)grid] = g = new Grid();
        }
        return g;
    }

    internal static CRuntimeClass* fnv()
    {
        return RuntimeClass("CBCGPDialog", fzr());
    }

    internal static AFX_MSGMAP* BCGPDialogMessageMap()
    {
        return MessageMap(DialogMessageMap());
    }

    internal static int BCGPDialogOnInitDialog(CBCGPDialog* self)
    {
        return 1;
    }

    internal static void fnh(CBCGPDialog* self)
    {
    }

    internal static void BCGPDialogOnActivate(CBCGPDialog* self, uint nState, CWnd* pWndOther, int bMinimized)
    {
    }

    internal static int BCGPDialogOnCommand(CBCGPDialog* self, uint wParam, int lParam)
    {
        return 0;
    }

    internal static int BCGPDialogOnNcActivate(CBCGPDialog* self, int bActive)
    {
        return 1;
    }

    /// <summary>PreTranslateMessage: nothing is swallowed by the base.</summary>
    internal static int BCGPDialogPreTranslateMessage(CBCGPDialog* self, tagMSG* pMsg)
    {
        return 0;
    }

    internal static void BCGPDialogOnSize(CBCGPDialog* self, uint nType, int cx, int cy)
    {
    }

    /// <summary>Stands in for CBCGPGridCtrl::AddRow: a new row at the end, its index at +12.</summary>
    internal static CBCGPGridRow* GridAddRow(CBCGPGridCtrl* grid)
    {
        Grid g = GridOf(grid);
        int* row = (int*)@new(16);
        row[3] = g.Rows.Count;
        g.Rows.Add((int)row);
        return (CBCGPGridRow*)row;
    }

    /// <summary>Stands in for the user selecting a row (-1 for none).</summary>
    internal static void GridSetCurSel(CBCGPGridCtrl* grid, int nRow)
    {
        GridOf(grid).Current = nRow;
    }

    /// <summary>Stands in for the user sorting a column.</summary>
    internal static void GridSetSortColumn(CBCGPGridCtrl* grid, int nColumn, bool bAscending)
    {
        Grid g = GridOf(grid);
        g.SortColumn = nColumn;
        g.Ascending = bAscending;
    }

    /// <summary>Header image: 1 sorted ascending, 2 descending, 0 for an unsorted column.</summary>
    internal static int GridGetHeaderMenuButtonImageIndex(CBCGPGridCtrl* self, int nColumn, int bSortArrow)
    {
        Grid g = GridOf(self);
        if (bSortArrow == 0 || g.SortColumn != nColumn)
        {
            return 0;
        }
        return g.Ascending ? 1 : 2;
    }

    internal static void foc(CBCGPGridCtrl* self, CDC* pDC)
    {
    }

    internal static CBCGPGridRow* GridGetCurSel(CBCGPGridCtrl* self)
    {
        Grid g = GridOf(self);
        return g.Current >= 0 && g.Current < g.Rows.Count ? (CBCGPGridRow*)g.Rows[g.Current] : null;
    }

    /// <summary>The grid's destructor frees its rows.</summary>
    internal static void GridDestruct(CBCGPGridCtrl* self)
    {
        foreach (int row in GridOf(self).Rows)
        {
            delete((void*)row);
        }
        grids.Remove((int)self);
    }

    internal static int GridPreTranslateMessage(CBCGPGridCtrl* self, tagMSG* pMsg)
    {
        return 0;
    }

    /// <summary>OnCreateVirtualItem: an item holding a copy of the display info's value (+20).</summary>
    internal static CBCGPGridItem* GridOnCreateVirtualItem(CBCGPGridCtrl* self, BCGPGRID_DISPINFO* pdi)
    {
        CBCGPGridItem* item = (CBCGPGridItem*)@new((uint)sizeof(CBCGPGridItem));
        VariantCopy((tagVARIANT*)((byte*)item + 16), (tagVARIANT*)((byte*)pdi + 20));
        return item;
    }

    /// <summary>RemoveRow: the row leaves the grid and is deleted; 0 when it is not there.</summary>
    internal static int GridRemoveRow(CBCGPGridCtrl* self, CBCGPGridRow* pRow, int bRedraw)
    {
        Grid g = GridOf(self);
        int index = g.Rows.IndexOf((int)pRow);
        if (index < 0)
        {
            return 0;
        }
        g.Rows.RemoveAt(index);
        if (index < g.Current)
        {
            g.Current--;
        }
        else if (g.Current >= g.Rows.Count)
        {
            g.Current = -1;
        }
        delete(pRow);
        return 1;
    }

    internal static void GridItemDestruct(CBCGPGridItem* self)
    {
        VariantClear((tagVARIANT*)((byte*)self + 16));
    }

    internal static void GridItemOnDrawValue(CBCGPGridItem* self, CDC* pDC, CRect rect)
    {
    }

    internal static void GridItemSetTextColor(CBCGPGridItem* self, uint color, int bRedraw)
    {
        *(uint*)((byte*)self + 32) = color;
    }

    internal static void GridItemSetBackgroundColor(CBCGPGridItem* self, uint color, int bRedraw)
    {
        *(uint*)((byte*)self + 36) = color;
    }

    internal static void InplaceToolTipHide(CBCGPInplaceToolTipCtrl* self)
    {
        foy((CWnd*)self, 0);
    }

    /// <summary>The date-time control's style flags, one bit each.</summary>
    private static int* DateTimeFlag(int bit)
    {
        int* flags = (int*)StaticBlock("CBCGPDateTimeCtrl flags", 36);
        flags[bit] = 1 << bit;
        return flags + bit;
    }

    internal static int* dmp => DateTimeFlag(0);
    internal static int* dmq => DateTimeFlag(1);
    internal static int* dmr => DateTimeFlag(2);
    internal static int* dms => DateTimeFlag(3);
    internal static int* dmt => DateTimeFlag(4);
    internal static int* dmu => DateTimeFlag(5);
    internal static int* dmv => DateTimeFlag(6);
    internal static int* dmw => DateTimeFlag(7);
    internal static int* dmx => DateTimeFlag(8);

    /// <summary>SetState: the flags within the mask replace the control's state.</summary>
    internal static void DateTimeSetState(CBCGPDateTimeCtrl* self, uint flags, uint mask)
    {
        uint* state = (uint*)((byte*)self + 120);
        *state = (*state & ~mask) | (flags & mask);
    }

    internal static void DateTimeDestruct(CBCGPDateTimeCtrl* self)
    {
    }

    internal static void EditListBoxDestruct(CBCGPEditListBox* self)
    {
    }

    internal static void MenuButtonDestruct(CBCGPMenuButton* self)
    {
    }

    internal static void MenuButtonOnDestroy(CBCGPMenuButton* self)
    {
    }

    internal static void ButtonDestruct(CBCGPButton* self)
    {
    }

    internal static void EditDestruct(CBCGPEdit* self)
    {
    }

    internal static void ChartDestruct(CBCGPChartCtrl* self)
    {
    }

    internal static void ChartVisualObjectDestruct(CBCGPChartVisualObject* self)
    {
    }

    /// <summary>The destructor deletes the tiles object that the control holds at +264.</summary>
    internal static void TilesCtrlDestruct(CBCGPWinUITilesCtrl* self)
    {
        delete((void*)*(int*)((byte*)self + 264));
        *(int*)((byte*)self + 264) = 0;
    }

    internal static void BaseObjectSetRect(CBCGPWinUIBaseObject* self, CBCGPRect* rect)
    {
        *(CBCGPRect*)((byte*)self + 8) = *rect;
    }

    private static bool RectHolds(byte* obj, double* pt)
    {
        double* r = (double*)(obj + 8);
        return pt[0] >= r[0] && pt[0] < r[2] && pt[1] >= r[1] && pt[1] < r[3];
    }

    /// <summary>HitTest: the first tile whose rect holds the point, or null.</summary>
    internal static CBCGPWinUIBaseObject* TilesHitTest(CBCGPWinUITiles* self, CBCGPPoint* point)
    {
        for (int* node = (int*)*(int*)((byte*)self + 12); node != null; node = (int*)node[0])
        {
            if (RectHolds((byte*)node[2], (double*)point))
            {
                return (CBCGPWinUIBaseObject*)node[2];
            }
        }
        return null;
    }

    /// <summary>The scroll bar shows when its rect is not empty.</summary>
    internal static int VisualScrollBarIsVisible(CBCGPVisualScrollBar* self)
    {
        double* r = (double*)((byte*)self + 8);
        return r[2] > r[0] && r[3] > r[1] ? 1 : 0;
    }

    internal static void BCGPVisualManagerDrawCheckBox(CBCGPVisualManager* self, CDC* pDC, CRect rect, int bHighlighted, int bChecked, int bEnabled)
    {
    }

    internal static void VisualManagerVS2012FillStatusBarPane(CBCGPVisualManagerVS2012* self, CDC* pDC, CBCGPRibbonStatusBar* pBar, CBCGPRibbonStatusBarPane* pPane)
    {
    }

    internal static void VisualManager2013OnDrawTabContent(CBCGPVisualManager2013* self, CDC* pDC, CRect rect, int iTab, int bIsActive, CBCGPBaseTabWnd* pTabWnd, uint clrText)
    {
    }
}
