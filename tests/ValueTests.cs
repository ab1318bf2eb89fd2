/*
 * Checks the program's value types: OLE dates and spans with their status word, BSTR-based
 * strings, CString comparison, variants, error codes, and helpers for files, messages, modules and
 * rounding. Small helpers build inputs on the program's heap and read results at fixed offsets. A
 * date is a double followed by a status int at +8, and a BSTR is read up to its stored length.
 * Several checks show that a block was freed because the next allocation of the same size returns
 * the same address.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;
using M = Module1;

public unsafe class ValueTests
{
    /// <summary>
    /// Status follows COleDateTime: 0 valid, 1 invalid, 2 null.
    /// </summary>
    static ATL.COleDateTime* D(double v, int status = 0)
    {
        var d = Heap.New<ATL.COleDateTime>();
        *(double*)d = v;
        *(int*)((byte*)d + 8) = status;
        return d;
    }

    static double Val(void* p) => *(double*)p;
    static int At(void* p, int off) => Heap.Field(p, off);
    /// <summary>
    /// A null BSTR reads as null. Otherwise the text is cut to SysStringLen characters rather than
    /// read up to a terminator.
    /// </summary>
    static string W(int bstr) => bstr == 0 ? null : new string((char*)bstr, 0, (int)M.SysStringLen(bstr));

    /// <summary>
    /// Copies each character's low byte into a block one byte longer than the text, and leaves that
    /// last byte as allocated.
    /// </summary>
    static sbyte* Ansi(string s)
    {
        var p = Heap.New<sbyte>(s.Length + 1);
        for (int i = 0; i < s.Length; i++) p[i] = (sbyte)s[i];
        return p;
    }

    /// <summary>
    /// Allocates a T and passes the text to M.fmk with the address off bytes into it, which sets a
    /// string member inside a larger object.
    /// </summary>
    static T* Named<T>(string s, int off = 0) where T : unmanaged
    {
        var p = Heap.New<T>();
        M.fmk((ATL.aa*)((byte*)p + off), Heap.Text(s));
        return p;
    }

    [Fact]
    public void OleDatesMakeCompareSubtractSpanVariant()
    {
        var st = Heap.New<_SYSTEMTIME>();
        ushort* f = (ushort*)st;
        // SYSTEMTIME words: 0 year, 1 month, 3 day, 4 hour, 5 minute, with word 2 left 0.
        // Construction overwrites the 9 and the status 2 and gives the same number as
        // DateTime.ToOADate.
        f[0] = 2024; f[1] = 3; f[3] = 2; f[4] = 12; f[5] = 30;
        var a = D(9, 2);
        M.OleDateTimeConstruct(a, st);
        Assert.Equal((new DateTime(2024, 3, 2, 12, 30, 0).ToOADate(), 0), (Val(a), At(a, 8)));
        var b = D(0, 1);
        M.OleDateTimeConstruct(b, Val(a) + 1.5);
        Assert.Equal((Val(a) + 1.5, 0), (Val(b), At(b, 8)));
        var c = D(0, 1);
        M.OleDateTimeAssign(c, 4.25);
        Assert.Equal((4.25, 0), (Val(c), At(c, 8)));
        var z = D(7, 2);
        M.OleDateTimeConstruct(z);
        Assert.Equal((0.0, 0), (Val(z), At(z, 8)));

        Assert.True(M.OleDateTimeLessThan(a, b)); Assert.False(M.OleDateTimeLessThan(b, a)); Assert.False(M.OleDateTimeLessThan(a, a));
        Assert.True(M.OleDateTimeGreaterThan(b, a)); Assert.False(M.OleDateTimeGreaterThan(a, b)); Assert.False(M.OleDateTimeGreaterThan(a, a));
        Assert.True(M.OleDateTimeEquals(a, a)); Assert.False(M.OleDateTimeEquals(a, b));
        Assert.False(M.OleDateTimeNotEquals(a, a)); Assert.True(M.OleDateTimeNotEquals(a, b));

        // The span starts with status 1, so the 0 afterwards shows that subtraction resets it; b -
        // a gives 1.5.
        var span = (ATL.COleDateTimeSpan*)D(0, 1);
        M.OleDateTimeSubtract(b, span, a);
        Assert.Equal(1.5, Val(span), 9);
        Assert.Equal(0, At(span, 8));
        // 1 day, 12 hours, 90 minutes and 36 seconds is 1.5 + 0.0625 + about 0.000417 days.
        M.OleDateTimeSpanConstruct(span, 1, 12, 90, 36);
        Assert.Equal(1.5 + 90 / 1440.0 + 36 / 86400.0, Val(span), 12);

        var v = Heap.New<COleVariant>();
        // A variant built from a date has type 7 in its low 16 bits and the double at +8.
        M.OleVariantConstruct(v, a);
        Assert.Equal((7, Val(a)), (At(v, 0) & 0xFFFF, *(double*)((byte*)v + 8)));
        var s = Heap.New<COleVariant>();
        int old = (int)M.SysAllocString(Heap.Text("ho"));
        *(int*)s = 8; *(int*)((byte*)s + 8) = old; // uninitialised memory: must not be freed
        M.OleVariantConstruct(s, Heap.Text("hi"));
        Assert.NotEqual(old, At(s, 8));
        Assert.Equal((8, "hi"), (At(s, 0) & 0xFFFF, W(At(s, 8))));
    }

    [Fact]
    public void DateComparisons_InvalidAndNullStatus()
    {
        // Ordering against an invalid (1) or null (2) date is false either way. Invalid dates are
        // unequal even to identical ones, two nulls are equal whatever their values, and valid
        // against null is unequal.
        Assert.False(M.OleDateTimeLessThan(D(1), D(2, 1)));
        Assert.False(M.OleDateTimeLessThan(D(1, 1), D(2)));
        Assert.False(M.OleDateTimeGreaterThan(D(2), D(1, 2)));
        Assert.False(M.OleDateTimeGreaterThan(D(2, 2), D(1)));
        Assert.True(M.OleDateTimeEquals(D(1, 2), D(5, 2))); Assert.False(M.OleDateTimeNotEquals(D(1, 2), D(5, 2)));
        Assert.False(M.OleDateTimeEquals(D(1, 1), D(1, 1))); Assert.True(M.OleDateTimeNotEquals(D(1, 1), D(1, 1)));
        Assert.False(M.OleDateTimeEquals(D(1), D(1, 2))); Assert.True(M.OleDateTimeNotEquals(D(1), D(1, 2)));
    }

    [Fact]
    public void DateEquality_HalfSecondTolerance()
    {
        // Half a second is 0.5 / 86400, about 0.00000579 days. So 1.000005 and 0.999995 equal 1.0,
        // while 1.00001 and 0.99999 do not.
        foreach (var (other, same) in new[] { (1.000005, true), (0.999995, true), (1.00001, false), (0.99999, false) })
        {
            Assert.Equal(same, M.OleDateTimeEquals(D(1.0), D(other)));
            Assert.Equal(!same, M.OleDateTimeNotEquals(D(1.0), D(other)));
        }
    }

    [Fact]
    public void NegativeDates_FoldBeforeOrderingAndSubtracting()
    {
        // -1.25 folds to -0.75 and -1.5 to -0.5: -1.25 is the earlier one.
        Assert.True(M.OleDateTimeLessThan(D(-1.25), D(-1.5)));
        Assert.False(M.OleDateTimeLessThan(D(-1.5), D(-1.25)));
        Assert.True(M.OleDateTimeGreaterThan(D(-1.5), D(-1.25)));
        Assert.False(M.OleDateTimeGreaterThan(D(-1.25), D(-1.5)));
        // Within half a second of zero a value is used as it is.
        Assert.True(M.OleDateTimeLessThan(D(-1e-6), D(0)));
        Assert.True(M.OleDateTimeGreaterThan(D(0), D(-1e-6)));
        var span = (ATL.COleDateTimeSpan*)D(0);
        // Subtraction also uses the folded value: -1.25 - 0 gives -0.75, and the reverse gives
        // 0.75.
        M.OleDateTimeSubtract(D(-1.25), span, D(0));
        Assert.Equal(-0.75, Val(span), 12);
        M.OleDateTimeSubtract(D(0), span, D(-1.25));
        Assert.Equal(0.75, Val(span), 12);
    }

    [Fact]
    public void DateStatus_InvalidSystemTimeAndSpanLimits()
    {
        var st = Heap.New<_SYSTEMTIME>();
        ushort* f = (ushort*)st;
        // Month 13 is rejected, and so is year 99 with a valid month; both give status 1.
        f[0] = 2024; f[1] = 13; f[3] = 1;
        Assert.Equal(1, At(M.OleDateTimeConstruct(D(0), st), 8));
        f[0] = 99; f[1] = 12;
        Assert.Equal(1, At(M.OleDateTimeConstruct(D(0), st), 8));

        var span = Heap.New<ATL.COleDateTimeSpan>();
        // 3615897 days either way is still valid. One hour more, or one day further below, sets
        // status 1, and the value is stored anyway.
        foreach (var (days, hours, status) in new[] { (3615897, 0, 0), (-3615897, 0, 0), (3615897, 1, 1), (-3615898, 0, 1) })
        {
            M.OleDateTimeSpanConstruct(span, days, hours, 0, 0);
            Assert.Equal(days + hours / 24.0, Val(span));
            Assert.Equal(status, At(span, 8));
        }
        // 2000000 - (-1700000) = 3700000 lies past that limit, so the difference is kept with
        // status 1 in both directions.
        M.OleDateTimeSubtract(D(2000000), span, D(-1700000));
        Assert.Equal((3700000.0, 1), (Val(span), At(span, 8)));
        M.OleDateTimeSubtract(D(-1700000), span, D(2000000));
        Assert.Equal((-3700000.0, 1), (Val(span), At(span, 8)));
    }

    [Fact]
    public void StringsBstrCComBstrCStringVariant()
    {
        var a = Heap.New<_bstr_t>();
        var b = Heap.New<_bstr_t>();
        M.BstrTConstruct(a, Heap.Text("ab"));
        M.BstrTConstruct(b, Ansi("cd"));
        // The data block begins with the BSTR and keeps its reference count at +8. Appending to
        // shared data gives a a new block with count 1 and lowers the old count from 2 to 1, so
        // the other owner's text stays in place.
        int old = At(a, 0);
        *(int*)((byte*)old + 8) = 2; // a second _bstr_t shares a's data
        M.BstrTAddAssign(a, b);
        Assert.Equal(("abcd", 1), (W(At((void*)At(a, 0), 0)), At((void*)At(a, 0), 8)));
        Assert.Equal(1, At((void*)old, 8));
        M.BstrTDestruct(b);
        Assert.Equal(0, At(b, 0));

        var c = Heap.New<ATL.CComBSTR>();
        M.ComBstrConstruct(c, Heap.Text("x"));
        M.ComBstrAppend(c, Heap.Text("yz"));
        Assert.Equal("xyz", W(At(c, 0)));
        var n = Heap.New<ATL.CComBSTR>();
        M.ComBstrConstruct(n, Ansi("ab"));
        Assert.Equal("ab", W(At(n, 0)));
        int bstr = At(n, 0);
        M.ComBstrFree(n);
        // A BSTR is preceded by its 4-byte length, so its allocation starts 4 bytes earlier. The
        // next allocation returning that address shows the block was freed.
        Assert.Equal(bstr - 4, (int)M.@new(8)); // freed

        ATL.aa* s = Named<ATL.aa>("abc"), same = Named<ATL.aa>("abc"), other = Named<ATL.aa>("abd");
        Assert.True(M.StringEquals(s, Heap.Text("abc"))); Assert.False(M.StringEquals(s, Heap.Text("abd")));
        Assert.True(M.StringEquals(s, same)); Assert.False(M.StringEquals(s, other));
        Assert.False(M.StringNotEquals(s, same)); Assert.True(M.StringNotEquals(s, other));

        var src = Heap.New<COleVariant>();
        M.OleVariantConstruct(src, Heap.Text("v"));
        var dst = Heap.New<_variant_t>();
        *(ushort*)dst = 30; // garbage: VariantTConstruct must VariantInit before copying
        // The copy gets its own BSTR with the same text, and destroying each variant leaves type 0
        // in both.
        M.VariantTConstruct(dst, (tagVARIANT*)src);
        Assert.Equal((8, "v"), (At(dst, 0) & 0xFFFF, W(At(dst, 8))));
        Assert.NotEqual(At(src, 8), At(dst, 8));
        M.VariantTDestruct(dst);
        M.OleVariantDestruct(src);
        Assert.Equal((0, 0), (At(dst, 0) & 0xFFFF, At(src, 0) & 0xFFFF));
    }

    [Fact]
    public void CStringNotEqual_PointerOverload()
    {
        ATL.aa* s = Named<ATL.aa>("abc");
        Assert.False(M.StringNotEquals(s, Heap.Text("abc")));
        Assert.True(M.StringNotEquals(s, Heap.Text("abd")));
    }

    [Fact]
    public void BstrT_NullSourcesAndReleaseAtZero()
    {
        var a = Heap.New<_bstr_t>();
        M.BstrTConstruct(a, (char*)null);
        // A null wide pointer gives a data block with a null BSTR and count 1. A null ANSI pointer
        // also gives a null BSTR.
        Assert.Equal((0, 1), (At((void*)At(a, 0), 0), At((void*)At(a, 0), 8)));
        M.BstrTConstruct(a, (sbyte*)null);
        Assert.Equal(0, At((void*)At(a, 0), 0));

        M.BstrTConstruct(a, Heap.Text("ab"));
        var data = (_bstr_t.Data_t*)At(a, 0);
        *(int*)((byte*)data + 8) = 2;
        // DataRelease lowers the count and returns the new value. At 1 the block stays allocated;
        // at 0 it is freed and the next 12-byte allocation reuses it.
        Assert.Equal(1u, M.BstrTDataRelease(data));
        Assert.NotEqual((int)data, (int)M.@new(12));
        Assert.Equal("ab", W(At(data, 0)));
        Assert.Equal(0u, M.BstrTDataRelease(data));
        Assert.Equal((int)data, (int)M.@new(12)); // freed
    }

    [Fact]
    public void ComBstrAppend_Rules()
    {
        var c = Heap.New<ATL.CComBSTR>();
        M.ComBstrConstruct(c, (char*)null); M.ComBstrConstruct(c, (sbyte*)null);
        Assert.Equal(0, At(c, 0));
        Assert.Equal(0, M.ComBstrAppend(c, Heap.Text("ab"), 0)); // zero length onto null: empty string
        Assert.NotEqual(0, At(c, 0));
        Assert.Equal("", W(At(c, 0)));
        // The length argument limits how many characters are taken, here 2 of "abcdef".
        Assert.Equal(0, M.ComBstrAppend(c, Heap.Text("abcdef"), 2));
        Assert.Equal("ab", W(At(c, 0)));
        int kept = At(c, 0);
        // A null source or a zero length succeeds and changes nothing. A negative length fails
        // with one code and an overflowing length with another, and the string keeps both its
        // pointer and its text.
        Assert.Equal(0, M.ComBstrAppend(c, null, 5));
        Assert.Equal(0, M.ComBstrAppend(c, Heap.Text("z"), 0));
        Assert.Equal(-2147024809, M.ComBstrAppend(c, Heap.Text("z"), -1));
        Assert.Equal(-2147024362, M.ComBstrAppend(c, Heap.Text("z"), int.MaxValue));
        Assert.Equal((kept, "ab"), (At(c, 0), W(At(c, 0))));
    }

    [Fact]
    public void ErrorCodes_HresultMemcpyAndWCode()
    {
        // The out-of-memory code becomes OutOfMemoryException, while 0x80004005 becomes a
        // COMException carrying that same HRESULT.
        Assert.Throws<OutOfMemoryException>(() => M.AtlThrow(-2147024882));
        Assert.Equal(unchecked((int)0x80004005), Assert.Throws<COMException>(() => M.AtlThrow(unchecked((int)0x80004005))).HResult);

        var v = Heap.New<tagVARIANT>();
        *(ushort*)v = 24;
        // A source variant of type 24 is rejected, and the copy throws with that HRESULT.
        Assert.Equal(unchecked((int)0x80020008), Assert.Throws<COMException>(() => M.VariantTConstruct(Heap.New<_variant_t>(), v)).HResult);

        var buf = Heap.New<byte>(8);
        var src = Heap.Text("abcd");
        // A null destination, or one smaller than the count, throws. The count is in bytes, so 4
        // copies the two characters "ab".
        Assert.Throws<ArgumentException>(() => M.AfxMemCopy(null, 8, src, 4));
        Assert.Throws<ArgumentException>(() => M.AfxMemCopy(buf, 2, src, 4));
        M.AfxMemCopy(buf, 8, src, 4);
        Assert.Equal('b', ((char*)buf)[1]);

        var e = Heap.New<_com_error>();
        // With facility 4 and a code of at least 0x200, the result is the code minus 0x200: 0x205
        // gives 5 and 0xFFFF gives 0xFDFF. Code 0x1FF, or facility 5, gives 0.
        foreach (var (hr, code) in new[] { (0x80040205u, 5), (0x8004FFFFu, 0xFDFF), (0x800401FFu, 0), (0x80050000u, 0) })
        {
            *(uint*)((byte*)e + 4) = hr;
            Assert.Equal(code, M.ComErrorWCode(e));
        }
    }

    [Fact]
    public void CopyFileMessageTextPathModuleRound()
    {
        string from = Path.GetTempFileName(), to = from + ".b";
        File.WriteAllText(from, "one");
        // With the fail-if-exists flag, the first copy succeeds and the second fails, leaving
        // "one". Without the flag, the target is overwritten.
        Assert.Equal(1, M.CopyFile(Heap.Text(from), Heap.Text(to), 1));
        File.WriteAllText(from, "two");
        Assert.Equal(0, M.CopyFile(Heap.Text(from), Heap.Text(to), 1));
        Assert.Equal("one", File.ReadAllText(to));
        Assert.Equal(1, M.CopyFile(Heap.Text(from), Heap.Text(to), 0));
        Assert.Equal("two", File.ReadAllText(to));

        var buf = Heap.New<char>(1024);
        // The system message text comes back with CRLF appended, and an unknown code returns
        // length 0.
        uint len = M.FormatMessage(0x1000, null, 2, 0, buf, 512, null); // ERROR_FILE_NOT_FOUND
        Assert.Equal(new System.ComponentModel.Win32Exception(2).Message + "\r\n", new string(buf, 0, (int)len));
        Assert.Equal(0u, M.FormatMessage(0x1000, null, 123456, 0, buf, 512, null));

        var file = Heap.New<CFile>();
        M.FileSetFilePath(file, Heap.Text(to));
        Assert.Equal(to, new string((char*)At(file, 12)));

        // The module name goes at +12. For a name not loaded before, the handle is cached at +4
        // and byte +8 is set to 1.
        var w = Named<CDllIsolationWrapperBase>(from, 12);
        var h = M.DllIsolationWrapperBaseGetModuleHandle(w);
        Assert.NotEqual(0, (int)h);
        Assert.Equal(((int)h, 1), (At(w, 4), At(w, 8) & 0xFF));

        // Halves round up: 2.5 gives 3.
        Assert.Equal((2, 3, 3), (M.bcg_round(2.3), M.bcg_round(2.5), M.bcg_round(2.7)));
        File.Delete(from); File.Delete(to);
    }

    [Fact]
    public void SetFilePath_NullNameThrows()
    {
        var file = Heap.New<CFile>();
        Assert.Throws<ArgumentException>(() => M.FileSetFilePath(file, null));
        Assert.Equal(0, At(file, 12));
    }

    [Fact]
    public void GetModuleHandle_CachedKnownAndUnknownModules()
    {
        var cached = Named<CDllIsolationWrapperBase>("no_such_library.dll", 12);
        *(int*)((byte*)cached + 4) = 77;
        // A nonzero cached handle is returned without any lookup, even for a module that does not
        // exist.
        Assert.Equal(77, (int)M.DllIsolationWrapperBaseGetModuleHandle(cached));

        var unknown = Named<CDllIsolationWrapperBase>("no_such_library.dll", 12);
        *((byte*)unknown + 8) = 0x55;
        // Byte +8 is preset to 0x55, so the checks show that a failed lookup returns 0 and clears
        // it.
        Assert.Equal(0, (int)M.DllIsolationWrapperBaseGetModuleHandle(unknown));
        Assert.Equal(0, At(unknown, 8) & 0xFF);

        string path = Path.GetTempFileName();
        int h = (int)M.LoadLibraryW(Heap.Text(path));
        var known = Named<CDllIsolationWrapperBase>(path, 12);
        // Already loaded: found by GetModuleHandleW, so not owned.
        Assert.Equal(h, (int)M.DllIsolationWrapperBaseGetModuleHandle(known));
        Assert.Equal((h, 0), (At(known, 4), At(known, 8) & 0xFF));
        File.Delete(path);
    }

    [Fact]
    public void BcgRound_NegativesRoundHalfUp()
    {
        // Negatives also round half up: -2.5 gives -2, and -0.3 gives 0.
        Assert.Equal((-2, -2, -3, 0), (M.bcg_round(-2.3), M.bcg_round(-2.5), M.bcg_round(-2.7), M.bcg_round(-0.3)));
    }
}
