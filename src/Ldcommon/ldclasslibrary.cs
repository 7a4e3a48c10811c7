using System;
using System.Data;
using System.IO;
using Oracle.ManagedDataAccess.Client;

namespace Ldcommon
{
    /// <summary>
    /// The context every report takes: the caller's open connection, the shared adapter, the
    /// login (firm, user, branch, financial year), the branch and filter settings, and the
    /// message a report leaves behind.
    /// </summary>
    public class ldclasslibrary
    {
        public OracleConnection gcConn;
        public OracleDataAdapter moDataadapter;
        public string gcErrormessage = "";
        public string gcFirmnumber = "";
        public string gcUserid = "";
        public string gcLoginipaddress = "";
        public string gcBranchid = "";
        public string gcBranchcode = "";
        public string gcFinancialyear = "";
        public int gnFinancialyear;
        public string gcFinancialsorting = "";
        public string[] gaSubbranchho = new string[0];
        public string[] gaSubbranchcode = new string[0];
        public int gnSubho;
        public int gnIndividuallogin;
        public int gnFamilyfilter;
        public int gnSubFamilyfilter;
        public int gnDealerfilter;
        public int gnCurDealerfilter;
        public int gnTeamleaderfilter;
        public int gnIntroducerfilter;
        public int gnRelationshipfilter;
        public int gnCrossdealerfilter;

        /// <summary>Appends one entry to the error log file in the temp folder.</summary>
        public void WriteToErrorLog(string tcMethod, string tcStacktrace, string tcMessage, string tcFirmnumber, string tcUser, string tcSql)
        {
            string lcEntry = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " | " + tcMethod + " | firm " + tcFirmnumber + " | user " + tcUser + Environment.NewLine
                + tcMessage + Environment.NewLine + tcStacktrace + Environment.NewLine + tcSql + Environment.NewLine + Environment.NewLine;
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "ldcommon_errorlog.txt"), lcEntry);
        }

        /// <summary>
        /// Returns the firm's setup parameter row for a group and item. gcErrormessage starts with
        /// "00" when the row is found and "01" when it is not. The connection stays open.
        /// </summary>
        public DataTable getsetupparameters(int tnGroup, int tnItem)
        {
            DataTable loTable = new DataTable();
            OracleCommand loCommand = new OracleCommand("select * from setupparameters where firmnumber = :firmnumber and paramgroup = :paramgroup and paramitem = :paramitem", gcConn);
            loCommand.BindByName = true;
            loCommand.Parameters.Add("firmnumber", gcFirmnumber);
            loCommand.Parameters.Add("paramgroup", tnGroup);
            loCommand.Parameters.Add("paramitem", tnItem);
            using (OracleDataAdapter loAdapter = new OracleDataAdapter(loCommand))
                loAdapter.Fill(loTable);
            gcErrormessage = loTable.Rows.Count > 0 ? "00" : "01 Setup parameter " + tnGroup + "/" + tnItem + " not found for firm " + gcFirmnumber;
            return loTable;
        }
    }
}
