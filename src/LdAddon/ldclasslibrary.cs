using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace LdAddon
{
    /// <summary>Exchange parameter look-ups shared by the export reports.</summary>
    public class ldclasslibrary
    {
        /// <summary>
        /// Runs "select " + tcSelect on the caller's open connection and returns the rows.
        /// gcErrormessage starts with "OK" when the first value of the first row is a count above
        /// zero (or any other non-empty value), and says the exchange is not set up otherwise.
        /// The caller's connection and adapter are left as they were.
        /// </summary>
        public DataTable getExchangeparameter(int tnExportorimport, int tnWithcompanycode, string tcSelect, string tcTextstring, string tcParametertable, string tcParametername, string tcExchangecode, string tcSegment, Ldcommon.ldclasslibrary loLdcommon)
        {
            DataTable loTable = new DataTable();
            using (OracleDataAdapter loAdapter = new OracleDataAdapter("select " + tcSelect, loLdcommon.gcConn))
                loAdapter.Fill(loTable);
            bool llFound = loTable.Rows.Count > 0 && loTable.Columns.Count > 0 && !(loTable.Rows[0][0] is DBNull)
                && Convert.ToString(loTable.Rows[0][0]) != "0";
            loLdcommon.gcErrormessage = llFound ? "OK" : "NO " + tcParametername + " parameters for exchange " + tcExchangecode;
            return loTable;
        }
    }
}
