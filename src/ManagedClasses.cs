using System.Collections.Generic;
using System.Data.SQLite;

/// <summary>
/// The program's SQLite store: one connection for each database file, shared by the handlers that
/// use it, and one transaction over nested begin/end pairs.
/// </summary>
internal class CSQLShell
{
    private static readonly Dictionary<string, CSQLShell> s_open = new Dictionary<string, CSQLShell>();
    private readonly string m_strPath;
    private int m_nUsers;
    private int m_nDepth;
    private SQLiteTransaction m_transaction;
    internal readonly SQLiteConnection m_connection;

    private CSQLShell(string strPath)
    {
        m_strPath = strPath;
        m_connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = strPath }.ConnectionString);
        m_connection.Open();
    }

    internal static CSQLShell Open(string strPath)
    {
        if (!s_open.TryGetValue(strPath, out CSQLShell shell))
        {
            s_open[strPath] = shell = new CSQLShell(strPath);
        }
        shell.m_nUsers++;
        return shell;
    }

    internal void Close()
    {
        if (--m_nUsers == 0)
        {
            m_transaction?.Dispose();
            m_connection.Close();
            s_open.Remove(m_strPath);
        }
    }

    internal void Begin()
    {
        if (m_nDepth++ == 0)
        {
            m_transaction = m_connection.BeginTransaction();
        }
    }

    internal void End()
    {
        if (m_nDepth > 0 && --m_nDepth == 0)
        {
            m_transaction.Commit();
            m_transaction = null;
        }
    }

    internal SQLiteCommand Command(string strSql, params object[] values)
    {
        SQLiteCommand command = new SQLiteCommand(strSql, m_connection);
        for (int i = 0; i < values.Length; i++)
        {
            command.Parameters.AddWithValue("@p" + i, values[i]);
        }
        return command;
    }
}

/// <summary>One series' peak values: a row of four counts for each date, in its own table.</summary>
internal class CSQLLiteHandler
{
    private CSQLShell m_shell;
    private readonly string m_strTable;

    internal CSQLLiteHandler(CSQLShell shell, string strTable)
    {
        m_shell = shell;
        m_strTable = "[" + strTable + "]";
        m_shell.Command("CREATE TABLE IF NOT EXISTS " + m_strTable + " (dDate REAL PRIMARY KEY, nCountTotal INTEGER, nCountHigh INTEGER, nCountMedium INTEGER, nCountLow INTEGER)").ExecuteNonQuery();
    }

    internal void BeginTransation()
    {
        m_shell.Begin();
    }

    internal void EndTransation()
    {
        m_shell.End();
    }

    internal unsafe void AddAndUpdate(ATL.COleDateTime dt, int nCountTotal, int nCountHigh, int nCountMedium, int nCountLow)
    {
        double dDate = *(double*)&dt;
        if (m_shell.Command("UPDATE " + m_strTable + " SET nCountTotal = @p1, nCountHigh = @p2, nCountMedium = @p3, nCountLow = @p4 WHERE dDate = @p0", dDate, nCountTotal, nCountHigh, nCountMedium, nCountLow).ExecuteNonQuery() == 0)
        {
            m_shell.Command("INSERT INTO " + m_strTable + " VALUES (@p0, @p1, @p2, @p3, @p4)", dDate, nCountTotal, nCountHigh, nCountMedium, nCountLow).ExecuteNonQuery();
        }
    }

    /// <summary>
    /// True when a row lies within half a second of the date and its low count, which every
    /// level fills, equals the value.
    /// </summary>
    internal bool FindValue(double dDate, double dValue)
    {
        return (long)m_shell.Command("SELECT COUNT(*) FROM " + m_strTable + " WHERE ABS(dDate - @p0) < 5.787037037037037E-06 AND nCountLow = @p1", dDate, dValue).ExecuteScalar() > 0;
    }

    internal void UnInitlizeClass()
    {
        m_shell?.Close();
        m_shell = null;
    }
}

/// <summary>Held by handle (ko); no member of it is called.</summary>
internal class CSQLLiteHandlerGrid
{
}

/// <summary>Held by handle (nv); no member of it is called.</summary>
internal class CSQLLiteHandlerBackGround
{
}

/// <summary>Held by handle (lz); no member of it is called.</summary>
internal class CBackGround
{
}
