/*
 * Gives managed and native code a shared set of helpers over raw 32-bit object layouts, reached by
 * byte offsets. Managed objects referenced from native structures sit behind a GCHandle stored as
 * an int in a slot: getters read the slot back, and the Free methods release the handle and zero
 * the slot. Shared string records are reference-counted and are built, joined and released in
 * step. Linked lists keep their head at offset 4 and their count at 12, and each node keeps its
 * next link at 0 and its value at 8. Several element arrays are stored to or loaded from an
 * archive in bounded chunks, and dialog handlers bind controls, filter messages, show or hide
 * panes and reset selection state.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics;

internal unsafe partial class Module1
{
    /// <summary>
    /// Each handle getter here reads the 32-bit value at the start of the slot, turns it back into
    /// a GCHandle and casts its Target. A target of another type throws InvalidCastException, and a
    /// zeroed slot is not a valid handle, so these getters must only be called while the handle is
    /// allocated.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe System.Data.SQLite.SQLiteDataAdapter GetSQLiteDataAdapterTarget(je* b)
    {
        return (System.Data.SQLite.SQLiteDataAdapter)((GCHandle)new System.IntPtr(*(int*)b)).Target;
    }
    [SecuritySafeCritical]
    internal static unsafe System.Data.DataSet GetDataSet(jf* b)
    {
        return (System.Data.DataSet)((GCHandle)new System.IntPtr(*(int*)b)).Target;
    }
    /// <summary>
    /// True when the DataSet handle slot, 4 bytes into the object, has a non-null target; the slot
    /// itself must hold an allocated handle.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SQLiteDataAdapterindependentHasDataSet(CSQLiteDataAdapterindependent* b)
    {
        return GetDataSet((jf*)((int)b + 4)) != null;
    }
    [SecuritySafeCritical]
    internal static unsafe System.Data.DataSet GetDataSetTarget(jf* b)
    {
        return (System.Data.DataSet)((GCHandle)new System.IntPtr(*(int*)b)).Target;
    }
    [SecuritySafeCritical]
    internal static unsafe CSQLShell GetSQLShell(jg* b)
    {
        return (CSQLShell)((GCHandle)new System.IntPtr(*(int*)b)).Target;
    }
    /// <summary>
    /// Frees the handle and writes 0 into the slot, so the freed value cannot be freed or read
    /// again through this slot; the getters must not be used on the slot afterwards.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeSQLShell(jg* b)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)b);
        handle.Free();
        *(int*)b = 0;
    }
    [SecuritySafeCritical]
    internal static unsafe CSQLShell GetSQLShellTarget(jg* b)
    {
        return (CSQLShell)((GCHandle)new System.IntPtr(*(int*)b)).Target;
    }
    /// <summary>
    /// Sends message 330 (CB_INSERTSTRING) to the window handle stored 32 bytes into the combo box
    /// object, with the index as wParam and the string pointer as lParam; the return value is what
    /// the control sends back.
    /// </summary>
    internal static unsafe int ComboBoxInsertString(CComboBox* b, int nIndex, char* lpszString)
    {
        return SendMessageW(*(int*)((int)b + 32), 330, (uint)nIndex, lpszString);
    }
    /// <summary>
    /// Passes the arguments straight to CopyFileW; a nonzero bFailIfExists makes the copy fail when
    /// the target already exists.
    /// </summary>
    internal static unsafe int CopyFile(char* lpExistingFileName, char* lpNewFileName, int bFailIfExists)
    {
        return CopyFileW(lpExistingFileName, lpNewFileName, bFailIfExists);
    }
    /// <summary>
    /// Builds a 12-byte shared string record. Offset 0 holds the wide string made from the narrow
    /// input, offset 4 is a second string slot that starts at 0, and offset 8 is the reference
    /// count, which starts at 1. The record pointer is then stored in the holder.
    /// </summary>
    internal static unsafe _bstr_t* BstrTConstruct(_bstr_t* b, sbyte* s)
    {
        _bstr_t.Data_t* pData = (_bstr_t.Data_t*)@new(12);
        bool bAlloc = false;
        _bstr_t.Data_t* result;
        try
        {
            if (pData != null)
            {
                *(int*)((int)pData + 4) = 0;
                *(int*)((int)pData + 8) = 1;
                *(int*)pData = (int)ConvertStringToBSTR(s);
                result = pData;
                bAlloc = true;
            }
            else
            {
                // A failed allocation leaves a null record. bAlloc is still set, so the finally
                // block does not delete anything, and the error is raised only after the holder is
                // written.
                result = null;
                bAlloc = true;
            }
        }
        finally
        {
            // This is true only when an exception left the try block early, so the record that
            // nothing owns yet is freed before the exception propagates.
            if (!bAlloc)
            {
                delete(pData);
            }
        }
        *(int*)b = (int)result;
        if (result == null)
        {
            // The holder already holds null when this COM error is raised.
            _com_issue_error(-2147024882);
        }
        return b;
    }
    internal static unsafe _bstr_t* BstrTConstruct(_bstr_t* b, char* s)
    {
        _bstr_t.Data_t* pData = (_bstr_t.Data_t*)@new(12);
        bool bAlloc = false;
        _bstr_t.Data_t* result;
        try
        {
            if (pData != null)
            {
                *(int*)((int)pData + 4) = 0;
                *(int*)((int)pData + 8) = 1;
                // SysAllocString copies the wide input. A null result from a non-null input is
                // treated as an allocation failure, while a null input may give a null string.
                char* pszBSTR = SysAllocString(s);
                *(int*)pData = (int)pszBSTR;
                if ((pszBSTR == null) && (s != null))
                {
                    _com_issue_error(-2147024882);
                }
                result = pData;
                bAlloc = true;
            }
            else
            {
                result = null;
                bAlloc = true;
            }
        }
        finally
        {
            if (!bAlloc)
            {
                delete(pData);
            }
        }
        *(int*)b = (int)result;
        if (result == null)
        {
            _com_issue_error(-2147024882);
        }
        return b;
    }
    internal static unsafe _bstr_t* BstrTAddAssign(_bstr_t* b, _bstr_t* s)
    {
        _bstr_t.Data_t* pNewData;
        // The combined record is built before the old one is released, because BstrTDataConstruct
        // reads the current data in b.
        _bstr_t.Data_t* pData = (_bstr_t.Data_t*)@new(12);
        bool bAlloc = false;
        try
        {
            if (pData != null)
            {
                pNewData = BstrTDataConstruct(pData, b, s);
                bAlloc = true;
            }
            else
            {
                pNewData = null;
                bAlloc = true;
            }
        }
        finally
        {
            if (!bAlloc)
            {
                delete(pData);
            }
        }
        if (pNewData == null)
        {
            _com_issue_error(-2147024882);
        }
        // Drops this holder's reference to its old record; the record is freed only when no other
        // holder still counts on it.
        uint oldData = (uint)*(int*)b;
        if (oldData != 0)
        {
            BstrTDataRelease((_bstr_t.Data_t*)oldData);
            *(int*)b = 0;
        }
        *(int*)b = (int)pNewData;
        return b;
    }
    internal static unsafe uint BstrTDataRelease(_bstr_t.Data_t* b)
    {
        // The count at offset 8 is decremented atomically. Example: a record shared by two holders
        // goes from 2 to 1 and stays; the next release takes it to 0. That frees the string at
        // offset 0 with SysFreeString, hands any nonzero value at offset 4 to fmp and deletes the
        // record. The returned count is the new value.
        uint refCount = (uint)InterlockedDecrement((int*)((int)b + 8));
        if ((refCount == 0) && (b != null))
        {
            uint byteRef = (uint)*(int*)b;
            if (byteRef != 0)
            {
                SysFreeString((char*)byteRef);
            }
            uint data = (uint)*(int*)((int)b + 4);
            if (data != 0)
            {
                fmp(data);
            }
            delete(b);
        }
        return refCount;
    }
    /// <summary>
    /// Releases the record and zeroes the holder. A holder already at 0 is left alone, so a second
    /// call does nothing.
    /// </summary>
    internal static unsafe void BstrTDestruct(_bstr_t* b)
    {
        uint byteRef = (uint)*(int*)b;
        if (byteRef != 0)
        {
            BstrTDataRelease((_bstr_t.Data_t*)byteRef);
            *(int*)b = 0;
        }
    }
    /// <summary>
    /// The element count lives 12 bytes into the list object.
    /// </summary>
    internal static unsafe int ListGetCount(af* b)
    {
        return *(int*)((int)b + 12);
    }
    /// <summary>
    /// Returns the class record from fnv() as the base class; the other dialogs here do the same.
    /// </summary>
    internal static unsafe CRuntimeClass* GetDlgIncludeComponentBaseClass()
    {
        return fnv();
    }
    /// <summary>
    /// This destructor and the other forwarding destructors below hand the object to the base
    /// destructor of the grid, item or chart it extends.
    /// </summary>
    internal static unsafe void GridCtrlCheckBoxFilterDestruct(CBCGPGridCtrlEx1EXTCheckBoxFilter* b)
    {
        GridCtrlEx1ExtDestruct((CBCGPGridCtrlEx1EXT*)b);
    }
    /// <summary>
    /// Binds dialog control IDs 1008 and 1042 to the control objects embedded at these offsets of
    /// the dialog.
    /// </summary>
    internal static unsafe void DlgIncludeComponentDoDataExchange(CDlgIncludeComponent* b, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1008, (CWnd*)((int)b + 6600));
        DDX_Control(pDX, 1042, (CWnd*)((int)b + 7944));
    }
    internal static unsafe AFX_MSGMAP* DlgIncludeComponentGetMessageMap(CDlgIncludeComponent* b)
    {
        return DlgIncludeComponentMessageMap();
    }
    /// <summary>
    /// Stores cx at offset 0 and cy at offset 4, then returns the same pointer so it can be used in
    /// place.
    /// </summary>
    internal static unsafe CSize* SizeConstruct(CSize* b, int initCX, int initCY)
    {
        *(int*)b = initCX;
        *(int*)((int)b + 4) = initCY;
        return b;
    }
    internal static unsafe CRuntimeClass* GetDlgLearningStatusPopupBaseClass()
    {
        return fnv();
    }
    internal static unsafe void GridCtrlEx111Destruct(CBCGPGridCtrlEx1EXTEX111* b)
    {
        GridCtrlEx1ExtDestruct((CBCGPGridCtrlEx1EXT*)b);
    }
    /// <summary>
    /// No controls are bound for this popup.
    /// </summary>
    internal static unsafe void DlgLearningStatusPopupDoDataExchange(CDlgLearningStatusPopup* b, CDataExchange* pDX)
    {
    }
    internal static unsafe AFX_MSGMAP* DlgLearningStatusPopupGetMessageMap(CDlgLearningStatusPopup* b)
    {
        return DlgLearningStatusPopupMessageMap();
    }
    internal static unsafe void GridItemIntDestruct(CBCGPGridItemINT* b)
    {
        GridItemDestruct((CBCGPGridItem*)b);
    }
    /// <summary>
    /// Bit 0 of the archive mode word at offset 24 picks the direction: when it is clear, the array
    /// is stored through fkz; when it is set, the array is loaded through fky. Work is split into
    /// chunks of at most 536870911 elements, so chunk size times 4 stays within a 32-bit byte
    /// count. Example: 600000000 pointers go as 536870911 (2147483644 bytes), then 63129089.
    /// </summary>
    internal static unsafe void SerializeLearnings(CArchive* ar, ST_LEARNING** pElements, int nCount)
    {
        // A null array is accepted only with a count of zero; a zero count moves no data in either
        // direction.
        if ((nCount != 0) && (pElements == null))
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((int)ar + 24) & 1) == 0)
        {
            uint nOld = (uint)nCount;
            ST_LEARNING** p2 = pElements;
            if ((uint)nCount > 0)
            {
                uint nInc;
                do
                {
                    if (nOld < 536870911)
                    {
                        nInc = nOld;
                    }
                    else
                    {
                        nInc = 536870911;
                    }
                    fkz(ar, (void*)p2, nInc * 4);
                    nOld = nOld - nInc;
                    p2 = (ST_LEARNING**)((int)(nInc * 4) + (int)p2);
                }
                while (nOld > 0);
            }
        }
        else
        {
            uint nInc2 = (uint)nCount;
            ST_LEARNING** p3 = pElements;
            if ((uint)nCount > 0)
            {
                uint nOld2;
                do
                {
                    if (nInc2 < 536870911)
                    {
                        nOld2 = nInc2;
                    }
                    else
                    {
                        nOld2 = 536870911;
                    }
                    uint byteCount = nOld2 * 4;
                    // A short read means the archive ran out of data. Archive exception 3 is
                    // raised, and no more chunks are read.
                    if (fky(ar, (void*)p3, byteCount) != byteCount)
                    {
                        AfxThrowArchiveException(3, 0);
                        break;
                    }
                    nInc2 = nInc2 - nOld2;
                    p3 = (ST_LEARNING**)((int)(nOld2 * 4) + (int)p3);
                }
                while (nInc2 > 0);
            }
        }
    }
    /// <summary>
    /// Same chunked store and load as SerializeLearnings, for 4-byte unsigned values.
    /// </summary>
    internal static unsafe void SerializeUInts(CArchive* ar, uint* pElements, int nCount)
    {
        if ((nCount != 0) && (pElements == null))
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((int)ar + 24) & 1) == 0)
        {
            uint nOld = (uint)nCount;
            uint* p2 = pElements;
            if ((uint)nCount > 0)
            {
                uint nInc;
                do
                {
                    if (nOld < 536870911)
                    {
                        nInc = nOld;
                    }
                    else
                    {
                        nInc = 536870911;
                    }
                    fkz(ar, (void*)p2, nInc * 4);
                    nOld = nOld - nInc;
                    p2 = (uint*)((int)(nInc * 4) + (int)p2);
                }
                while (nOld > 0);
            }
        }
        else
        {
            uint nInc2 = (uint)nCount;
            uint* p3 = pElements;
            if ((uint)nCount > 0)
            {
                uint nOld2;
                do
                {
                    if (nInc2 < 536870911)
                    {
                        nOld2 = nInc2;
                    }
                    else
                    {
                        nOld2 = 536870911;
                    }
                    uint byteCount = nOld2 * 4;
                    if (fky(ar, (void*)p3, byteCount) != byteCount)
                    {
                        AfxThrowArchiveException(3, 0);
                        break;
                    }
                    nInc2 = nInc2 - nOld2;
                    p3 = (uint*)((int)(nOld2 * 4) + (int)p3);
                }
                while (nInc2 > 0);
            }
        }
    }
    /// <summary>
    /// Compares the status words at offset 8 first. When both statuses are 0, the values are
    /// compared: 5.787037037037037E-06 is half a second as a fraction of a day (0.5 / 86400), and
    /// the difference must lie strictly inside it. Two status-2 dates are equal; any other equal
    /// status, or differing statuses, compare unequal. Example: 1.0 and 1.000005 differ by about
    /// 0.43 seconds and compare equal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool OleDateTimeEquals(ATL.COleDateTime* b, ATL.COleDateTime* date)
    {
        int status = *(int*)((int)b + 8);
        if (status == *(int*)((int)date + 8))
        {
            if (status == 0)
            {
                if (((*(double*)b + 5.787037037037037E-06 > *(double*)date) && (*(double*)b - 5.787037037037037E-06 < *(double*)date)))
                {
                    return true;
                }
                return false;
            }
            return status == 2;
        }
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool OleDateTimeNotEquals(ATL.COleDateTime* b, ATL.COleDateTime* date)
    {
        // This is the negation of OleDateTimeEquals. Matching valid dates within half a second, or two null
        // dates, give false. Everything else gives true, including two invalid dates.
        int status = *(int*)((int)b + 8);
        if (status == *(int*)((int)date + 8))
        {
            if (status == 0)
            {
                if (((*(double*)b + 5.787037037037037E-06 > *(double*)date) && (*(double*)b - 5.787037037037037E-06 < *(double*)date)))
                {
                    return false;
                }
            }
            else if (status == 2)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Each map association type is torn down by passing it to fmq.
    /// </summary>
    internal static unsafe void MapAssocDestruct(jr.CAssoc* b)
    {
        fmq((ATL.aa*)b);
    }
    internal static unsafe void MapAssocDestruct(ju.CAssoc* b)
    {
        fmq((ATL.aa*)b);
    }
    internal static unsafe void MapAssocDestruct(jw.CAssoc* b)
    {
        fmq((ATL.aa*)b);
    }
    /// <summary>
    /// Reads the node at the current position, moves the position to that node's next link at
    /// offset 0 and returns a pointer to the value 8 bytes into the node. The position becomes null
    /// after the last node, which ends a caller's walk.
    /// </summary>
    internal static unsafe int* ListGetNext(ab* b, __POSITION** rPosition)
    {
        ab.CNode* node = (ab.CNode*)*(int*)rPosition;
        *(int*)rPosition = *(int*)node;
        return (int*)((int)node + 8);
    }
    /// <summary>
    /// The head node pointer at offset 4 serves as the first position; it is null for an empty
    /// list.
    /// </summary>
    internal static unsafe __POSITION* ListGetHeadPosition(ab* b)
    {
        return (__POSITION*)*(int*)((int)b + 4);
    }
    /// <summary>
    /// True only when all eight flag bytes at offsets 0 through 7 are zero; the first nonzero byte
    /// returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ShowHideSeriesIsAllOff(ST_ShowHideSeries* b)
    {
        if (*(byte*)b != 0)
        {
            return false;
        }
        if (*(byte*)((int)b + 1) != 0)
        {
            return false;
        }
        if (*(byte*)((int)b + 2) != 0)
        {
            return false;
        }
        if (*(byte*)((int)b + 3) != 0)
        {
            return false;
        }
        if (*(byte*)((int)b + 4) != 0)
        {
            return false;
        }
        if (*(byte*)((int)b + 5) != 0)
        {
            return false;
        }
        if (*(byte*)((int)b + 6) != 0)
        {
            return false;
        }
        return *(byte*)((int)b + 7) == 0;
    }
    /// <summary>
    /// Empties two lists held in the app object, at offsets 820 and 848. Each list is reset by
    /// clearing its head (4), tail (8), count (12) and free chain (16), then passing the block
    /// chain at 20 to fld and clearing that slot. Once both are empty, AppGetSeriesShowFlag finds
    /// nothing and returns 0xFF.
    /// </summary>
    internal static unsafe void AppRemoveAllSeries(CCaldeVexApp* b)
    {
        hb.CNode* pShowNode;
        hc.CNode* pNode = (hc.CNode*)*(int*)((int)b + 820 + 4);
        if (pNode != null)
        {
            do
            {
                pNode = (hc.CNode*)*(int*)pNode;
            }
            while (pNode != null);
        }
        *(int*)((int)b + 820 + 12) = 0;
        *(int*)((int)b + 820 + 16) = 0;
        *(int*)((int)b + 820 + 8) = 0;
        *(int*)((int)b + 820 + 4) = 0;
        fld(*(int*)((int)b + 820 + 20));
        *(int*)((int)b + 820 + 20) = 0;
        pShowNode = (hb.CNode*)*(int*)((int)b + 848 + 4);
        if (pShowNode != null)
        {
            do
            {
                pShowNode = (hb.CNode*)*(int*)pShowNode;
            }
            while (pShowNode != null);
        }
        *(int*)((int)b + 848 + 12) = 0;
        *(int*)((int)b + 848 + 16) = 0;
        *(int*)((int)b + 848 + 8) = 0;
        *(int*)((int)b + 848 + 4) = 0;
        fld(*(int*)((int)b + 848 + 20));
        *(int*)((int)b + 848 + 20) = 0;
    }
    /// <summary>
    /// Walks the series list (head at 824) and the show-flag list (head at 852) in lockstep,
    /// comparing the series pointer at node offset 8 with pSeries. The flag at the same index in
    /// the second list is returned, and 0xFF means no match. The second list is stepped without a
    /// null check, so it must be at least as long as the first up to the match. Example: when
    /// pSeries is third in the series list, the third show flag is returned.
    /// </summary>
    internal static unsafe uint AppGetSeriesShowFlag(CCaldeVexApp* b, CBCGPChartSeries* pSeries)
    {
        __POSITION* p = (__POSITION*)*(int*)((int)b + 824);
        __POSITION* pShow = (__POSITION*)*(int*)((int)b + 852);
        while (p != null)
        {
            hc.CNode* node = (hc.CNode*)p;
            p = (__POSITION*)*(int*)p;
            __POSITION* node2 = pShow;
            // Both lists advance before the comparison, so they stay on the same index whether or
            // not this node matches.
            pShow = (__POSITION*)*(int*)pShow;
            uint result = (uint)(*(int*)((int)node2 + 8));
            if ((int)pSeries == *(int*)((int)node + 8))
            {
                return result;
            }
        }
        return 0xFF;
    }
    internal static unsafe CRuntimeClass* GetDlgMainBaseClass()
    {
        return fnv();
    }
    internal static unsafe void ChartCtrlExDestruct(CBCGPChartCtrlEx* b)
    {
        ChartDestruct((CBCGPChartCtrl*)b);
    }
    internal static unsafe void ReportCtrlSqlLiteDestruct(CBCGPReportCtrlSqlLite* b)
    {
        GridCtrlEx1ExtDestruct((CBCGPGridCtrlEx1EXT*)b);
    }
    /// <summary>
    /// Binds each dialog control ID to the control object embedded at its offset. Other methods
    /// here reach those controls by the same offsets; for example, the window handle read at 42700
    /// sits 32 bytes into the control bound to ID 1002 at 42668.
    /// </summary>
    internal static unsafe void DlgMainDoDataExchange(CDlgMain* b, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1006, (CWnd*)((int)b + 480));
        DDX_Control(pDX, 1007, (CWnd*)((int)b + 596));
        DDX_Control(pDX, 1008, (CWnd*)((int)b + 712));
        DDX_Control(pDX, 1010, (CWnd*)((int)b + 32592));
        DDX_Control(pDX, 1011, (CWnd*)((int)b + 32728));
        DDX_Control(pDX, 1012, (CWnd*)((int)b + 32844));
        DDX_Control(pDX, 1009, (CWnd*)((int)b + 40320));
        DDX_Control(pDX, 1001, (CWnd*)((int)b + 42552));
        DDX_Control(pDX, 1002, (CWnd*)((int)b + 42668));
        DDX_Control(pDX, 1004, (CWnd*)((int)b + 51088));
        DDX_Control(pDX, 1003, (CWnd*)((int)b + 53040));
        DDX_Control(pDX, 1017, (CWnd*)((int)b + 54992));
        DDX_Control(pDX, 1018, (CWnd*)((int)b + 56944));
        DDX_Control(pDX, 1019, (CWnd*)((int)b + 58896));
        DDX_Control(pDX, 1020, (CWnd*)((int)b + 60848));
        DDX_Control(pDX, 1021, (CWnd*)((int)b + 62800));
        DDX_Control(pDX, 1022, (CWnd*)((int)b + 64752));
        DDX_Control(pDX, 1023, (CWnd*)((int)b + 66704));
        DDX_Control(pDX, 1024, (CWnd*)((int)b + 68656));
        DDX_Control(pDX, 1025, (CWnd*)((int)b + 70612));
        DDX_Control(pDX, 1026, (CWnd*)((int)b + 70748));
        DDX_Control(pDX, 1027, (CWnd*)((int)b + 70884));
        DDX_Control(pDX, 1041, (CWnd*)((int)b + 71008));
    }
    internal static unsafe AFX_MSGMAP* DlgMainGetMessageMap(CDlgMain* b)
    {
        return DlgMainMessageMap();
    }
    /// <summary>
    /// The value 20 bytes into the display info picks the creator: 0, 2 and 3 go to
    /// OnCreateVirtualItemStdAfx, and every other value goes to the base grid's creator.
    /// </summary>
    internal static unsafe CBCGPGridItem* ReportCtrlSqlLiteOnCreateVirtualItem(CBCGPReportCtrlSqlLite* b, BCGPGRID_DISPINFO* pdi)
    {
        int unionVal = *(int*)((int)pdi + 20);
        switch (unionVal)
        {
            case 0:
            case 2:
            case 3:
                return OnCreateVirtualItemStdAfx(pdi);
        }
        return GridOnCreateVirtualItem((CBCGPGridCtrl*)b, pdi);
    }
    /// <summary>
    /// Always returns 1, whatever the display info.
    /// </summary>
    internal static unsafe int DlgMainGridCallback(BCGPGRID_DISPINFO* pdi, int lp)
    {
        return 1;
    }
    /// <summary>
    /// The two grids, at offsets 1096 and 7176, each hold an in-place tooltip 312 bytes in. The
    /// tooltip is hidden only when it has a window handle (its own offset 32) and that same window,
    /// at grid offset 344, is visible.
    /// </summary>
    internal static unsafe void DlgMainUpdateToolTips(CDlgMain* b)
    {
        CBCGPGridCtrlEx1EXT* pGrid = (CBCGPGridCtrlEx1EXT*)((int)b + 1096);
        CBCGPReportCtrlSqlLite* tipCtrl = (CBCGPReportCtrlSqlLite*)((int)pGrid + 312);
        if ((((tipCtrl != null) && (*(int*)((int)tipCtrl + 32) != 0)) && (IsWindowVisible(*(int*)((int)pGrid + 344)) != 0)))
        {
            InplaceToolTipHide((CBCGPInplaceToolTipCtrl*)tipCtrl);
        }
        CBCGPGridCtrlEx1EXT* pGrid2 = (CBCGPGridCtrlEx1EXT*)((int)b + 7176);
        CBCGPGridCtrlEx1EXT* tipCtrl2 = (CBCGPGridCtrlEx1EXT*)((int)pGrid2 + 312);
        if ((((tipCtrl2 != null) && (*(int*)((int)tipCtrl2 + 32) != 0)) && (IsWindowVisible(*(int*)((int)pGrid2 + 344)) != 0)))
        {
            InplaceToolTipHide((CBCGPInplaceToolTipCtrl*)tipCtrl2);
        }
    }
    /// <summary>
    /// The base dialog handles the size first, then the panes are laid out for the new client width
    /// and height.
    /// </summary>
    internal static unsafe void DlgMainOnSize(CDlgMain* b, uint nType, int cx, int cy)
    {
        BCGPDialogOnSize((CBCGPDialog*)b, nType, cx, cy);
        DlgMainResizePanes(b, cx, cy);
    }
    internal static unsafe void ecl(CDlgMain* b)
    {
    }
    internal static unsafe void GridItemClickUserDestruct(CBCGPGridItemCLickUser* b)
    {
        GridItemDestruct((CBCGPGridItem*)b);
    }
    /// <summary>
    /// Shows the text of the string object at offset 70608 in a message box, then returns 1.
    /// </summary>
    internal static unsafe int DlgMainOnShowMessage(CDlgMain* b, uint wp, int lp)
    {
        AfxMessageBox(fmf((ATL.ao*)((int)b + 70608)), 0, 0);
        return 1;
    }
    /// <summary>
    /// Resets selection state: the double at 31456 to -1, the double at 31464 to 0, the list at
    /// 31400 to empty and the int at 71000 to -1. Returns 0.
    /// </summary>
    internal static unsafe int DlgMainOnResetSelection(CDlgMain* b, uint c, int h)
    {
        *(double*)((int)b + 31456) = -1;
        *(double*)((int)b + 31464) = 0;
        ListRemoveAll((kn*)((int)b + 31400));
        *(int*)((int)b + 71000) = -1;
        return 0;
    }
    /// <summary>
    /// TerminateProcess on the current process ends it with exit code 0. The call is repeated up to
    /// 101 times with a one-second Sleep between tries, and fqf is reached only if the process is
    /// still running after all of them.
    /// </summary>
    internal static unsafe void DlgMainOnClose(CDlgMain* b)
    {
        uint countDown = 101;
        do
        {
            TerminateProcess(GetCurrentProcess(), 0);
            Sleep(1000);
            countDown = countDown - 1;
        }
        while (countDown > 0);
        fqf((CWnd*)b);
    }
    /// <summary>
    /// Passes 0 to foy for each existing window among the five at 832, 1096, 7176, 25416 and 32960,
    /// and for the control at 71008 when the grid at 7176 exists. The byte at 38944 is then
    /// flipped. When it becomes 1, the four windows at 832 through 25416 are passed 5; when it
    /// becomes 0, only the window at 32960 is. The control at 71008 is not passed 5 in either
    /// branch.
    /// </summary>
    internal static unsafe void DlgMainToggleGraph(CDlgMain* b)
    {
        if (((((int)b + 832) != 0) && (*(int*)((int)b + 832 + 32) != 0)))
        {
            foy((CWnd*)((int)b + 832), 0);
        }
        if (((((int)b + 1096) != 0) && (*(int*)((int)b + 1096 + 32) != 0)))
        {
            foy((CWnd*)((int)b + 1096), 0);
        }
        CDlgMain* pGrid = (CDlgMain*)((int)b + 7176);
        // A window counts as existing when its handle, 32 bytes into the object, is nonzero.
        if (((pGrid != null) && (*(int*)((int)pGrid + 32) != 0)))
        {
            foy((CWnd*)pGrid, 0);
            foy((CWnd*)((int)b + 71008), 0);
        }
        CDlgMain* pGrid2 = (CDlgMain*)((int)b + 25416);
        if (((pGrid2 != null) && (*(int*)((int)pGrid2 + 32) != 0)))
        {
            foy((CWnd*)pGrid2, 0);
        }
        CDlgMain* pWnd = (CDlgMain*)((int)b + 32960);
        if (((pWnd != null) && (*(int*)((int)pWnd + 32) != 0)))
        {
            foy((CWnd*)pWnd, 0);
        }
        // 0 becomes 1, and any nonzero value becomes 0.
        byte bShowGrids = (byte)((*(byte*)((int)b + 38944) == 0) ? 1 : 0);
        *(byte*)((int)b + 38944) = bShowGrids;
        if (bShowGrids != 0)
        {
            if (((((int)b + 832) != 0) && (*(int*)((int)b + 832 + 32) != 0)))
            {
                foy((CWnd*)((int)b + 832), 5);
            }
            if (((((int)b + 1096) != 0) && (*(int*)((int)b + 1096 + 32) != 0)))
            {
                foy((CWnd*)((int)b + 1096), 5);
            }
            if (((pGrid != null) && (*(int*)((int)pGrid + 32) != 0)))
            {
                foy((CWnd*)pGrid, 5);
            }
            if (((pGrid2 != null) && (*(int*)((int)pGrid2 + 32) != 0)))
            {
                foy((CWnd*)pGrid2, 5);
            }
        }
        else
        {
            if (((pWnd != null) && (*(int*)((int)pWnd + 32) != 0)))
            {
                foy((CWnd*)pWnd, 5);
            }
        }
    }
    internal static unsafe void edc(CDlgMain* b)
    {
    }
    internal static unsafe void edd(CDlgMain* b)
    {
    }
    /// <summary>
    /// Returning 1 swallows the message. Esc and Enter key-downs are matched on wParam so that they
    /// cannot close the dialog. WM_SYSCOMMAND (274) is also swallowed while F4 is held, which blocks
    /// Alt+F4.
    /// </summary>
    internal static unsafe int DlgMainPreTranslateMessage(CDlgMain* b, tagMSG* pMsg)
    {
        // The message sits at pMsg offset 4 and its wParam at offset 8.
        uint messageFlags = (uint)(*(int*)((int)pMsg + 8));
        // Only a WM_KEYDOWN's wParam is a key.
        switch ((*(int*)((int)pMsg + 4) == 256) ? messageFlags : 0u)
        {
            case 27:
            case 13:
                {
                    return 1;
                }
        }
        // The high bit of GetKeyState is set while the key is held down.
        if (((*(int*)((int)pMsg + 4) == 274) && ((ushort)(GetKeyState(115) & 0x8000) != 0)))
        {
            return 1;
        }
        // Every other message goes to the base dialog.
        return BCGPDialogPreTranslateMessage((CBCGPDialog*)b, pMsg);
    }
    /// <summary>
    /// Clears the data index to -1. It then sends message 1024, which returns a trackbar's
    /// position, to the window handle 32 bytes into the control at 42668, and passes that position
    /// to SetPageNumber with false. The notification result is set to 0.
    /// </summary>
    internal static unsafe void DlgMainOnTrackbarNotify(CDlgMain* b, tagNMHDR* pNMHDR, int* pResult)
    {
        gm_nDataindex = -1;
        SetPageNumber(SendMessageW(*(int*)((int)b + 42700), 1024, 0, 0), false);
        *pResult = 0;
    }
    /// <summary>
    /// On key-up (message 257), the grid's current row is compared with the row last handled. Only
    /// a new, non-null row is stored in gplastSelRow and passed to ProcessGridSelChange, so
    /// repeated key-ups on one row notify once. All messages then go to the base grid.
    /// </summary>
    internal static unsafe int ReportCtrlSqlLitePreTranslateMessage(CBCGPReportCtrlSqlLite* b, tagMSG* pMsg)
    {
        if (*(int*)((int)pMsg + 4) == 257)
        {
            CBCGPGridRow* sel = GridGetCurSel((CBCGPGridCtrl*)b);
            if ((sel != null) && ((int)sel != (int)gplastSelRow))
            {
                gplastSelRow = sel;
                ProcessGridSelChange(sel);
            }
        }
        return GridPreTranslateMessage((CBCGPGridCtrl*)b, pMsg);
    }
    /// <summary>
    /// Returns a pointer to the value 8 bytes into the node that the position names. The position
    /// is not checked and must come from this list.
    /// </summary>
    internal static unsafe CBCGPWinUITileExFilter** ListGetAt(jz* b, __POSITION* position)
    {
        return (CBCGPWinUITileExFilter**)((int)position + 8);
    }
    /// <summary>
    /// When 0 &lt;= nIndex &lt; count, walks nIndex links from the head and returns that node as a
    /// position. Out-of-range indexes, and any index on an empty list, give null. Example: index 2
    /// follows the head's next link twice.
    /// </summary>
    internal static unsafe __POSITION* ListFindIndex(jz* b, int nIndex)
    {
        if (((nIndex < *(int*)((int)b + 12)) && (nIndex >= 0)))
        {
            jz.CNode* node = (jz.CNode*)*(int*)((int)b + 4);
            while (nIndex != 0)
            {
                nIndex = nIndex - 1;
                node = (jz.CNode*)*(int*)node;
            }
            return (__POSITION*)node;
        }
        return null;
    }
    /// <summary>
    /// As for the other list type, the head at offset 4 is the first position, and it is null when
    /// the list is empty.
    /// </summary>
    internal static unsafe __POSITION* ListGetHeadPosition(ka* b)
    {
        return (__POSITION*)*(int*)((int)b + 4);
    }
    internal static unsafe ST_COMPONENT_SQL_DETAILS** ListGetNext(ka* b, __POSITION** rPosition)
    {
        ka.CNode* node = (ka.CNode*)*(int*)rPosition;
        *(int*)rPosition = *(int*)node;
        return (ST_COMPONENT_SQL_DETAILS**)((int)node + 8);
    }
    /// <summary>
    /// Same chunked store and load as SerializeLearnings, for tile pointers.
    /// </summary>
    internal static unsafe void SerializeTiles(CArchive* ar, CBCGPWinUITiles** pElements, int nCount)
    {
        if ((nCount != 0) && (pElements == null))
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((int)ar + 24) & 1) == 0)
        {
            uint nOld = (uint)nCount;
            CBCGPWinUITiles** p2 = pElements;
            if ((uint)nCount > 0)
            {
                uint nInc;
                do
                {
                    if (nOld < 536870911)
                    {
                        nInc = nOld;
                    }
                    else
                    {
                        nInc = 536870911;
                    }
                    fkz(ar, (void*)p2, nInc * 4);
                    nOld = nOld - nInc;
                    p2 = (CBCGPWinUITiles**)((int)(nInc * 4) + (int)p2);
                }
                while (nOld > 0);
            }
        }
        else
        {
            uint nInc2 = (uint)nCount;
            CBCGPWinUITiles** p3 = pElements;
            if ((uint)nCount > 0)
            {
                uint nOld2;
                do
                {
                    if (nInc2 < 536870911)
                    {
                        nOld2 = nInc2;
                    }
                    else
                    {
                        nOld2 = 536870911;
                    }
                    uint byteCount = nOld2 * 4;
                    if (fky(ar, (void*)p3, byteCount) != byteCount)
                    {
                        AfxThrowArchiveException(3, 0);
                        break;
                    }
                    nInc2 = nInc2 - nOld2;
                    p3 = (CBCGPWinUITiles**)((int)(nOld2 * 4) + (int)p3);
                }
                while (nInc2 > 0);
            }
        }
    }
    /// <summary>
    /// Stores the type at offset 572 of the filter dialog; no range check is made.
    /// </summary>
    internal static unsafe void DlgFilterSetType(CDlgFilter* b, int nType)
    {
        *(int*)((int)b + 572) = nType;
    }
    /// <summary>
    /// Frees the handle and zeroes the slot. The same single-free rule as FreeSQLShell applies.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeSQLLiteHandler(kk* b)
    {
        GCHandle handle = (GCHandle)new System.IntPtr(*(int*)b);
        handle.Free();
        *(int*)b = 0;
    }
    /// <summary>
    /// Reads the handler object through the handle in the slot, like the other getters; efk does
    /// the same.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe CSQLLiteHandler efi(kk* b)
    {
        return (CSQLLiteHandler)((GCHandle)new System.IntPtr(*(int*)b)).Target;
    }
    [SecuritySafeCritical]
    internal static unsafe CSQLLiteHandler efk(kk* b)
    {
        return (CSQLLiteHandler)((GCHandle)new System.IntPtr(*(int*)b)).Target;
    }
    /// <summary>
    /// Deletes each handler the list owns before the nodes are dropped. The list is then reset to
    /// empty the same way as in AppRemoveAllSeries.
    /// </summary>
    internal static unsafe void PeekValuesHandlerListHandlerRemoveAll(ST_PEEK_VALUES_HANDLER_LIST_HANDLER* b)
    {
        kj.CNode* pNode;
        __POSITION* pos = (__POSITION*)*(int*)((int)b + 4);
        if (pos != null)
        {
            do
            {
                // The next link is read before the handler is deleted. Only the handler held at
                // offset 8 is freed here; the nodes themselves are dropped by the reset below.
                __POSITION* posAux = pos;
                pos = (__POSITION*)*(int*)pos;
                ST_PEEK_VALUES_HANDLER* ptr = (ST_PEEK_VALUES_HANDLER*)*(int*)((int)posAux + 8);
                // Null entries are skipped.
                if (ptr != null)
                {
                    PeekValuesHandlerDestruct(ptr);
                    delete(ptr);
                }
            }
            while (pos != null);
        }
        pNode = (kj.CNode*)*(int*)((int)b + 4);
        if (pNode != null)
        {
            do
            {
                pNode = (kj.CNode*)*(int*)pNode;
            }
            while (pNode != null);
        }
        *(int*)((int)b + 12) = 0;
        *(int*)((int)b + 16) = 0;
        *(int*)((int)b + 8) = 0;
        *(int*)((int)b + 4) = 0;
        fld(*(int*)((int)b + 20));
        *(int*)((int)b + 20) = 0;
    }
    /// <summary>
    /// Same chunked store and load as SerializeLearnings, for grid item pointers.
    /// </summary>
    internal static unsafe void SerializeGridItems(CArchive* ar, CBCGPGridItem** pElements, int nCount)
    {
        if ((nCount != 0) && (pElements == null))
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((int)ar + 24) & 1) == 0)
        {
            uint nOld = (uint)nCount;
            CBCGPGridItem** p2 = pElements;
            if ((uint)nCount > 0)
            {
                uint nInc;
                do
                {
                    if (nOld < 536870911)
                    {
                        nInc = nOld;
                    }
                    else
                    {
                        nInc = 536870911;
                    }
                    fkz(ar, (void*)p2, nInc * 4);
                    nOld = nOld - nInc;
                    p2 = (CBCGPGridItem**)((int)(nInc * 4) + (int)p2);
                }
                while (nOld > 0);
            }
        }
        else
        {
            uint nInc2 = (uint)nCount;
            CBCGPGridItem** p3 = pElements;
            if ((uint)nCount > 0)
            {
                uint nOld2;
                do
                {
                    if (nInc2 < 536870911)
                    {
                        nOld2 = nInc2;
                    }
                    else
                    {
                        nOld2 = 536870911;
                    }
                    uint byteCount = nOld2 * 4;
                    if (fky(ar, (void*)p3, byteCount) != byteCount)
                    {
                        AfxThrowArchiveException(3, 0);
                        break;
                    }
                    nInc2 = nInc2 - nOld2;
                    p3 = (CBCGPGridItem**)((int)(nOld2 * 4) + (int)p3);
                }
                while (nInc2 > 0);
            }
        }
    }
    /// <summary>
    /// Rounds halves upward rather than away from zero, and the truncation of val - 0.5 picks the
    /// branch. Example: 2.5 gives lowered 2.0 and fDiff 0.5, so 3.0 and a result of 3. For -2.5,
    /// lowered is -3.0 and fDiff is 0.5, so -2.0 and a result of -2. For -2.7, lowered is -3.2 and
    /// fDiff is 0.3, so -3.2 truncates to -3.
    /// </summary>
    internal static int bcg_round(double val)
    {
        double rounded;
        double lowered = val - 0.5;
        double fDiff = val - (int)lowered;
        if (fDiff >= 0.5)
        {
            rounded = val + 0.5;
        }
        else
        {
            rounded = lowered;
        }
        return (int)rounded;
    }
    /// <summary>
    /// Same handle read as the other getters, for the grid handler.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe CSQLLiteHandlerGrid GetSQLLiteHandlerGrid(ko* b)
    {
        return (CSQLLiteHandlerGrid)((GCHandle)new System.IntPtr(*(int*)b)).Target;
    }
    /// <summary>
    /// Searches from the head when startAfter is null, otherwise from the node after startAfter,
    /// comparing the int 8 bytes into each node with searchValue. The first match is returned as a
    /// position, or null when there is none. Passing the last match back as startAfter finds the
    /// next one.
    /// </summary>
    internal static unsafe __POSITION* ListFind(ab* b, int searchValue, __POSITION* startAfter)
    {
        ab.CNode* pn;
        if (startAfter == null)
        {
            pn = (ab.CNode*)*(int*)((int)b + 4);
        }
        else
        {
            pn = (ab.CNode*)*(int*)startAfter;
        }
        while (pn != null)
        {
            int* value = (int*)((int)pn + 8);
            if (value == null)
            {
                AfxThrowInvalidArgException();
                return (__POSITION*)pn;
            }
            if (*value == searchValue)
            {
                return (__POSITION*)pn;
            }
            pn = (ab.CNode*)*(int*)pn;
        }
        return null;
    }
    /// <summary>
    /// Stores the day value and sets status 0, the status that OleDateTimeEquals compares by value.
    /// </summary>
    internal static unsafe ATL.COleDateTime* OleDateTimeConstruct(ATL.COleDateTime* b, double dtSrc)
    {
        *(double*)b = dtSrc;
        *(int*)((int)b + 8) = 0;
        return b;
    }
    /// <summary>
    /// Same chunked store and load as SerializeLearnings, for component detail pointers.
    /// </summary>
    internal static unsafe void SerializeComponentSqlDetails(CArchive* ar, ST_COMPONENT_SQL_DETAILS** pElements, int nCount)
    {
        if ((nCount != 0) && (pElements == null))
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((int)ar + 24) & 1) == 0)
        {
            uint nOld = (uint)nCount;
            ST_COMPONENT_SQL_DETAILS** p2 = pElements;
            if ((uint)nCount > 0)
            {
                uint nInc;
                do
                {
                    if (nOld < 536870911)
                    {
                        nInc = nOld;
                    }
                    else
                    {
                        nInc = 536870911;
                    }
                    fkz(ar, (void*)p2, nInc * 4);
                    nOld = nOld - nInc;
                    p2 = (ST_COMPONENT_SQL_DETAILS**)((int)(nInc * 4) + (int)p2);
                }
                while (nOld > 0);
            }
        }
        else
        {
            uint nInc2 = (uint)nCount;
            ST_COMPONENT_SQL_DETAILS** p3 = pElements;
            if ((uint)nCount > 0)
            {
                uint nOld2;
                do
                {
                    if (nInc2 < 536870911)
                    {
                        nOld2 = nInc2;
                    }
                    else
                    {
                        nOld2 = 536870911;
                    }
                    uint byteCount = nOld2 * 4;
                    if (fky(ar, (void*)p3, byteCount) != byteCount)
                    {
                        AfxThrowArchiveException(3, 0);
                        break;
                    }
                    nInc2 = nInc2 - nOld2;
                    p3 = (ST_COMPONENT_SQL_DETAILS**)((int)(nOld2 * 4) + (int)p3);
                }
                while (nInc2 > 0);
            }
        }
    }
    /// <summary>
    /// The point is not used; the result depends only on whether the scroll bar 4200 bytes into the
    /// tiles control is visible.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TilesExIsScrollBarVisible(CBCGPWinUITilesEx* b, CBCGPPoint* point)
    {
        return VisualScrollBarIsVisible((CBCGPVisualScrollBar*)((int)b + 4200)) != 0;
    }
    /// <summary>
    /// Hit testing is left to the base tiles control.
    /// </summary>
    internal static unsafe CBCGPWinUIBaseObject* TilesExHitTest(CBCGPWinUITilesEx* b, CBCGPPoint* point)
    {
        return TilesHitTest((CBCGPWinUITiles*)b, point);
    }
    /// <summary>
    /// Creates the font from the LOGFONT with CreateFontIndirectW and attaches the handle to the
    /// CFont; the result is whatever the attach returns.
    /// </summary>
    internal static unsafe int FontCreateFontIndirect(CFont* b, tagLOGFONTW* lpLogFont)
    {
        return GdiObjectAttach((CGdiObject*)b, (void*)CreateFontIndirectW(lpLogFont));
    }
    internal static unsafe void ChartVisualObjectExDestruct(CBCGPChartVisualObjectEx* b)
    {
        ChartVisualObjectDestruct((CBCGPChartVisualObject*)b);
    }
}
