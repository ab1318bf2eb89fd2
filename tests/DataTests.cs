/*
 * Tests the settings store, which writes to the registry when an application name is set and to an
 * INI file otherwise, and the INI file's close and free paths. It also tests archive serialization
 * for many element types and the list and map helpers, all through raw pointers and fixed offsets.
 * Archive tests store into one CArchive, switch it to loading by setting its int at +24, and read
 * back in the same order. Several checks prove that memory was freed by asking @new for the same
 * size and expecting the freed block back. These checks rely on the allocator handing back the
 * most recently freed block first.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Module1;

/// <summary>Settings store, INI file, archives, lists and maps.</summary>
public unsafe class DataTests
{
    delegate void Ser(CArchive* ar, void* p, int n);

    /// <summary>
    /// Pairs each serializer with its element size in bytes, so the round-trip and error tests can
    /// run every entry over n elements of that size.
    /// </summary>
    static readonly (int size, Ser f)[] Sers =
    {
        (4, (a, p, n) => SerializeIniKeys(a, (CIniFile.CIniSection.CIniKey**)p, n)),
        (12, (a, p, n) => SerializeOleDateTimes(a, (ATL.COleDateTime*)p, n)),
        (32, (a, p, n) => SerializeColors(a, (CBCGPColor*)p, n)),
        (4, (a, p, n) => SerializeInts(a, (int*)p, n)),
        (4, (a, p, n) => SerializeGridRows(a, (CBCGPGridRow**)p, n)),
        (4, (a, p, n) => SerializeDcSettings(a, (stDCSettings**)p, n)),
        (4, (a, p, n) => SerializeIniSections(a, (CIniFile.CIniSection**)p, n)),
        (4, (a, p, n) => SerializeLearnings(a, (ST_LEARNING**)p, n)),
        (4, (a, p, n) => SerializeUInts(a, (uint*)p, n)),
        (4, (a, p, n) => SerializeTiles(a, (CBCGPWinUITiles**)p, n)),
        (4, (a, p, n) => SerializeGridItems(a, (CBCGPGridItem**)p, n)),
        (4, (a, p, n) => SerializeComponentSqlDetails(a, (ST_COMPONENT_SQL_DETAILS**)p, n)),
        (4, (a, p, n) => SerializePeekValuesHandlers(a, (ST_PEEK_VALUES_HANDLER**)p, n)),
        (4, (a, p, n) => SerializeWnds(a, (CWnd**)p, n)),
        (8, (a, p, n) => SerializeDoubles(a, (double*)p, n)),
        (4, (a, p, n) => SerializeDatNodes(a, (CDatNode**)p, n)),
        (4, (a, p, n) => SerializeSequenceNodes(a, (CSequenceNode**)p, n)),
        (4, (a, p, n) => SerializeSequences(a, (CSequence**)p, n)),
        (4, (a, p, n) => SerializeDayNightNodes(a, (ST_CDayNightNode**)p, n)),
        (4, (a, p, n) => SerializeTileExFilters(a, (CBCGPWinUITileExFilter**)p, n)),
        (4, (a, p, n) => SerializeTilesGroupCaptions(a, (CBCGPWinUITilesGroupCaption**)p, n)),
        (4, (a, p, n) => SerializeParticipents(a, (CParticipent**)p, n)),
        (4, (a, p, n) => SerializeUbaHandlers(a, (CUBAHandler**)p, n)),
        (4, (a, p, n) => SerializeChartSeries(a, (CBCGPChartSeries**)p, n)),
        (1, (a, p, n) => SerializeBools(a, (bool*)p, n)),
    };

    static char* T(string s) => Heap.Text(s);

    static byte* New(int size) => (byte*)@new((uint)size);

    /// <summary>
    /// After this switch the same archive object reads back what it wrote.
    /// </summary>
    static void Loading(CArchive* ar) => *(int*)((byte*)ar + 24) = 1;

    static byte[] Bytes(byte* p, int n) => Enumerable.Range(0, n).Select(i => p[i]).ToArray();

    static int* List(params int[] values)
    {
        // Each value becomes the data of a new tail node, so node i holds values[i].
        int* l = Heap.New<int>(28);
        foreach (int v in values)
        {
            ListAddTail((ob*)l, (ST_CDayNightNode*)v);
        }
        return l;
    }

    /// <summary>Head, tail, count, free list and blocks.</summary>
    static int[] Links(int* l) => new[] { l[1], l[2], l[3], l[4], l[5] };

    /// <summary>
    /// Follows the first word of each node, the next link, from the head i times.
    /// </summary>
    static int Node(int* l, int i) => i == 0 ? l[1] : *(int*)Node(l, i - 1);

    static CRegistryHandling* Store(string app, string file)
    {
        // A null name or path leaves 0 at +4 or +8. When a name is set the registry is used, so
        // the INI path given in the sections test is never created.
        CRegistryHandling* r = RegistryHandlingConstruct(Heap.New<CRegistryHandling>());
        *(int*)((byte*)r + 4) = app == null ? 0 : (int)T(app);
        *(int*)((byte*)r + 8) = file == null ? 0 : (int)T(file);
        return r;
    }

    [Fact]
    public void SettingsStoreWritesToRegistryOrIniFile()
    {
        CRegistryHandling* reg = Store("DataTests19", null);
        // Trace: writing Val returns 1, deleting the key with a null value returns 1, and deleting
        // it again returns 0 because the key is gone.
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(reg, T("Sec"), T("Key"), T("Val")));
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(reg, T("Sec"), T("Key"), null));
        Assert.Equal(0, RegistryHandlingRealWriteProfileString(reg, T("Sec"), T("Key"), null));
        string file = Path.GetTempFileName();
        // With no application name the same call writes a [Sec] section holding Key=Val into the
        // file.
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(Store(null, file), T("Sec"), T("Key"), T("Val")));
        Assert.Contains("[Sec]" + Environment.NewLine + "Key=Val", File.ReadAllText(file));
        File.Delete(file);
    }

    [Fact]
    public void RegistryDeletesEmptySectionsAndClosesKeys()
    {
        CRegistryHandling* r = Store("DataTestsSections", Path.GetTempPath() + "DataTests-no.ini");
        // A null key deletes the whole section. After that, deleting its key, or deleting a
        // section that never existed, returns 0.
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(r, T("A"), T("K"), T("1")));
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(r, T("A"), null, null));
        Assert.Equal(0, RegistryHandlingRealWriteProfileString(r, T("A"), T("K"), null));
        Assert.Equal(0, RegistryHandlingRealWriteProfileString(r, T("Absent"), null, null));
        // B cannot be deleted while B\Sub exists; once Sub's key and Sub itself are removed,
        // deleting B succeeds.
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(r, T("B\\Sub"), T("K"), T("1")));
        Assert.Equal(0, RegistryHandlingRealWriteProfileString(r, T("B"), null, null));
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(r, T("B\\Sub"), T("K"), null));
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(r, T("B\\Sub"), null, null));
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(r, T("B"), null, null));
        Assert.False(File.Exists(new string((char*)Heap.Field(r, 8))));
        int* key = Heap.New<int>(8);
        int h = key[0] = (int)RegistryHandlingGetSectionKey(r, T("A"));
        key[1] = 1;
        // RegKeyClose clears both words of the key record, and a second RegCloseKey on the handle
        // fails with 6, which shows it was already closed.
        RegKeyClose((ATL.CRegKey*)key);
        Assert.Equal(new[] { 0, 0 }, new[] { key[0], key[1] });
        Assert.Equal(6, RegCloseKey((uint)h));
    }

    [Fact]
    public void IniFileRemovesEntryAndSection()
    {
        string file = Path.GetTempFileName();
        CRegistryHandling* ini = Store(null, file);
        RegistryHandlingRealWriteProfileString(ini, T("S1"), T("K"), T("V"));
        RegistryHandlingRealWriteProfileString(ini, T("S2"), T("K"), T("W"));
        // Deleting one key and one whole section rewrites the file without either of them.
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(ini, T("S1"), T("K"), null));
        Assert.Equal(1, RegistryHandlingRealWriteProfileString(ini, T("S2"), null, null));
        string text = File.ReadAllText(file);
        Assert.DoesNotContain("K=", text);
        Assert.DoesNotContain("[S2]", text);
        File.Delete(file);
    }

    [Fact]
    public void IniFileClosedAndSectionsFreed()
    {
        byte* f = (byte*)Heap.New<CIniFile>();
        *(int*)(f + 4) = 3;
        int* sec = (int*)Heap.New<CIniFile.CIniSection>();
        int* key = Heap.New<int>(8);
        int[] texts = { sec[0] = (int)T("S1"), key[0] = (int)T("K1"), key[1] = (int)T("V1"), (int)key };
        ListAddTail((ob*)(sec + 1), (ST_CDayNightNode*)key);
        ListAddTail((ob*)(f + 44), (ST_CDayNightNode*)sec);
        // Close sets the handle to -1 and empties the section list. The 32-byte section and four
        // 8-byte blocks (the three strings and the key record) all come back from the allocator.
        IniFileClose((CIniFile*)f);
        Assert.Equal(-1, Heap.Field(f, 4));
        Assert.Equal(new int[5], Links((int*)(f + 44)));
        Assert.Equal((int)sec, (int)@new(32));
        int[] reused = Enumerable.Range(0, 4).Select(i => (int)@new(8)).ToArray();
        Assert.Equal(texts.OrderBy(x => x), reused.OrderBy(x => x));
    }

    [Fact]
    public void IniFileFreeSkipsNullSectionsAndEmptyList()
    {
        byte* f = (byte*)Heap.New<CIniFile>();
        *(int*)(f + 4) = -1;
        int* sec = (int*)Heap.New<CIniFile.CIniSection>();
        // A null entry in the section list is skipped, and close frees the real section even
        // though the handle is already -1.
        ListAddTail((ob*)(f + 44), null);
        ListAddTail((ob*)(f + 44), (ST_CDayNightNode*)sec);
        IniFileClose((CIniFile*)f);
        Assert.Equal((int)sec, (int)@new(32));
        // Freeing again with an empty list changes nothing: the handle stays -1, and the list head
        // at +48 and count at +56 stay 0.
        IniFileFreeSections((CIniFile*)f);
        Assert.Equal(new[] { -1, 0, 0 }, new[] { Heap.Field(f, 4), Heap.Field(f, 48), Heap.Field(f, 56) });
    }

    [Fact]
    public void ArchiveStoresAndLoadsDoubleArray()
    {
        CArray* a = Heap.New<CArray>();
        ArraySetSize(a, 2, -1);
        ((double*)Heap.Field(a, 4))[1] = -2.25;
        CArchive* ar = Heap.New<CArchive>();
        ArraySerialize(a, ar);
        Loading(ar);
        CArray* b = Heap.New<CArray>();
        // The array keeps its data pointer at +4 and its count at +8. The archive, now loading,
        // rebuilds both elements with -2.25 intact in element 1.
        ArraySerialize(b, ar);
        Assert.Equal(2, Heap.Field(b, 8));
        Assert.Equal(-2.25, ((double*)Heap.Field(b, 4))[1]);
    }

    [Fact]
    public void ArchiveRoundTripsEveryElementShape()
    {
        CArchive* ar = Heap.New<CArchive>();
        var src = new byte*[Sers.Length];
        for (int i = 0; i < Sers.Length; i++)
        {
            int n = Sers[i].size * 3;
            src[i] = New(n);
            for (int j = 0; j < n; j++)
            {
                // The pattern 1 + (i * 31 + j) % 255 is never zero and differs for each
                // serializer, so an unread or shifted byte breaks the comparison; for i = 1 and j
                // = 0 it gives 32.
                src[i][j] = (byte)(1 + (i * 31 + j) % 255);
            }
            Sers[i].f(ar, src[i], 3);
        }
        CSortedStringArray* wnds = Heap.New<CSortedStringArray>();
        ArraySetSize(wnds, 2, -1);
        ((int*)Heap.Field(wnds, 4))[1] = 77;
        // The int array is written after all the element runs, so the reads must follow the same
        // order.
        ArraySerialize(wnds, ar);
        Loading(ar);
        for (int i = 0; i < Sers.Length; i++)
        {
            int n = Sers[i].size * 3;
            byte* dst = New(n);
            Sers[i].f(ar, dst, 3);
            Assert.Equal(Bytes(src[i], n), Bytes(dst, n));
        }
        CSortedStringArray* back = Heap.New<CSortedStringArray>();
        ArraySerialize(back, ar);
        Assert.Equal(new[] { 2, 77 }, new[] { Heap.Field(back, 8), ((int*)Heap.Field(back, 4))[1] });
        // The fields at +32 and +40 must end equal, so the reads stop exactly where the writes
        // did.
        Assert.Equal(Heap.Field(ar, 32), Heap.Field(ar, 40));
    }

    [Fact]
    public void ArchiveRejectsNullArrayAndShortRead()
    {
        foreach (var (size, f) in Sers)
        {
            CArchive* ar = Heap.New<CArchive>();
            // Zero elements with a null buffer is accepted, but a null buffer with one element
            // throws ArgumentException before anything is written.
            f(ar, null, 0);
            Assert.Throws<ArgumentException>(() => f(ar, null, 1));
            Assert.Equal(0, Heap.Field(ar, 32));
            // One element is written, so reading two after the switch to loading throws
            // IOException with HResult 3.
            f(ar, New(size), 1);
            Loading(ar);
            f(ar, null, 0);
            Assert.Equal(3, Assert.Throws<IOException>(() => f(ar, New(size * 2), 2)).HResult);
        }
        // An archive switched to loading with nothing written makes both array serializers throw.
        CArchive* empty = Heap.New<CArchive>();
        Loading(empty);
        Assert.Throws<IOException>(() => ArraySerialize(Heap.New<CArray>(), empty));
        Assert.Throws<IOException>(() => ArraySerialize(Heap.New<CSortedStringArray>(), empty));
    }

    [Fact]
    public void ListsWalkFindRemoveAllAndMapSet()
    {
        int* l = List(10, 20, 10);
        int* pos = Heap.New<int>(8);
        *pos = (int)ListGetHeadPosition((ab*)l);
        int[] seen = new int[3];
        for (int i = 0; *pos != 0; i++)
        {
            seen[i] = *ListGetNext((ab*)l, (__POSITION**)pos);
        }
        Assert.Equal(new[] { 10, 20, 10 }, seen);
        // Find returns the first node holding 10, and FindIndex(2) returns the third node.
        Assert.Equal(Node(l, 0), (int)ListFind((ab*)l, 10, null));
        Assert.Equal(Node(l, 2), (int)ListFindIndex((CList*)l, 2));
        ListRemoveAll((ia*)l);
        Assert.Equal(new int[5], Links(l));
        CMapStringToInt* map = Heap.New<CMapStringToInt>();
        MapSetAt(map, T("k"), 5);
        Assert.Equal(5, *MapOperatorIndex((jw*)map, T("k")));
    }

    [Fact]
    public void FindSearchesAfterPosition()
    {
        int* l = List(10, 20, 10);
        // The position starts the search after that node: after node 0 the next 10 is node 2, and
        // after node 2 nothing is found.
        Assert.Equal(Node(l, 2), (int)ListFind((ab*)l, 10, (__POSITION*)Node(l, 0)));
        Assert.Equal(0, (int)ListFind((ab*)l, 10, (__POSITION*)Node(l, 2)));
    }

    [Fact]
    public void IndexOutOfRangeReturnsNullOrThrows()
    {
        int* l = List(1, 2, 3);
        // For both list kinds, index -1 and index 3 of a three-node list give null.
        Assert.Equal(new[] { 0, 0, Node(l, 0) }, new[] { (int)ListFindIndex((CList*)l, -1), (int)ListFindIndex((CList*)l, 3), (int)ListFindIndex((CList*)l, 0) });
        Assert.Equal(new[] { 0, 0, Node(l, 1) }, new[] { (int)ListFindIndex((jz*)l, -1), (int)ListFindIndex((jz*)l, 3), (int)ListFindIndex((jz*)l, 1) });
        CArray* a = Heap.New<CArray>();
        ArraySetSize(a, 2, -1);
        // Element 1 lies 8 bytes past the data pointer, one double in, while indices -1 and 2
        // throw ArgumentException.
        Assert.Equal(Heap.Field(a, 4) + 8, (int)ArrayElementAt(a, 1));
        Assert.Throws<ArgumentException>(() => ArrayElementAt(a, -1));
        Assert.Throws<ArgumentException>(() => ArrayElementAt(a, 2));
    }

    [Fact]
    public void FreeNodeResetsListWhenLastNodeGoes()
    {
        Action<IntPtr, IntPtr>[] frees =
        {
            (l, n) => ListFreeNode((CNotifyQueue*)l, (CNotifyQueue.CNode*)n),
            (l, n) => NodeListFreeNode((lr*)l, (lr.CNode*)n),
        };
        foreach (var free in frees)
        {
            int* l = List(1, 2);
            // Trace on a list of two: freeing n0 drops the count to 1 and pushes n0 onto the free
            // list, linked to the old free head, while the head still names n0. Freeing n1 brings
            // the count to 0, which clears all five link fields and frees the 124-byte node block.
            int n0 = Node(l, 0), n1 = Node(l, 1), freeHead = l[4], block = l[5];
            free((IntPtr)l, (IntPtr)n0);
            Assert.Equal(new[] { 1, n0, freeHead, n0 }, new[] { l[3], l[4], *(int*)n0, l[1] });
            free((IntPtr)l, (IntPtr)n1);
            Assert.Equal(new int[5], Links(l));
            Assert.Equal(block, (int)@new(124));
        }
    }

    [Fact]
    public void RemoveAllFreesElements()
    {
        // Each string has 22 characters, so with its terminator it takes 23 UTF-16 units, or 46
        // bytes. After RemoveAll the allocator hands back s2 and then s1.
        int s1 = (int)T("first string of twenty"), s2 = (int)T("other string of twenty");
        int* strings = List(s1, s2);
        ListRemoveAll((af*)strings);
        Assert.Equal(new[] { s2, s1 }, new[] { (int)@new(46), (int)@new(46) });
        Assert.Equal(new int[5], Links(strings));
        int h = (int)Heap.New<ST_PEEK_VALUES_HANDLER>();
        // The null element is skipped, the 344-byte handler is freed, and the list is reset.
        int* handlers = List(0, h);
        PeekValuesHandlerListHandlerRemoveAll((ST_PEEK_VALUES_HANDLER_LIST_HANDLER*)handlers);
        Assert.Equal(h, (int)@new(344));
        Assert.Equal(new int[5], Links(handlers));
    }

    [Fact]
    public void MapSetAtReplacesValueOfEqualKey()
    {
        CMapStringToInt* map = Heap.New<CMapStringToInt>();
        MapSetAt(map, T("k"), 1);
        MapSetAt(map, T("k"), 2);
        // Setting k twice replaces the value, and the count at +12 stays at 1.
        Assert.Equal(new[] { 2, 1 }, new[] { *MapOperatorIndex((jw*)map, T("k")), Heap.Field(map, 12) });
        CMapWordToBool* flags = Heap.New<CMapWordToBool>();
        MapSetAt(flags, 7, true);
        Assert.True(*MapOperatorIndex((ae*)flags, 7));
        // Indexing key 8, which was never set, reads false.
        Assert.False(*MapOperatorIndex((ae*)flags, 8));
        CMapWordToInt* ints = Heap.New<CMapWordToInt>();
        MapSetAt(ints, 7, 42);
        Assert.Equal(42, *MapOperatorIndex((ki*)ints, 7));
    }
}
