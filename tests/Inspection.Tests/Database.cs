/*
 * Shared database helpers for the tests. The connection string comes from the last line printed by
 * stubs/postgres.sh and is cached for the whole run. The assembly attribute turns off parallel
 * test runs, because every test works on the same database and Reset truncates all of its tables.
 * Context gives that same connection string to an OracleConnection, which the code under test
 * receives as gcConn.
 */
using System;
using System.Diagnostics;
using System.IO;
using Npgsql;
using Oracle.ManagedDataAccess.Client;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Inspection.Tests
{
    /// <summary>
    /// The stand-in database: stubs/postgres.sh starts PostgreSQL once per run and creates the
    /// schema afresh; each test empties the tables and writes its own rows.
    /// </summary>
    internal static class Database
    {
        /// <summary>
        /// Lazy runs Start on the first read of ConnectionString and at most once per process. If
        /// Start throws, later reads rethrow the same exception.
        /// </summary>
        private static readonly Lazy<string> moConnectionString = new Lazy<string>(Start);

        public static string ConnectionString => moConnectionString.Value;

        public static string Root
        {
            get
            {
                // The search climbs from the build output folder to the first ancestor that holds
                // stubs/postgres.sh. If no ancestor has it, GetDirectoryName reaches null and the
                // next Path.Combine throws.
                string lcDir = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(lcDir, "stubs", "postgres.sh")))
                    lcDir = Path.GetDirectoryName(lcDir);
                return lcDir;
            }
        }

        private static string Start()
        {
            ProcessStartInfo loInfo = new ProcessStartInfo("bash", Path.Combine(Root, "stubs", "postgres.sh"))
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process loProcess = Process.Start(loInfo))
            {
                string lcOut = loProcess.StandardOutput.ReadToEnd();
                string lcErr = loProcess.StandardError.ReadToEnd();
                loProcess.WaitForExit();
                // A nonzero exit aborts the run, and stderr is included in the exception message.
                if (loProcess.ExitCode != 0)
                    throw new InvalidOperationException("stubs/postgres.sh failed: " + lcErr);
                // The connection string is the last line of stdout. The outer Trim drops the
                // trailing newline so that line is not empty, and the inner Trim removes any
                // carriage return.
                string[] laLines = lcOut.Trim().Split('\n');
                return laLines[laLines.Length - 1].Trim();
            }
        }

        /// <summary>Empties every table of the schema, then runs the statements given.</summary>
        public static void Reset(params string[] taStatements)
        {
            // Each ordinary table outside the system schemas is truncated, one statement per
            // table. Tables owned by an extension (pg_depend type 'e') are skipped.
            Exec(@"DO $$ DECLARE r record; BEGIN
                     FOR r IN SELECT c.oid::regclass AS t FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
                              WHERE c.relkind = 'r' AND n.nspname NOT IN ('pg_catalog', 'information_schema')
                                AND NOT EXISTS (SELECT 1 FROM pg_depend d WHERE d.objid = c.oid AND d.deptype = 'e')
                     LOOP EXECUTE 'TRUNCATE ' || r.t; END LOOP; END $$");
            // Statements run in the order given, each on its own connection, so each row insert is
            // committed before the next statement.
            foreach (string lcStatement in taStatements)
                Exec(lcStatement);
        }

        public static void Exec(string tcSql)
        {
            // A new connection is opened per call and closed on dispose. With no transaction, the
            // statement takes effect at once.
            using (NpgsqlConnection loConnection = new NpgsqlConnection(ConnectionString))
            {
                loConnection.Open();
                using (NpgsqlCommand loCommand = new NpgsqlCommand(tcSql, loConnection))
                    loCommand.ExecuteNonQuery();
            }
        }

        /// <summary>The number of the first line of src/<paramref name="tcFile"/> that holds the text.</summary>
        public static int SourceLine(string tcFile, string tcText) =>
            Array.FindIndex(File.ReadAllLines(Path.Combine(Root, "src", tcFile)), l => l.Contains(tcText)) + 1;

        /// <summary>A login context for firm 1 with a freshly opened connection.</summary>
        public static Ldcommon.ldclasslibrary Context(bool tlOpen = true)
        {
            OracleConnection loConnection = new OracleConnection(ConnectionString);
            // Passing false leaves the connection closed, which the closed-connection test relies
            // on.
            if (tlOpen)
                loConnection.Open();
            // The context has firm "1", user "tester", branch id "10000001" and year 2024, as both
            // text and number.
            return new Ldcommon.ldclasslibrary
            {
                gcConn = loConnection,
                gcFirmnumber = "1",
                gcUserid = "tester",
                gcBranchid = "10000001",
                gcFinancialyear = "2024",
                gnFinancialyear = 2024
            };
        }
    }
}
