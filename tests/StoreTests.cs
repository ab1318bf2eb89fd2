/*
 * Checks the peak-value store against a real SQLite file, along with the native slots that hold
 * managed objects and small parts of the day/night, graph, participant, handler and application
 * data. The store tests start a window, take Module1.gpPeekValuesHandler, send values, and read
 * the tables back directly with System.Data.SQLite. The other tests build objects on the program's
 * heap, set fields at fixed offsets, and check what Module1 reads, frees or zeroes.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

/// <summary>Peak values on SQLite, the managed handles, and the application's data.</summary>
public unsafe class StoreTests
{
    /// <summary>
    /// Wraps an OLE date number such as 45000.5 in a COleDateTime, using the program's own
    /// assignment.
    /// </summary>
    private static ATL.COleDateTime Date(double value)
    {
        ATL.COleDateTime dt = default;
        Module1.OleDateTimeAssign(&dt, value);
        return dt;
    }

    /// <summary>
    /// Returns every row as "first:second,third,fourth,fifth;" in reading order, or "" for an empty
    /// table. The connection string comes from the builder, which quotes the file name even though
    /// it contains a semicolon.
    /// </summary>
    private static string Row(string db, string table)
    {
        using (SQLiteConnection connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = db }.ConnectionString))
        {
            connection.Open();
            SQLiteDataReader reader = new SQLiteCommand("SELECT * FROM " + table, connection).ExecuteReader();
            string rows = "";
            while (reader.Read())
            {
                rows += string.Format("{0}:{1},{2},{3},{4};", reader[0], reader[1], reader[2], reader[3], reader[4]);
            }
            return rows;
        }
    }

    [Fact]
    public void PeakValuesAreStoredInOneTransactionAndUpdated()
    {
        string db = Path.GetTempFileName() + ";x.db";
        CDlgOuter* outer = Module1.Start(db, 800, 600);
        ST_PEEK_VALUES_HANDLER* handler = Module1.gpPeekValuesHandler;
        // Each of the four tables gets one row keyed by the OLE date 45000.5. The figures 10, 5, 3
        // and 1 start in successively later columns, and zeros fill the leading ones.
        Assert.True(Module1.Act(outer, "values 2023-03-15T12:00 10 5 3 1"));
        Assert.Equal("45000.5:0,10,10,10;", Row(db, "PeekValuesTotal"));
        Assert.Equal("45000.5:0,5,5,5;", Row(db, "PeekValuesHigh"));
        Assert.Equal("45000.5:0,0,3,3;", Row(db, "PeekValuesMedium"));
        Assert.Equal("45000.5:0,0,0,1;", Row(db, "PeekValuesLow"));
        // While the transaction is open, new values for the same date are not yet visible to
        // another connection. After EndTransaction and Uninitialize, the existing row holds 12 and
        // 2, and no second row is added.
        Module1.PeekValuesHandlerBeginTransaction(handler);
        Module1.PeekValuesHandlerAddValues(handler, Date(45000.5), 12, 6, 4, 2);
        Assert.Equal("45000.5:0,10,10,10;", Row(db, "PeekValuesTotal"));
        Module1.PeekValuesHandlerEndTransaction(handler);
        Module1.PeekValuesHandlerUninitialize(handler);
        Assert.Equal("45000.5:0,12,12,12;", Row(db, "PeekValuesTotal"));
        Assert.Equal("45000.5:0,0,0,2;", Row(db, "PeekValuesLow"));
        Module1.PeekValuesHandlerDestruct(handler);
        Assert.Equal(0, Heap.Field(handler, 300));
    }

    [Fact]
    public void CurrentPeakIsFoundInTheLinkedHandlerByMode()
    {
        Module1.Act(Module1.Start(Path.GetTempFileName(), 800, 600), "values 2023-03-16T06:00 7 2 4 6");
        ST_PEEK_VALUES_HANDLER* linked = Module1.gpPeekValuesHandler;
        // The new handler is empty but links to the filled one at +340, so every success below
        // comes from the linked handler; calling the linked handler directly with 7 fails.
        ST_PEEK_VALUES_HANDLER* first = Heap.New<ST_PEEK_VALUES_HANDLER>();
        *(int*)((byte*)first + 340) = (int)linked;
        // Value 7 is found in modes 0 to 3, not in mode 4, and not for another date. Each other
        // value matches only in some modes: 2 in mode 0 but not 1, 4 in mode 1, 6 in mode 2 but
        // not 3.
        for (int mode = 0; mode < 4; mode++)
        {
            Assert.True(Module1.PeekValuesHandlerGetCurrentPeekValueNextPrevious(first, 7, 45001.25, mode));
        }
        Assert.False(Module1.PeekValuesHandlerGetCurrentPeekValueNextPrevious(first, 7, 45001.25, 4));
        Assert.False(Module1.PeekValuesHandlerGetCurrentPeekValueNextPrevious(first, 7, 45002, 0));
        Assert.True(Module1.PeekValuesHandlerGetCurrentPeekValueNextPrevious(first, 2, 45001.25, 0));
        Assert.False(Module1.PeekValuesHandlerGetCurrentPeekValueNextPrevious(first, 2, 45001.25, 1));
        Assert.True(Module1.PeekValuesHandlerGetCurrentPeekValueNextPrevious(first, 4, 45001.25, 1));
        Assert.True(Module1.PeekValuesHandlerGetCurrentPeekValueNextPrevious(first, 6, 45001.25, 2));
        Assert.False(Module1.PeekValuesHandlerGetCurrentPeekValueNextPrevious(first, 6, 45001.25, 3));
        Assert.False(Module1.PeekValuesHandlerGetCurrentPeekValueNextPrevious(linked, 7, 45001.25, 0));
        Module1.PeekValuesHandlerUninitialize(linked);
    }

    [Fact]
    public void AdapterHolderCountsTheRowsOfItsFirstTable()
    {
        // The holder keeps the adapter in the gcroot at +0 and the DataSet at +4. While the data
        // set is empty, HasDataSet is false and the row count is 0.
        CSQLiteDataAdapterindependent* holder = Heap.New<CSQLiteDataAdapterindependent>();
        Module1.GcrootConstruct((je*)holder);
        Module1.GcrootConstruct((jf*)((byte*)holder + 4));
        Assert.False(Module1.SQLiteDataAdapterindependentHasDataSet(holder));
        Assert.Equal(0, Module1.SQLiteDataAdapterindependentGetRowCount(holder));
        DataSet data = new DataSet();
        // The first table gets two rows, which is the count the holder reports.
        data.Tables.Add().Columns.Add("n");
        data.Tables[0].Rows.Add(1);
        data.Tables[0].Rows.Add(2);
        Module1.GcrootAssign((jf*)((byte*)holder + 4), data);
        SQLiteDataAdapter adapter = new SQLiteDataAdapter();
        Module1.GcrootAssign((je*)holder, adapter);
        Assert.True(Module1.SQLiteDataAdapterindependentHasDataSet(holder));
        Assert.Equal(2, Module1.SQLiteDataAdapterindependentGetRowCount(holder));
        Assert.Same(adapter, Module1.GetSQLiteDataAdapter((je*)holder));
        Assert.Same(adapter, Module1.GetSQLiteDataAdapterTarget((je*)holder));
        Module1.FreeSQLiteDataAdapter((je*)holder);
        Module1.FreeDataSet((jf*)((byte*)holder + 4));
        Assert.Equal(0, Heap.Field(holder, 0) | Heap.Field(holder, 4));
    }

    [Fact]
    public void ManagedHandlesGiveTheirObjectAndAreFreedOnce()
    {
        // Each slot holds a GCHandle as a 32-bit int. The Get and Target accessors return the very
        // object that was allocated, and each Free sets its slot to 0.
        int* slots = Heap.New<int>(24);
        object[] targets = { new CSQLLiteHandlerGrid(), new CSQLLiteHandlerBackGround(), new CBackGround() };
        for (int i = 0; i < 3; i++)
        {
            slots[i] = (int)(IntPtr)GCHandle.Alloc(targets[i]);
        }
        Assert.Same(targets[0], Module1.GetSQLLiteHandlerGrid((ko*)slots));
        Assert.Same(targets[0], Module1.GetSQLLiteHandlerGridTarget((ko*)slots));
        Assert.Same(targets[1], Module1.GetSQLLiteHandlerBackGround((nv*)(slots + 1)));
        Assert.Same(targets[2], Module1.GetBackGround((lz*)(slots + 2)));
        Assert.Same(targets[2], Module1.GetBackGroundTarget((lz*)(slots + 2)));
        Module1.FreeSQLLiteHandlerGrid((ko*)slots);
        Module1.FreeSQLLiteHandlerBackGround((nv*)(slots + 1));
        Module1.FreeBackGround((lz*)(slots + 2));
        Assert.Equal(0, slots[0] | slots[1] | slots[2]);
    }

    [Fact]
    public void DayNightRecordIsAddedOnlyForASetDate()
    {
        byte* dayNight = Heap.New<byte>(sizeof(CDayNight));
        *(int*)(dayNight + 24) = 6;
        *(int*)(dayNight + 28) = 18;
        // With no date set, the list at +32 keeps the count 0 at its +12. Later calls, once the
        // dates are set, leave two records, and the first one carries 6 and 18 copied from +24 and
        // +28.
        Module1.DayNightFillRecords((CDayNight*)dayNight);
        Assert.Equal(0, Heap.Field(dayNight, 32 + 12));
        *(double*)dayNight = 45000;
        Module1.DayNightFillRecords((CDayNight*)dayNight);
        *(double*)(dayNight + 12) = 45000;
        Module1.DayNightFillRecords((CDayNight*)dayNight);
        Assert.Equal(2, Heap.Field(dayNight, 32 + 12));
        int* record = (int*)Heap.Field((void*)Heap.Field(dayNight, 32 + 8), 8);
        Assert.Equal(new[] { 6, 18 }, new[] { record[0], record[1] });
    }

    [Fact]
    public void GraphDataParticipantsAndUbaHandlers()
    {
        byte* graph = Heap.New<byte>(sizeof(CGraphDatahandler));
        // Byte 44 is preset to 1, so the assertions show that construction clears it and sets byte
        // 56.
        graph[44] = 1;
        Module1.GraphDatahandlerConstruct((CGraphDatahandler*)graph);
        Assert.Equal(1, graph[56]);
        Assert.Equal(0, graph[44]);
        CParticipentHelper* helper = Heap.New<CParticipentHelper>();
        *(int*)((byte*)helper + 12) = 3;
        Assert.Equal(3, Module1.ParticipentHelperGetCount(helper));
        // With flag 0 the 40-byte block stays allocated, so the next allocation of that size lands
        // elsewhere. With flag 1 it is freed, and the next one gets the same address back.
        CUBAHandler* kept = Heap.New<CUBAHandler>(40);
        Module1.UbaHandlerScalarDeletingDestructor(kept, 0);
        Assert.NotEqual((IntPtr)kept, (IntPtr)Heap.New<byte>(40));
        CUBAHandler* deleted = Heap.New<CUBAHandler>(40);
        Module1.UbaHandlerScalarDeletingDestructor(deleted, 1);
        Assert.Equal((IntPtr)deleted, (IntPtr)Heap.New<byte>(40));
    }

    [Fact]
    public void ApplicationSeriesFlagsAndOptions()
    {
        CCaldeVexApp* app = Heap.New<CCaldeVexApp>();
        byte* series = (byte*)app + 820, flags = (byte*)app + 848;
        // Series 16, 32 and 48 are added with show flags 1, 0 and 1. A lookup returns the flag at
        // the series' position, and an unknown series such as 64 returns 0xFF.
        for (int i = 1; i <= 3; i++)
        {
            Module1.ListAddTail((ob*)series, (ST_CDayNightNode*)(i * 16));
            Module1.ListAddTail((ob*)flags, (ST_CDayNightNode*)(i % 2));
        }
        Assert.Equal(0u, Module1.AppGetSeriesShowFlag(app, (CBCGPChartSeries*)32));
        Assert.Equal(1u, Module1.AppGetSeriesShowFlag(app, (CBCGPChartSeries*)48));
        Assert.Equal(0xFFu, Module1.AppGetSeriesShowFlag(app, (CBCGPChartSeries*)64));
        // Removing all series empties both lists, so the checked fields read 0 and lookups fall
        // back to 0xFF.
        Module1.AppRemoveAllSeries(app);
        Assert.Equal(0, Heap.Field(series, 12) | Heap.Field(series, 4) | Heap.Field(flags, 12) | Heap.Field(flags, 20));
        Assert.Equal(0xFFu, Module1.AppGetSeriesShowFlag(app, (CBCGPChartSeries*)48));
        *(int*)((byte*)app + 172) = 32 | 8 | 1;
        // 32 | 8 | 1 = 41. Each getter returns only its own bit, so the 16, 4 and 2 getters read
        // 0.
        Assert.Equal(new[] { 32, 0, 8, 0, 0, 1 }, new[] { Module1.AppGetOptionFlag32((CWinApp*)app), Module1.AppGetOptionFlag16((CWinApp*)app), Module1.AppGetOptionFlag8((CWinApp*)app), Module1.AppGetOptionFlag4((CWinApp*)app), Module1.AppGetOptionFlag2((CWinApp*)app), Module1.AppGetOptionFlag1((CWinApp*)app) });
        *(int*)((byte*)Module1.AfxGetModuleState() + 4) = (int)app;
        // AfxGetApp reads the application pointer at +4 of the module state, so writing app there
        // makes it the current application for the calls below.
        Assert.Equal((IntPtr)app, (IntPtr)Module1.AfxGetApp());
        Assert.Equal(1, Module1.GetEnabledUsers());
        Assert.Equal(5000u, Module1.AppGetDefaultTimeout((CWinApp*)app));
    }
}
