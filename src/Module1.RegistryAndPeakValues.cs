/*
 * Helpers that work on native MFC and ATL objects by reading and writing fields at fixed byte
 * offsets, with pointers held in four-byte int slots. They cover chunked archive transfer of
 * pointer and double arrays, profile writes that go to either the registry or an INI file, BSTR
 * building, OLE date and span arithmetic, teardown and lookup along a chain of peek-value
 * handlers, and list, map and array accessors. Three GC-handle bridges let native structures reach
 * managed SQLite handler objects. Each serializer is driven by an array's Serialize method, which
 * first exchanges the element count and then hands over the buffer and that count. Callers must
 * pass objects laid out as the offsets here expect, because nothing is checked beyond the null and
 * range tests shown.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    // void __cdecl _Serialize<struct ST_PEEK_VALUES_HANDLER *>(class CArchive *, struct ST_PEEK_VALUES_HANDLER * *, int)
    internal static unsafe void SerializePeekValuesHandlers(CArchive* ar, ST_PEEK_VALUES_HANDLER** pElements, int nCount)
    {
        // A null buffer is rejected only when elements are expected, so a zero count with a null
        // pointer passes straight through and no element is transferred.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        // Bit 1 of the archive's int at offset 24 picks the direction: with it clear, elements are
        // handed to fkz, and with it set they are filled from fky, which must deliver every
        // requested byte.
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            ST_PEEK_VALUES_HANDLER** elements = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    uint chunk;
                    // Each pass is capped at 536870911 elements, so the byte count chunk * 4 is at
                    // most 0x7FFFFFFC, which still fits in a positive int for the pointer advance
                    // below.
                    if (remaining < 536870911u)
                    {
                        chunk = remaining;
                    }
                    else
                    {
                        chunk = 536870911u;
                    }
                    // Pointers are four bytes in this layout, so a chunk of n elements is n * 4
                    // bytes; for example, 3 elements make one 12-byte call.
                    fkz(ar, elements, chunk * 4u);
                    remaining -= chunk;
                    // The buffer pointer moves past the bytes just passed, so the next pass starts
                    // at the first element not yet sent.
                    elements = (ST_PEEK_VALUES_HANDLER**)((int)(chunk * 4u) + (nint)elements);
                }
                while (remaining > 0u);
            }
            return;
        }
        // The load side splits the buffer the same way, so a count above the cap takes several fky
        // calls that fill consecutive parts of the caller's buffer.
        uint elemsRemaining = (uint)nCount;
        ST_PEEK_VALUES_HANDLER** elementsRead = pElements;
        if ((uint)nCount > 0u)
        {
            do
            {
                uint chunkElems;
                if (elemsRemaining < 536870911u)
                {
                    chunkElems = elemsRemaining;
                }
                else
                {
                    chunkElems = 536870911u;
                }
                uint chunkBytes = chunkElems * 4u;
                // A short read throws an archive exception instead of leaving the rest of the
                // buffer unfilled, so callers never see a partly loaded array returned normally.
                if (fky(ar, elementsRead, chunkBytes) != chunkBytes)
                {
                    AfxThrowArchiveException(3, 0);
                }
                elemsRemaining -= chunkElems;
                elementsRead = (ST_PEEK_VALUES_HANDLER**)((int)(chunkElems * 4u) + (nint)elementsRead);
            }
            while (elemsRemaining > 0u);
        }
    }

    // public: __cdecl CRegistryHandling::CRegistryHandling(void)
    internal static unsafe CRegistryHandling* RegistryHandlingConstruct(CRegistryHandling* thisArg)
    {
        *(int*)thisArg = 0;
        *(int*)((nint)thisArg + 8) = 0;
        *(int*)((nint)thisArg + 4) = 0;
        // All three fields start at zero, so while offset 4 stays zero
        // RegistryHandlingRealWriteProfileString takes the profile-file path and passes offset 8's
        // value as the file argument.
        return thisArg;
    }

    // public: virtual __cdecl CRegistryHandling::~CRegistryHandling(void)
    internal static unsafe void RegistryHandlingDestruct(CRegistryHandling* thisArg)
    {
    }

    // public: int __cdecl CRegistryHandling::realWriteProfileString(const wchar_t *, const wchar_t *, const wchar_t *)
    internal static unsafe int RegistryHandlingRealWriteProfileString(CRegistryHandling* thisArg, char* lpszSection, char* lpszEntry, char* lpszValue)
    {
        // A nonzero int at offset 4 selects the registry; otherwise the call falls through to
        // WritePrivateProfileStringW at the end.
        if (*(int*)((nint)thisArg + 4) != 0)
        {
            int result;
            // A null entry deletes the whole section: the section key is removed from under the
            // application key, and the application key is closed afterwards.
            if (lpszEntry == null)
            {
                HKEY__* hKey = RegistryHandlingGetAppRegistryKey(thisArg);
                if (hKey == null)
                {
                    return 0;
                }
                // The result is the raw Win32 status, which is mapped to 1 or 0 only after the key
                // has been closed.
                result = RegDeleteKeyW(hKey, lpszSection);
                RegCloseKey(hKey);
            }
            else if (lpszValue == null)
            {
                // A null value with a named entry deletes only that value from the section key.
                HKEY__* hSubKey = RegistryHandlingGetSectionKey(thisArg, lpszSection);
                if (hSubKey == null)
                {
                    return 0;
                }
                result = RegDeleteValueW(hSubKey, lpszEntry);
                RegCloseKey(hSubKey);
            }
            else
            {
                HKEY__* hSubKey2 = RegistryHandlingGetSectionKey(thisArg, lpszSection);
                if (hSubKey2 == null)
                {
                    return 0;
                }
                // The byte size includes the terminating null; for example, "abc" gives 3 * 2 + 2
                // = 8 bytes.
                result = RegSetValueExW(hSubKey2, lpszEntry, 0u, 1u, (byte*)lpszValue, (uint)((lstrlenW(lpszValue) * 2) + 2));
                RegCloseKey(hSubKey2);
            }
            // Any nonzero Win32 status becomes 0, and only a zero status becomes 1. A key that
            // cannot be opened returns 0 early without any registry change.
            return (result == 0) ? 1 : 0;
        }
        // On the profile path the arguments pass through unchanged, so a null entry or value keeps
        // the same meaning it has for WritePrivateProfileStringW.
        return WritePrivateProfileStringW(lpszSection, lpszEntry, lpszValue, *(int*)((nint)thisArg + 8));
    }

    // public: void __cdecl ATL::CRegKey::Close(void)
    internal static unsafe void RegKeyClose(ATL.CRegKey* thisArg)
    {
        // The handle and the int at offset 4 are cleared separately: offset 4 is always zeroed,
        // even when no key was open.
        uint hKey = (uint)(*(int*)thisArg); // HKEY field is the first member
        // A zero handle skips RegCloseKey, so calling Close twice is harmless; the first call
        // zeroes the handle.
        if (hKey != 0)
        {
            RegCloseKey(hKey);
            *(int*)thisArg = 0;
        }
        *(int*)((nint)thisArg + 4) = 0;
    }

    // DLLEXPORT protected: struct AFX_MSGMAP const * __thiscall CSplitterControl::GetMessageMap(void)const
    internal static unsafe AFX_MSGMAP* SplitterControlGetMessageMap(CSplitterControl* thisArg)
    {
        return SplitterControlMessageMap();
    }

    // protected: int __thiscall CSplitterControl::OnSetCursor(class CWnd *, unsigned int, unsigned int)
    internal static unsafe int SplitterControlOnSetCursor(CSplitterControl* thisArg, CWnd* pWnd, uint nHitTest, uint message)
    {
        // Only the client area gets the cursor stored at offset 140; returning 1 tells the
        // framework the cursor has been set.
        if (nHitTest == 1) // HTCLIENT
        {
            SetCursor(*(int*)((nint)thisArg + 140));
            return 1;
        }
        // Hits outside the client area go to fqf with the control as its window, and its result is
        // returned unchanged.
        return fqf((CWnd*)thisArg);
    }

    // DLLEXPORT public: bool __thiscall CSplitterControl::AddLinkedWindow(unsigned int, class CWnd *)
    internal static unsafe int SplitterControlAddLinkedWindow(CSplitterControl* thisArg, uint dwLinkedSide, CWnd* pWnd)
    {
        // A null window is refused before any handle is read from it.
        if (!(0 != (nint)pWnd))
        {
            return 0;
        }
        // Only sides 0 and 1 are accepted, because each side indexes one of two lists inside the
        // control.
        if (dwLinkedSide != 1u && dwLinkedSide != 0u)
        {
            return 0;
        }
        CWnd* pWndParent = gbc(GetParent(*(int*)((nint)pWnd + 32)));
        CWnd* pWndParent2 = gbc(GetParent(*(int*)((nint)thisArg + 32)));
        // The HWNDs at offset 32 of the two parent wrappers are compared, so a window is linked
        // only when it shares the splitter's parent.
        if (*(int*)((nint)pWndParent + 32) != *(int*)((nint)pWndParent2 + 32))
        {
            return 0;
        }
        // Side 0 appends to the list at offset 160 and side 1 to the one 28 bytes further at 188;
        // a non-null position from ListAddTail becomes 1.
        int result = ((0 == (nint)ListAddTail((mh*)((nint)thisArg + ((int)(dwLinkedSide * 28u) + 160)), pWnd)) ? 0 : 1);
        return result;
    }

    // public: void __thiscall CRect::OffsetRect(int, int)
    internal static unsafe void RectOffsetRect(CRect* thisArg, int x, int y)
    {
        OffsetRect((tagRECT*)thisArg, x, y);
    }

    // void __cdecl _Serialize<class CWnd *>(class CArchive *, class CWnd * *, int)
    internal static unsafe void SerializeWnds(CArchive* ar, CWnd** pElements, int nCount)
    {
        // The same chunked transfer as SerializePeekValuesHandlers, here for four-byte CWnd
        // pointers.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            CWnd** elements = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    uint chunk;
                    if (remaining < 536870911u)
                    {
                        chunk = remaining;
                    }
                    else
                    {
                        chunk = 536870911u;
                    }
                    fkz(ar, elements, chunk * 4u);
                    remaining -= chunk;
                    elements = (CWnd**)((int)(chunk * 4u) + (nint)elements);
                }
                while (remaining > 0u);
            }
            return;
        }
        uint elemsRemaining = (uint)nCount;
        CWnd** elementsRead = pElements;
        if ((uint)nCount > 0u)
        {
            do
            {
                uint chunkElems;
                if (elemsRemaining < 536870911u)
                {
                    chunkElems = elemsRemaining;
                }
                else
                {
                    chunkElems = 536870911u;
                }
                uint chunkBytes = chunkElems * 4u;
                if (fky(ar, elementsRead, chunkBytes) != chunkBytes)
                {
                    AfxThrowArchiveException(3, 0);
                }
                elemsRemaining -= chunkElems;
                elementsRead = (CWnd**)((int)(chunkElems * 4u) + (nint)elementsRead);
            }
            while (elemsRemaining > 0u);
        }
    }

    // void __cdecl AfxMemCopy(void *, const void *, unsigned int)
    internal static unsafe void AfxMemCopy(void* _S1, uint _S1max, void* _S2, uint _N)
    {
        // memcpy_s return codes are turned into MFC exceptions, so the caller either gets a
        // completed copy or an exception, never an error code.
        switch (memcpy_s(_S1, _S1max, _S2, _N))
        {
            case 0:
            // Codes 0 and 80 both return normally, without any exception.
            case 80:
            {
                break;
            }
            case 12:
            {
                AfxThrowMemoryException();
                break;
            }
            case 22:
            case 34:
            {
                AfxThrowInvalidArgException();
                break;
            }
            // Code 12 raises a memory exception; any other nonzero code, 22 and 34 included,
            // raises an invalid-argument exception.
            default:
            {
                AfxThrowInvalidArgException();
                break;
            }
        }
    }

    // public: __cdecl ATL::CComBSTR::CComBSTR(wchar_t const *)
    internal static unsafe ATL.CComBSTR* ComBstrConstruct(ATL.CComBSTR* thisArg, char* pSrc)
    {
        // A null source leaves m_str null instead of allocating an empty BSTR.
        if (pSrc == null)
        {
            *(int*)thisArg = 0; // m_str = nullptr
        }
        else
        {
            char* bstr = SysAllocString(pSrc);
            *(int*)thisArg = (int)(nint)bstr;
            // m_str is stored before the null test, so the object is left holding a null string
            // when the out-of-memory exception is thrown.
            if (bstr == null)
            {
                AtlThrow(-2147024882); // AtlThrow(E_OUTOFMEMORY)
            }
        }
        return thisArg;
    }

    // public: long __thiscall ATL::CComBSTR::Append(wchar_t const *, int)
    internal static unsafe int ComBstrAppend(ATL.CComBSTR* thisArg, char* lpsz, int nLen)
    {
        // A null source returns S_OK and leaves the string unchanged, whatever nLen is.
        if (lpsz != null)
        {
            uint old = (uint)(*(int*)thisArg); // m_str
            // Appending zero characters to an existing string is a no-op. With a null m_str, the
            // code goes on and allocates an empty BSTR, so the object ends non-null.
            if (old == 0 || nLen != 0)
            {
                // A negative length returns E_INVALIDARG before anything is allocated.
                if (nLen < 0)
                {
                    return -2147024809; // E_INVALIDARG
                }
                uint oldLen = SysStringLen(old);
                uint newLen;
                // The new length is checked for unsigned overflow before it is used, so a huge
                // nLen returns the overflow HRESULT rather than wrapping.
                if (uint.MaxValue - oldLen >= (uint)nLen)
                {
                    newLen = oldLen + (uint)nLen;
                }
                else
                {
                    return -2147024362; // HRESULT_FROM_WIN32(ERROR_ARITHMETIC_OVERFLOW)
                }
                // Byte sizes are worked out in 64 bits and must fit in 32. For example, an old
                // length of 2 plus 3 appended characters gives newLen 5, cbDest 10 and cbOld 4.
                ulong cb = newLen * 2ul;
                uint cbDest;
                if (cb <= 0xFFFFFFFFu)
                {
                    cbDest = (uint)cb;
                }
                else
                {
                    return -2147024362;
                }
                ulong cb2 = oldLen * 2ul;
                uint cbOld;
                if (cb2 <= 0xFFFFFFFFu)
                {
                    cbOld = (uint)cb2;
                }
                else
                {
                    return -2147024362;
                }
                // Passing 0 as the source makes SysAllocStringLen allocate newLen characters
                // without copying, and the bytes are filled in below.
                char* bstr = SysAllocStringLen(0, newLen);
                if (bstr == null)
                {
                    return -2147024882;
                }
                // The old text is copied only when it is non-empty, so a null or empty m_str
                // contributes nothing.
                if (SysStringLen(*(int*)thisArg) > 0)
                {
                    AfxMemCopy(bstr, cbDest, (void*)*(int*)thisArg, cbOld);
                }
                uint cbAppend = (uint)(nLen * 2);
                // The appended characters go right after the old ones at byte offset oldLen * 2;
                // in the example, 6 bytes land at offset 4 and the terminator is written at byte
                // 10.
                AfxMemCopy((void*)((nint)bstr + (int)(oldLen * 2u)), cbAppend, lpsz, cbAppend);
                *(short*)((nint)bstr + (int)(newLen * 2u)) = 0;
                // The old string is freed only after both copies, so lpsz may point into the
                // current m_str and still be read correctly.
                SysFreeString(*(int*)thisArg);
                *(int*)thisArg = (int)(nint)bstr;
                return 0; // S_OK
            }
        }
        return 0; // S_OK
    }

    // public: class ATL::CComBSTR & __thiscall ATL::CComBSTR::Append(wchar_t const *)
    internal static unsafe ATL.CComBSTR* ComBstrAppend(ATL.CComBSTR* thisArg, char* pszSrc)
    {
        // The length comes from lstrlenW, so the whole null-terminated source is appended.
        int len = lstrlenW(pszSrc);
        int hr = ComBstrAppend(thisArg, pszSrc, len);
        // Failures are turned into ATL exceptions, so this overload returns the object for
        // chaining only on success.
        if (hr < 0)
        {
            AtlThrow(hr);
        }
        return thisArg;
    }

    // public: __cdecl ATL::CComBSTR::CComBSTR(char const *)
    internal static unsafe ATL.CComBSTR* ComBstrConstruct(ATL.CComBSTR* thisArg, sbyte* pSrc)
    {
        if (pSrc != null)
        {
            // The length -1 makes A2WBSTR take the length from the narrow string's terminator.
            char* bstr = (char*)A2WBSTR((sbyte*)pSrc, -1);
            *(int*)thisArg = (int)(nint)bstr;
            if (bstr == null)
            {
                AtlThrow(-2147024882); // AtlThrow(E_OUTOFMEMORY)
            }
            return thisArg;
        }
        *(int*)thisArg = 0;
        return thisArg;
    }

    // void __cdecl MyRegisterCrtAtExit(void)
    internal static unsafe void RegisterAppAtExit()
    {
        // DestroyApp is registered with _atexit_m, so it runs during module shutdown after this
        // registration.
        _atexit_m(&DestroyApp);
    }

    // AfxGetApp : class CWinApp * __cdecl AfxGetApp(void)
    internal static unsafe CWinApp* AfxGetApp()
    {
        return (CWinApp*)*(int*)((nint)AfxGetModuleState() + 4); // m_pCurrentWinApp
    }

    // public: __thiscall COleDateTimeSpan::COleDateTimeSpan(long, int, int, int)
    internal static unsafe ATL.COleDateTimeSpan* OleDateTimeSpanConstruct(ATL.COleDateTimeSpan* thisArg, int lDays, int nHours, int nMins, int nSecs)
    {
        // The span is kept in days. For example, 1 day, 6 hours, 30 minutes and 0 seconds gives 1
        // + 0.25 + 0.0208333 = 1.2708333.
        double span = ((double)nHours / 24.0) + lDays + ((double)nMins / 1440.0) + ((double)nSecs / 86400.0);
        *(double*)thisArg = span; // m_span
        *(int*)((nint)thisArg + 8) = 0; // m_status = valid
        // Spans beyond plus or minus 3,615,897 days keep their value but have status 1, so they
        // are flagged invalid rather than clamped.
        if (span < -3.615897E+06 || span > 3.615897E+06)
        {
            *(int*)((nint)thisArg + 8) = 1; // invalid
        }
        return thisArg;
    }

    // public: bool __thiscall COleDateTime::operator>(const COleDateTime &)const
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool OleDateTimeGreaterThan(ATL.COleDateTime* thisArg, ATL.COleDateTime* date)
    {
        // The status at offset 8 must be 0 on both dates; if either is not valid, the result is
        // false even when the stored doubles differ.
        if (*(int*)((nint)thisArg + 8) == 0 && *(int*)((nint)date + 8) == 0)
        {
            double t1 = *(double*)thisArg;
            double x1;
            // For negative dates, the fraction counts forward within a day whose number counts
            // backward. Mirroring around the ceiling gives a linear scale; for example, -1.25
            // becomes -1 - (-0.25) = -0.75.
            if (t1 <= -5.787037037037037E-06)
            {
                double c1 = ceil(t1);
                x1 = c1 - (t1 - c1);
            }
            else
            {
                x1 = t1;
            }
            double t2 = *(double*)date;
            double x2;
            if (t2 <= -5.787037037037037E-06)
            {
                double c2 = ceil(t2);
                x2 = c2 - (t2 - c2);
            }
            else
            {
                x2 = t2;
            }
            // Both sides go through the same mapping, so the comparison orders dates in time
            // rather than by their raw doubles.
            return x1 > x2;
        }
        return false;
    }

    // stores a COleDateTime in a COleVariant as VT_DATE
    internal static unsafe COleVariant* OleVariantConstruct(COleVariant* thisArg, ATL.COleDateTime* timeSrc)
    {
        *(short*)thisArg = 7; // VT_DATE
        *(double*)((nint)thisArg + 8) = *(double*)timeSrc; // m_dt
        return thisArg;
    }

    // unsigned short __thiscall _com_error::WCode(void)const
    internal static unsafe ushort ComErrorWCode(_com_error* ex)
    {
        int code = *(int*)((nint)ex + 4); // m_hresult
        int hResult;
        // Adding 2147220992 wraps the same as subtracting 0x80040200, so only HRESULTs from
        // 0x80040200 through 0x8004FFFF pass this test.
        if ((uint)(code + 2147220992) <= 0xFDFFu)
        {
            // A code in that range returns its offset; for example, 0x80040205 gives 5. Every
            // other code gives 0.
            hResult = (ushort)(code + 2147220992);
        }
        else
        {
            hResult = 0;
        }
        return (ushort)hResult;
    }

    // public: __thiscall CGraphDatahandler::CGraphDatahandler(void)
    internal static unsafe CGraphDatahandler* GraphDatahandlerConstruct(CGraphDatahandler* thisArg)
    {
        *(int*)((nint)thisArg + 8) = 0;
        *(sbyte*)((nint)thisArg + 56) = 1;
        *(double*)thisArg = 0.0;
        *(int*)((nint)thisArg + 12) = 0;
        *(int*)((nint)thisArg + 16) = 0;
        *(int*)((nint)thisArg + 20) = 0;
        *(int*)((nint)thisArg + 24) = 0;
        *(int*)((nint)thisArg + 28) = 0;
        *(int*)((nint)thisArg + 32) = 0;
        *(int*)((nint)thisArg + 36) = 0;
        *(int*)((nint)thisArg + 40) = 0;
        *(sbyte*)((nint)thisArg + 44) = 0;
        *(sbyte*)((nint)thisArg + 45) = 0;
        *(sbyte*)((nint)thisArg + 46) = 0;
        *(sbyte*)((nint)thisArg + 47) = 0;
        *(sbyte*)((nint)thisArg + 48) = 0;
        *(sbyte*)((nint)thisArg + 49) = 0;
        *(sbyte*)((nint)thisArg + 50) = 0;
        *(sbyte*)((nint)thisArg + 51) = 0;
        *(int*)((nint)thisArg + 52) = 0;
        // Every field written is set to zero, except the byte at offset 56, which starts at 1.
        return thisArg;
    }

    // returns the number of rows in the first table of the adapter's data
    internal static unsafe int SQLiteDataAdapterindependentGetRowCount(CSQLiteDataAdapterindependent* adapter)
    {
        int totalCount = 0;
        // The adapter's data-set holder lives 4 bytes into the native object.
        CSQLiteDataAdapterindependent* adapterMember = (CSQLiteDataAdapterindependent*)((nint)adapter + 4);
        // Without a data set the count is 0; with one, only the first table's rows are counted.
        if (GetDataSet((jf*)adapterMember) != null)
        {
            totalCount = GetDataSetTarget((jf*)adapterMember).Tables[0].Rows.Count;
        }
        return totalCount;
    }

    // public: void __cdecl ST_PEEK_VALUES_HANDLER::UnInitalize(void)
    internal static unsafe void PeekValuesHandlerUninitialize(ST_PEEK_VALUES_HANDLER* thisArg)
    {
        // Four members 84 bytes apart are torn down on this handler first, before the chain is
        // walked.
        efk((kk*)((nint)thisArg + 48)).UnInitlizeClass();
        efk((kk*)((nint)thisArg + 132)).UnInitlizeClass();
        efk((kk*)((nint)thisArg + 216)).UnInitlizeClass();
        efk((kk*)((nint)thisArg + 300)).UnInitlizeClass();
        // The chain is followed through the pointer at offset 340, and each node gets the same
        // four calls. Nodes are not freed and links are not cleared here.
        uint next = (uint)(*(int*)((nint)thisArg + 340)); // pNext
        if (next != 0)
        {
            do
            {
                ST_PEEK_VALUES_HANDLER* current = (ST_PEEK_VALUES_HANDLER*)next;
                efk((kk*)((nint)current + 48)).UnInitlizeClass();
                efk((kk*)((nint)current + 132)).UnInitlizeClass();
                efk((kk*)((nint)current + 216)).UnInitlizeClass();
                efk((kk*)((nint)current + 300)).UnInitlizeClass();
                // The loop stops at the first zero link, so the chain must end with a null
                // pointer.
                next = (uint)(*(int*)((nint)current + 340));
            }
            while (next != 0);
        }
    }

    // public: bool __cdecl ST_PEEK_VALUES_HANDLER::GetCurrentPeekValuenextPrevious(double, double, int)
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PeekValuesHandlerGetCurrentPeekValueNextPrevious(ST_PEEK_VALUES_HANDLER* thisArg, double nValY, double nValX, int nHighMedLow)
    {
        // Without a node at offset 340, every mode returns false.
        uint value = (uint)(*(int*)((nint)thisArg + 340));
        if (value != 0)
        {
            if (nHighMedLow == 0) // High
            {
                ST_PEEK_VALUES* high = (ST_PEEK_VALUES*)value;
                // In every mode the first attempt is the same: the list at offset 44 of the head
                // node, with the handler itself as the last argument.
                if (!fby((ST_PEEK_VALUES_LIST*)((nint)high + 44), nValY, nValX, high, (void*)thisArg))
                {
                    // For High, the fallback moves both the node and the handler argument 84 bytes
                    // further; Medium uses 168 and Low uses 252.
                    ST_PEEK_VALUES* nextHigh = (ST_PEEK_VALUES*)(*(int*)((nint)thisArg + 340) + 84);
                    if (!fby((ST_PEEK_VALUES_LIST*)((nint)nextHigh + 44), nValY, nValX, nextHigh, (void*)((nint)thisArg + 84)))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (nHighMedLow == 1) // Medium
            {
                ST_PEEK_VALUES* medium = (ST_PEEK_VALUES*)value;
                if (!fby((ST_PEEK_VALUES_LIST*)((nint)medium + 44), nValY, nValX, medium, (void*)thisArg))
                {
                    ST_PEEK_VALUES* nextMedium = (ST_PEEK_VALUES*)(*(int*)((nint)thisArg + 340) + 168);
                    if (!fby((ST_PEEK_VALUES_LIST*)((nint)nextMedium + 44), nValY, nValX, nextMedium, (void*)((nint)thisArg + 168)))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (nHighMedLow == 2) // Low
            {
                ST_PEEK_VALUES* low = (ST_PEEK_VALUES*)value;
                if (!fby((ST_PEEK_VALUES_LIST*)((nint)low + 44), nValY, nValX, low, (void*)thisArg))
                {
                    ST_PEEK_VALUES* nextLow = (ST_PEEK_VALUES*)(*(int*)((nint)thisArg + 340) + 252);
                    if (!fby((ST_PEEK_VALUES_LIST*)((nint)nextLow + 44), nValY, nValX, nextLow, (void*)((nint)thisArg + 252)))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (nHighMedLow == 3) // All
            {
                // All makes only the first attempt, with no fallback.
                ST_PEEK_VALUES* all = (ST_PEEK_VALUES*)value;
                if (fby((ST_PEEK_VALUES_LIST*)((nint)all + 44), nValY, nValX, all, (void*)thisArg))
                {
                    return true;
                }
            }
            // Mode values other than 0 to 3 return false.
            return false;
        }
        return false;
    }

    // void __thiscall CDayNight::FillRecords(void)
    internal static unsafe void DayNightFillRecords(CDayNight* thisArg)
    {
        // A zero date at offset 0 adds nothing to the list.
        if (*(double*)thisArg != 0.0)
        {
            // Both outcomes of the comparison build the same node from the ints at offsets 24 and
            // 28 and append it to the list at offset 32.
            if (OleDateTimeEquals((ATL.COleDateTime*)thisArg, (ATL.COleDateTime*)((nint)thisArg + 12)))
            {
                // Each node is a fresh 8-byte allocation whose pointer is kept by the list after
                // ListAddTail.
                ST_CDayNightNode* itemBefore = (ST_CDayNightNode*)@new(8u);
                *(int*)((nint)itemBefore + 4) = *(int*)((nint)thisArg + 28);
                *(int*)itemBefore = *(int*)((nint)thisArg + 24);
                ListAddTail((ob*)((nint)thisArg + 32), itemBefore);
            }
            else
            {
                ST_CDayNightNode* itemNext = (ST_CDayNightNode*)@new(8u);
                *(int*)((nint)itemNext + 4) = *(int*)((nint)thisArg + 28);
                *(int*)itemNext = *(int*)((nint)thisArg + 24);
                ListAddTail((ob*)((nint)thisArg + 32), itemNext);
            }
        }
    }

    // returns the CSQLLiteHandlerBackGround held by a GC handle
    [SecuritySafeCritical]
    internal static unsafe CSQLLiteHandlerBackGround GetSQLLiteHandlerBackGround(nv* target)
    {
        // The int slot holds a GCHandle in IntPtr form; the cast back fails if the slot was
        // cleared by its free method.
        System.Runtime.InteropServices.GCHandle h = (System.Runtime.InteropServices.GCHandle)(nint)(*(int*)target); // target
        return (CSQLLiteHandlerBackGround)h.Target;
    }

    // frees the GC handle of a CSQLLiteHandlerGrid reference
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeSQLLiteHandlerGrid(ko* ptr)
    {
        // The handle is freed and the slot is set to zero, so the managed object is no longer kept
        // alive through this reference.
        System.Runtime.InteropServices.GCHandle h = (System.Runtime.InteropServices.GCHandle)(nint)(*(int*)ptr); // target
        h.Free();
        *(int*)ptr = 0;
    }

    // returns the CSQLLiteHandlerGrid held by a GC handle
    [SecuritySafeCritical]
    internal static unsafe CSQLLiteHandlerGrid GetSQLLiteHandlerGridTarget(ko* target)
    {
        // Target is cast to the grid type, so a handle that refers to another type throws
        // InvalidCastException.
        System.Runtime.InteropServices.GCHandle h = (System.Runtime.InteropServices.GCHandle)(nint)(*(int*)target); // target
        return (CSQLLiteHandlerGrid)h.Target;
    }

    // returns the element count
    internal static unsafe int ListGetCount(ab* thisArg)
    {
        return *(int*)((nint)thisArg + 12);
    }

    // CMap<wchar_t *, wchar_t *, int, int &>::SetAt
    internal static unsafe void MapSetAt(CMapStringToInt* map, char* key, int newValue)
    {
        *MapOperatorIndex((jw*)map, key) = newValue;
    }

    // public: double & __thiscall CArray<double,double &>::ElementAt(int)
    internal static unsafe double* ArrayElementAt(CArray* thisArg, int nIndex)
    {
        // The index must satisfy 0 <= nIndex < the size at offset 8, otherwise an invalid-argument
        // exception is thrown.
        if (nIndex >= 0 && nIndex < *(int*)((nint)thisArg + 8))
        {
            // Elements are 8-byte doubles starting at the pointer at offset 4; for example, index
            // 3 is at data + 24.
            return (double*)(((nint)(nIndex * 8)) + (*(int*)((nint)thisArg + 4)));
        }
        // The null return after the throw is never reached by a caller.
        AfxThrowInvalidArgException();
        return null;
    }

    // CArray<double,double &>::Serialize(class CArchive &)
    internal static unsafe void ArraySerialize(CArray* thisArg, CArchive* ar)
    {
        // Bit 1 of the archive's int at offset 24 selects the direction: with it clear the size at
        // offset 8 goes to flc, and with it set the value from flb resizes the array first.
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            flc(ar, (uint)(*(int*)((nint)thisArg + 8)));
        }
        else
        {
            // The array is resized before the element transfer, so the buffer at offset 4 is large
            // enough for the load that follows.
            uint newUpperBound = flb(ar);
            ArraySetSize(thisArg, (int)newUpperBound, -1);
        }
        // The data pointer and size are re-read after ArraySetSize, which may have reallocated the
        // buffer.
        SerializeDoubles(ar, (double*)*(int*)((nint)thisArg + 4), *(int*)((nint)thisArg + 8));
    }

    // CList::FindIndex(int)
    internal static unsafe __POSITION* ListFindIndex(CList* thisArg, int nIndex)
    {
        // An index that is negative or not below the count at offset 12 returns a null position.
        if (nIndex < *(int*)((nint)thisArg + 12) && nIndex >= 0)
        {
            // The walk starts at the head node and follows the next pointer stored at offset 0 of
            // each node.
            CList.CNode* pNode = (CList.CNode*)*(int*)((nint)thisArg + 4); // m_pNodeHead
            if (nIndex != 0)
            {
                do
                {
                    nIndex--;
                    // The index is decremented once per hop, so index 2 returns the head's next
                    // node's next node.
                    pNode = (CList.CNode*)*(int*)pNode;
                }
                while (nIndex != 0);
            }
            return (__POSITION*)pNode;
        }
        return null;
    }

    // public: int __thiscall CObList::GetCount(void)const
    internal static unsafe int ObListGetCount(CObList* thisArg)
    {
        return *(int*)((nint)thisArg + 12);
    }

    // public: void __thiscall CMap<int,int,bool,bool &>::SetAt(int, bool)
    internal static unsafe void MapSetAt(CMapWordToBool* thisArg, int key, [MarshalAs(UnmanagedType.U1)] bool newValue)
    {
        *MapOperatorIndex((ae*)thisArg, key) = newValue;
    }

    // public: void __thiscall CMap<int,int,int,int &>::SetAt(int, int)
    internal static unsafe void MapSetAt(CMapWordToInt* map, int key, int newValue)
    {
        *MapOperatorIndex((ki*)map, key) = newValue;
    }

    // void __cdecl _Serialize<double>(class CArchive *, double *, int)
    internal static unsafe void SerializeDoubles(CArchive* ar, double* pElements, int nCount)
    {
        // The same chunked transfer as the pointer serializers, but with 8-byte doubles.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            double* elements = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    uint chunk;
                    // The cap is 0xFFFFFFF elements, so chunk * 8 is at most 0x7FFFFFF8 and still
                    // fits in a positive int.
                    if (remaining < 0xFFFFFFFu)
                    {
                        chunk = remaining;
                    }
                    else
                    {
                        chunk = 0xFFFFFFFu;
                    }
                    fkz(ar, elements, chunk * 8u);
                    remaining -= chunk;
                    // The pointer moves on by 8 bytes per element sent.
                    elements = (double*)((int)(chunk * 8u) + (nint)elements);
                }
                while (remaining > 0u);
            }
            return;
        }
        uint elemsRemaining = (uint)nCount;
        double* elementsRead = pElements;
        if ((uint)nCount > 0u)
        {
            do
            {
                uint chunkElems;
                if (elemsRemaining < 0xFFFFFFFu)
                {
                    chunkElems = elemsRemaining;
                }
                else
                {
                    chunkElems = 0xFFFFFFFu;
                }
                uint chunkBytes = chunkElems * 8u;
                if (fky(ar, elementsRead, chunkBytes) != chunkBytes)
                {
                    AfxThrowArchiveException(3, 0);
                }
                elemsRemaining -= chunkElems;
                elementsRead = (double*)((int)(chunkElems * 8u) + (nint)elementsRead);
            }
            while (elemsRemaining > 0u);
        }
    }

    // void __cdecl _Serialize<struct CDatNode *>(class CArchive *, struct CDatNode * *, int)
    internal static unsafe void SerializeDatNodes(CArchive* ar, CDatNode** pElements, int nCount)
    {
        // The same chunked four-byte pointer transfer as SerializePeekValuesHandlers, for CDatNode
        // pointers.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            CDatNode** elements = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    uint chunk;
                    if (remaining < 536870911u)
                    {
                        chunk = remaining;
                    }
                    else
                    {
                        chunk = 536870911u;
                    }
                    fkz(ar, elements, chunk * 4u);
                    remaining -= chunk;
                    elements = (CDatNode**)((int)(chunk * 4u) + (nint)elements);
                }
                while (remaining > 0u);
            }
            return;
        }
        uint elemsRemaining = (uint)nCount;
        CDatNode** elementsRead = pElements;
        if ((uint)nCount > 0u)
        {
            do
            {
                uint chunkElems;
                if (elemsRemaining < 536870911u)
                {
                    chunkElems = elemsRemaining;
                }
                else
                {
                    chunkElems = 536870911u;
                }
                uint chunkBytes = chunkElems * 4u;
                if (fky(ar, elementsRead, chunkBytes) != chunkBytes)
                {
                    AfxThrowArchiveException(3, 0);
                }
                elemsRemaining -= chunkElems;
                elementsRead = (CDatNode**)((int)(chunkElems * 4u) + (nint)elementsRead);
            }
            while (elemsRemaining > 0u);
        }
    }

    // void __cdecl _Serialize<struct CSequenceNode *>(class CArchive *, struct CSequenceNode * *, int)
    internal static unsafe void SerializeSequenceNodes(CArchive* ar, CSequenceNode** pElements, int nCount)
    {
        // The same chunked four-byte pointer transfer, for CSequenceNode pointers.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            CSequenceNode** elements = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    uint chunk;
                    if (remaining < 536870911u)
                    {
                        chunk = remaining;
                    }
                    else
                    {
                        chunk = 536870911u;
                    }
                    fkz(ar, elements, chunk * 4u);
                    remaining -= chunk;
                    elements = (CSequenceNode**)((int)(chunk * 4u) + (nint)elements);
                }
                while (remaining > 0u);
            }
            return;
        }
        uint elemsRemaining = (uint)nCount;
        CSequenceNode** elementsRead = pElements;
        if ((uint)nCount > 0u)
        {
            do
            {
                uint chunkElems;
                if (elemsRemaining < 536870911u)
                {
                    chunkElems = elemsRemaining;
                }
                else
                {
                    chunkElems = 536870911u;
                }
                uint chunkBytes = chunkElems * 4u;
                if (fky(ar, elementsRead, chunkBytes) != chunkBytes)
                {
                    AfxThrowArchiveException(3, 0);
                }
                elemsRemaining -= chunkElems;
                elementsRead = (CSequenceNode**)((int)(chunkElems * 4u) + (nint)elementsRead);
            }
            while (elemsRemaining > 0u);
        }
    }

    // void __cdecl _Serialize<class CSequence *>(class CArchive *, class CSequence * *, int)
    internal static unsafe void SerializeSequences(CArchive* ar, CSequence** pElements, int nCount)
    {
        // The same chunked four-byte pointer transfer, for CSequence pointers.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            CSequence** elements = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    uint chunk;
                    if (remaining < 536870911u)
                    {
                        chunk = remaining;
                    }
                    else
                    {
                        chunk = 536870911u;
                    }
                    fkz(ar, elements, chunk * 4u);
                    remaining -= chunk;
                    elements = (CSequence**)((int)(chunk * 4u) + (nint)elements);
                }
                while (remaining > 0u);
            }
            return;
        }
        uint elemsRemaining = (uint)nCount;
        CSequence** elementsRead = pElements;
        if ((uint)nCount > 0u)
        {
            do
            {
                uint chunkElems;
                if (elemsRemaining < 536870911u)
                {
                    chunkElems = elemsRemaining;
                }
                else
                {
                    chunkElems = 536870911u;
                }
                uint chunkBytes = chunkElems * 4u;
                if (fky(ar, elementsRead, chunkBytes) != chunkBytes)
                {
                    AfxThrowArchiveException(3, 0);
                }
                elemsRemaining -= chunkElems;
                elementsRead = (CSequence**)((int)(chunkElems * 4u) + (nint)elementsRead);
            }
            while (elemsRemaining > 0u);
        }
    }

    // void __cdecl _Serialize<struct ST_CDayNightNode *>(class CArchive *, struct ST_CDayNightNode * *, int)
    internal static unsafe void SerializeDayNightNodes(CArchive* ar, ST_CDayNightNode** pElements, int nCount)
    {
        // The same chunked four-byte pointer transfer, for ST_CDayNightNode pointers; CDayNight
        // fills such a list with its node pointers.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            ST_CDayNightNode** elements = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    uint chunk;
                    if (remaining < 536870911u)
                    {
                        chunk = remaining;
                    }
                    else
                    {
                        chunk = 536870911u;
                    }
                    fkz(ar, elements, chunk * 4u);
                    remaining -= chunk;
                    elements = (ST_CDayNightNode**)((int)(chunk * 4u) + (nint)elements);
                }
                while (remaining > 0u);
            }
            return;
        }
        uint elemsRemaining = (uint)nCount;
        ST_CDayNightNode** elementsRead = pElements;
        if ((uint)nCount > 0u)
        {
            do
            {
                uint chunkElems;
                if (elemsRemaining < 536870911u)
                {
                    chunkElems = elemsRemaining;
                }
                else
                {
                    chunkElems = 536870911u;
                }
                uint chunkBytes = chunkElems * 4u;
                if (fky(ar, elementsRead, chunkBytes) != chunkBytes)
                {
                    AfxThrowArchiveException(3, 0);
                }
                elemsRemaining -= chunkElems;
                elementsRead = (ST_CDayNightNode**)((int)(chunkElems * 4u) + (nint)elementsRead);
            }
            while (elemsRemaining > 0u);
        }
    }

    // void __cdecl MyRegisterCrtAtExit(void)
    internal static unsafe void RegisterPeekValuesHandlerAtExit()
    {
        // DestroyPeekValuesHandler is registered with _atexit_m, so it runs at module shutdown.
        _atexit_m(&DestroyPeekValuesHandler);
    }

    // public: virtual __thiscall CBCGPGridDurationItem::~CBCGPGridDurationItem(void)
    internal static unsafe void GridDurationItemDestruct(CBCGPGridDurationItem* thisArg)
    {
        // Teardown is delegated to the base grid item destructor.
        GridItemDestruct((CBCGPGridItem*)thisArg);
    }

    /// <summary>
    /// All three helpers target the member at offset 4 and pass 0 as the second argument; for
    /// example, AddMedium with a total of 7 passes (dt, 0, 0, 7, 7).
    /// </summary>
    internal static unsafe void PeekValuesListAddHigh(ST_PEEK_VALUES_LIST* pList, ATL.COleDateTime dt, int nCountTotal)
    {
        // The three helpers differ only in which of the level counts receive the total. This one
        // sets all three, PeekValuesListAddMedium sets the last two, and PeekValuesListAddLow sets only the last.
        efk((kk*)((nint)pList + 4)).AddAndUpdate(dt, 0, nCountTotal, nCountTotal, nCountTotal);
    }
    internal static unsafe void PeekValuesListAddMedium(ST_PEEK_VALUES_LIST* pList, ATL.COleDateTime dt, int nCountTotal)
    {
        efk((kk*)((nint)pList + 4)).AddAndUpdate(dt, 0, 0, nCountTotal, nCountTotal);
    }
    internal static unsafe void PeekValuesListAddLow(ST_PEEK_VALUES_LIST* pList, ATL.COleDateTime dt, int nCountTotal)
    {
        efk((kk*)((nint)pList + 4)).AddAndUpdate(dt, 0, 0, 0, nCountTotal);
    }

    // public: virtual __thiscall CBCGPGridBoldItem::~CBCGPGridBoldItem(void)
    internal static unsafe void GridBoldItemDestruct(CBCGPGridBoldItem* thisArg)
    {
        GridItemDestruct((CBCGPGridItem*)thisArg);
    }

    /// <summary>
    /// Zeroes the first field and returns the same pointer, the way a constructor returns its
    /// object.
    /// </summary>
    internal static unsafe ATL.oc* fdx(ATL.oc* thisArg)
    {
        *(int*)thisArg = 0;
        return thisArg;
    }

    internal static unsafe void CharBufferDestruct(msclr.interop.details.od* thisArg)
    {
        // The pointer held in the first field is handed to fmp.
        fmp(*(int*)thisArg);
    }

    // CList<CUBAHandler *,CUBAHandler *>::GetHeadPosition
    internal static unsafe __POSITION* ListGetHeadPosition(CUBAHandlerPointerList* thisArg)
    {
        // A null head means an empty list, so an iteration loop that stops on a null position runs
        // zero times.
        return (__POSITION*)*(int*)((nint)thisArg + 4); // m_pNodeHead
    }

    // CList<CUBAHandler *,CUBAHandler *>::GetNext
    internal static unsafe CUBAHandler** ListGetNext(CUBAHandlerPointerList* thisArg, __POSITION** rPosition)
    {
        // The position is the node itself; the next pointer is at offset 0 and the data at offset
        // 8.
        CUBAHandlerPointerList.CNode* pNode = (CUBAHandlerPointerList.CNode*)*(int*)rPosition;
        *(int*)rPosition = *(int*)pNode; // rPosition = pNode->pNext
        return (CUBAHandler**)((nint)pNode + 8); // &pNode->data
    }

    // CList::FreeNode
    internal static unsafe void ListFreeNode(CNotifyQueue* thisArg, CNotifyQueue.CNode* pNode)
    {
        *(int*)pNode = *(int*)((nint)thisArg + 16); // pNext = m_pNodeFree
        *(int*)((nint)thisArg + 16) = (int)(nint)pNode; // m_pNodeFree = pNode
        *(int*)((nint)thisArg + 12) = *(int*)((nint)thisArg + 12) + -1; // --m_nCount
        // After the count drops to zero, the whole list is reset; the node just pushed onto the
        // free list is dropped with it.
        if (*(int*)((nint)thisArg + 12) == 0)
        {
            CNotifyQueue.CNode* pNext = (CNotifyQueue.CNode*)*(int*)((nint)thisArg + 4); // m_pNodeHead
            if (pNext != null)
            {
                do
                {
                    pNext = (CNotifyQueue.CNode*)*(int*)pNext; // pNext = pNext->pNext
                }
                while (pNext != null);
            }
            *(int*)((nint)thisArg + 12) = 0; // m_nCount
            *(int*)((nint)thisArg + 16) = 0; // m_pNodeFree
            *(int*)((nint)thisArg + 8) = 0; // m_pNodeTail
            *(int*)((nint)thisArg + 4) = 0; // m_pNodeHead
            // The block pointer at offset 20 goes to fld and is then cleared, so no node pointer
            // from this list may be used after the last element is released.
            fld(*(int*)((nint)thisArg + 20)); // m_pBlocks
            *(int*)((nint)thisArg + 20) = 0;
        }
    }

    // public: __thiscall ATL::CSimpleMap<int,int>::CSimpleMap<int,int>::CAssoc::~CAssoc(void)
    internal static unsafe void SimpleMapAssocDestruct(CSimpleMapIntInt.CAssoc* thisArg)
    {
        // Destruction of the association is handed to fmq for the member at offset 4.
        fmq((ATL.aa*)((nint)thisArg + 4));
    }

    // frees the GC handle of a CSQLLiteHandlerBackGround reference
    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeSQLLiteHandlerBackGround(nv* ptr)
    {
        // The handle is freed and the slot zeroed, so GetSQLLiteHandlerBackGround must not be
        // called on this slot afterwards.
        System.Runtime.InteropServices.GCHandle h = (System.Runtime.InteropServices.GCHandle)(nint)(*(int*)ptr); // target
        h.Free();
        *(int*)ptr = 0;
    }

    // CSysazoMessageBox::_GetBaseClass
    internal static unsafe CRuntimeClass* GetSysazoMessageBoxBaseClass()
    {
        return fnv();
    }

    // CSysazoMessageBox::GetMessageMap
    internal static unsafe AFX_MSGMAP* SysazoMessageBoxGetMessageMap(CSysazoMessageBox* thisArg)
    {
        return SysazoMessageBoxMessageMap();
    }

    // public: virtual void __thiscall CSysazoMessageBox::OnCancel(void)
    internal static unsafe void SysazoMessageBoxOnCancel(CSysazoMessageBox* thisArg)
    {
        // The window style is read through the HWND at offset 32 and written back as read, before
        // cancel handling.
        int style = GetWindowLongW(*(int*)((nint)thisArg + 32), -16); // GetStyle
        SetWindowLongW(*(int*)((nint)thisArg + 32), -16, style);
        // The standard dialog cancel handling runs after the style is written back.
        DialogOnCancel((CWnd*)thisArg);
    }

    // public: void __thiscall CSysazoMessageBox::OnActivateApp(int, class CWnd *, unsigned long)
    internal static unsafe void SysazoMessageBoxOnActivateApp(CSysazoMessageBox* thisArg, uint nState, CWnd* pWndOther, int bMinimized)
    {
        // The arguments are forwarded unchanged to the dialog's activation handler.
        BCGPDialogOnActivate((CBCGPDialog*)thisArg, nState, pWndOther, bMinimized);
    }

    // public: int __thiscall CRect::IsRectEmpty(void)const
    internal static unsafe int RectIsRectEmpty(CRect* thisArg)
    {
        // Follows the Win32 rule, returning nonzero when the width or height is zero or negative.
        return IsRectEmpty((tagRECT*)thisArg);
    }

    // public: void __thiscall CRect::SetRect(int, int, int, int)
    internal static unsafe void RectSetRect(CRect* thisArg, int x1, int y1, int x2, int y2)
    {
        SetRect((tagRECT*)thisArg, x1, y1, x2, y2);
    }

    // CArray<CWnd *,CWnd *>::Serialize(class CArchive &)
    internal static unsafe void ArraySerialize(CSortedStringArray* thisArg, CArchive* ar)
    {
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            flc(ar, (uint)(*(int*)((nint)thisArg + 8)));
        }
        else
        {
            uint newUpperBound = flb(ar);
            ArraySetSize(thisArg, (int)newUpperBound, -1);
        }
        // Array elements are moved as four-byte CWnd pointers through SerializeWnds, after the
        // count has been exchanged above.
        SerializeWnds(ar, (CWnd**)*(int*)((nint)thisArg + 4), *(int*)((nint)thisArg + 8));
    }

    // public: class CFont * __thiscall CWnd::GetFont(void)const
    internal static unsafe CFont* WndGetFont(CWnd* thisArg)
    {
        // The font handle returned by the window at offset 32 is wrapped as an MFC GDI object, so
        // the CFont returned depends on that handle.
        return (CFont*)GdiObjectFromHandle((int)SendMessageW(*(int*)((nint)thisArg + 32), 49u, 0u, 0)); // WM_GETFONT
    }
}
