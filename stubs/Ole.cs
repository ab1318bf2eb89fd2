// Stand-in for OLE automation (BSTR with its 4-byte length prefix, VARIANT init/copy/clear,
// SYSTEMTIME to DATE) and for the compiler's COM support (_bstr_t's data block, _com_error).
// All strings live on the stand-in heap.
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct tagVARIANT { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _variant_t { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _com_error { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _bstr_t
{
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct Data_t { }
}

internal unsafe partial class Module1
{
    /// <summary>A null source gives a string of nLen characters that are all zero.</summary>
    internal static char* SysAllocStringLen(int strIn, uint nLen)
    {
        return AllocBstr((char*)strIn, nLen);
    }

    private static char* AllocBstr(char* strIn, uint nLen)
    {
        byte* block = (byte*)@new(nLen * 2 + 6);
        if (block == null)
        {
            return null;
        }
        *(uint*)block = nLen * 2;
        char* bstr = (char*)(block + 4);
        if (strIn != null)
        {
            Buffer.MemoryCopy(strIn, bstr, nLen * 2, nLen * 2);
        }
        bstr[nLen] = '\0';
        return bstr;
    }

    internal static char* SysAllocString(char* psz)
    {
        return psz == null ? null : AllocBstr(psz, (uint)lstrlenW(psz));
    }

    private static char* SysAllocString(string s)
    {
        fixed (char* p = s)
        {
            return s == null ? null : AllocBstr(p, (uint)s.Length);
        }
    }

    internal static void SysFreeString(char* bstr)
    {
        if (bstr != null)
        {
            delete((byte*)bstr - 4);
        }
    }

    internal static void SysFreeString(int bstr)
    {
        SysFreeString((char*)bstr);
    }

    internal static uint SysStringLen(int bstr)
    {
        return bstr == 0 ? 0u : *(uint*)(bstr - 4) / 2;
    }

    internal static uint SysStringLen(uint bstr)
    {
        return SysStringLen((int)bstr);
    }

    internal static void VariantInit(tagVARIANT* pvarg)
    {
        *(ushort*)pvarg = 0;
    }

    /// <summary>Frees a VT_BSTR (8) string; a type above VT_UINT (23) is DISP_E_BADVARTYPE.</summary>
    internal static int VariantClear(tagVARIANT* pvarg)
    {
        ushort vt = *(ushort*)pvarg;
        if (vt > 23)
        {
            return unchecked((int)0x80020008);
        }
        if (vt == 8)
        {
            SysFreeString(*(int*)((byte*)pvarg + 8));
        }
        *(ushort*)pvarg = 0;
        return 0;
    }

    internal static int VariantCopy(tagVARIANT* pvargDest, tagVARIANT* pvargSrc)
    {
        ushort vt = *(ushort*)pvargSrc;
        if (vt > 23)
        {
            return unchecked((int)0x80020008);
        }
        int hr = VariantClear(pvargDest);
        if (hr < 0)
        {
            return hr;
        }
        Buffer.MemoryCopy(pvargSrc, pvargDest, 16, 16);
        if (vt == 8)
        {
            int src = *(int*)((byte*)pvargSrc + 8);
            *(int*)((byte*)pvargDest + 8) = src == 0 ? 0 : (int)SysAllocStringLen(src, SysStringLen(src));
        }
        return 0;
    }

    internal static void _com_issue_error(int hr)
    {
        throw new COMException("_com_error 0x" + hr.ToString("X8"), hr);
    }

    /// <summary>_com_util::ConvertStringToBSTR: a narrow string as a BSTR.</summary>
    internal static char* ConvertStringToBSTR(sbyte* pSrc)
    {
        return pSrc == null ? null : SysAllocString(Marshal.PtrToStringAnsi((IntPtr)pSrc));
    }

    /// <summary>nLen -1 converts up to the terminator.</summary>
    internal static char* A2WBSTR(sbyte* lp, int nLen)
    {
        return lp == null ? null : SysAllocString(nLen < 0 ? Marshal.PtrToStringAnsi((IntPtr)lp) : Marshal.PtrToStringAnsi((IntPtr)lp, nLen));
    }

    /// <summary>
    /// _bstr_t::Data_t built from two _bstr_t: the wide string is their concatenation, the narrow
    /// copy is empty and the reference count is 1.
    /// </summary>
    internal static _bstr_t.Data_t* BstrTDataConstruct(_bstr_t.Data_t* pData, _bstr_t* s1, _bstr_t* s2)
    {
        int d1 = *(int*)s1, d2 = *(int*)s2;
        int w1 = d1 == 0 ? 0 : *(int*)d1, w2 = d2 == 0 ? 0 : *(int*)d2;
        uint n1 = SysStringLen(w1), n2 = SysStringLen(w2);
        char* wide = SysAllocStringLen(w1, n1 + n2);
        if (wide == null)
        {
            _com_issue_error(-2147024882);
        }
        if (w2 != 0)
        {
            Buffer.MemoryCopy((void*)w2, wide + n1, n2 * 2, n2 * 2);
        }
        *(int*)pData = (int)wide;
        *(int*)((byte*)pData + 4) = 0;
        *(int*)((byte*)pData + 8) = 1;
        return pData;
    }

    /// <summary>
    /// SystemTimeToVariantTime as ATL calls it: year, month, day, hour, minute, second (day of week
    /// and milliseconds ignored); 0 when a field is out of range.
    /// </summary>
    internal static int AtlConvertSystemTimeToVariantTime(_SYSTEMTIME* st, double* pDate)
    {
        ushort* f = (ushort*)st;
        try
        {
            *pDate = new DateTime(f[0], f[1], f[3], f[4], f[5], f[6]).ToOADate();
            return 1;
        }
        catch (Exception e) when (e is ArgumentOutOfRangeException || e is OverflowException)
        {
            return 0;
        }
    }
}
