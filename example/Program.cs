// Runs one report the way the back office does: starts the stand-in database
// (stubs/postgres.sh), writes a few rows, opens a connection into the context object and calls
// getRegdofficedet, then prints what comes back.
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using Oracle.ManagedDataAccess.Client;

// Finds the setup script by walking up from the build folder, runs it and takes its output as the
// connection string. It then inserts sample rows over one connection and hands a second, open
// connection to the context object. Finally it calls getRegdofficedet for March 2024 and prints
// the error text and any returned rows.
string lcRoot = AppContext.BaseDirectory;
// Each pass moves up one folder; if no folder up to the root holds the script, GetDirectoryName
// returns null and Path.Combine throws.
while (!File.Exists(Path.Combine(lcRoot, "stubs", "postgres.sh")))
    lcRoot = Path.GetDirectoryName(lcRoot);
Process loStart = Process.Start(new ProcessStartInfo("bash", Path.Combine(lcRoot, "stubs", "postgres.sh")) { RedirectStandardOutput = true });
string[] laLines = loStart.StandardOutput.ReadToEnd().Trim().Split('\n');
loStart.WaitForExit();
// Only the last output line is used, so the script may print anything before it.
string lcConnection = laLines[laLines.Length - 1].Trim();

using (OracleConnection loSetup = new OracleConnection(lcConnection))
{
    loSetup.Open();
    foreach (string lcSql in new[]
    {
        "insert into refsubbrho values ('1','SB1','Office One','clerk'), ('1','SB2','Office Two','clerk')",
        "insert into onroledtr values ('1','SB1','RO North','2024-03-05'), ('1','SB2','RO South','2024-03-20')",
        "insert into dematonroledtr (firmnumber, on_demtsubbrhono, on_demt_brh_desc, trans_date, non_tra_dea_vou, tot_amt_of_stock) " +
        "values ('1','SB1','RO North','2024-03-01',2,100), ('1','SB1','RO North','2024-03-31',3,50), ('1','SB2','RO South','2024-03-10',4,70)"
    })
        new OracleCommand(lcSql, loSetup).ExecuteNonQuery();
}

// A fresh connection is opened here because loSetup was already disposed when its using block
// ended.
OracleConnection loConnection = new OracleConnection(lcConnection);
loConnection.Open();
Ldcommon.ldclasslibrary loLdcommon = new Ldcommon.ldclasslibrary { gcConn = loConnection, gcFirmnumber = "1", gcUserid = "clerk", gcBranchid = "10000001" };
DataTable loTable = new Inspection.Inspectionofbooksofaccounts().getRegdofficedet(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), loLdcommon);
Console.WriteLine(loLdcommon.gcErrormessage);
if (loTable != null)
    foreach (DataRow loRow in loTable.Rows)
        Console.WriteLine($"{loRow["on_subbrhono"]}  {loRow["br_desc"]}  {loRow["r_o_name"]}  vouchers {loRow["non_tra_dea_vou"]}  stock {loRow["tot_amt_of_stock"]}");
