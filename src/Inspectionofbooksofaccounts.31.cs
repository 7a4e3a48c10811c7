namespace Inspection
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using Velmera;
    using Oracle.ManagedDataAccess.Client;
    using initconnect;

    public class Inspectionofbooksofaccounts : BLL.BllDisposable
    {
        public DataSet getWeeklystock(
            Velmera.ldclasslibrary loVelmera,
            System.DateTime tdStartDate,
            System.DateTime tdEndDate,
            string tcClientCode,
            string tcClientcodefilter,
            string tcDematMainstring,
            string tcDematSubstring,
            string tcSaudaMainstring,
            string tcSaudatSubstring,
            int tnImportedfile,
            string tcImportedfile)
        {

            string lcSqlQuery = string.Empty;
            string lcClientCode = string.Empty;

            DataSet loDataset = new DataSet();

            try
            {
                if (loVelmera.gcConn.State != ConnectionState.Open)
                {
                    {
                        var withBlock = loVelmera;
                        withBlock.gcErrormessage = EncodedStrings.Get(1);
                    }
                    return null;
                }

                if (Environment.Is64BitOperatingSystem)
                {
                    if (!Environment.Is64BitProcess)
                    {
                        {
                            var withBlock = loVelmera;
                            withBlock.gcErrormessage = EncodedStrings.Get(205);
                        }
                        if (loVelmera.gcConn.State == ConnectionState.Open)
                        {
                            loVelmera.gcConn.Close();
                        }
                        return null;
                    }
                }

                DataTable ids = new DataTable();
                if (!string.IsNullOrWhiteSpace(tcClientcodefilter))
                {
                    lcClientCode = EncodedStrings.Get(493865) + tcClientcodefilter.Replace(EncodedStrings.Get(160062), EncodedStrings.Get(493916)) + EncodedStrings.Get(138991);
                }
                else if (!string.IsNullOrWhiteSpace(tcClientCode))
                {
                    lcClientCode = EncodedStrings.Get(493865) + tcClientCode + EncodedStrings.Get(138991);
                }
                DataTable ds;

                if (tnImportedfile == 1)
                {
                    if (File.Exists(tcImportedfile))
                    {
                        List<string> loClientList = new List<string>();
                        OracleTransaction loTransaction = null;
                        OracleCommand loOraclecommand = loVelmera.gcConn.CreateCommand();

                        loTransaction = loVelmera.gcConn.BeginTransaction();
                        loOraclecommand.Transaction = loTransaction;

                        StreamReader loStreamReader = null;

                        loStreamReader = File.OpenText(tcImportedfile);
                        List<string> loClientNames = new List<string>();

                        while (loStreamReader.Peek() != -1)
                        {
                            string[] lcReadLine = loStreamReader.ReadLine().Split('|');
                            loClientNames.Add(lcReadLine[0]);
                        }

                        if (loStreamReader != null)
                        {
                            loStreamReader.Close();
                        }

                        if (loClientNames.Count > 0)
                        {
                            OracleParameter loparam = new OracleParameter(EncodedStrings.Get(468056), Oracle.ManagedDataAccess.Client.OracleDbType.Char, 10, ParameterDirection.Input);

                            lcSqlQuery = EncodedStrings.Get(468083);

                            loOraclecommand.CommandText = lcSqlQuery;
                            loOraclecommand.CommandType = CommandType.Text;
                            loOraclecommand.BindByName = true;

                            loOraclecommand.ArrayBindCount = Convert.ToInt32(loClientNames.Count());
                            loparam.Value = loClientNames.ToArray();
                            loOraclecommand.Parameters?.Clear();
                            loOraclecommand.Parameters.Add(loparam);
                            Int32 lnCount = loOraclecommand.ExecuteNonQuery();

                            if (null != loparam)
                            {
                                loparam.Dispose();
                                loparam = null;
                            }
                        }

                        if (loTransaction != null)
                        {
                            loTransaction.Commit();
                        }

                        loStreamReader?.Dispose();
                        loStreamReader = null;

                        loOraclecommand?.Parameters.Clear();
                        loOraclecommand?.Dispose();
                        loOraclecommand = null;

                        loTransaction?.Dispose();
                        loTransaction = null;

                        loClientList?.Clear();
                        loClientList = null;

                    }
                }

                lcSqlQuery = string.Empty;
                {
                    lcSqlQuery += EncodedStrings.Get(493965);
                    lcSqlQuery += EncodedStrings.Get(494006);
                    lcSqlQuery += EncodedStrings.Get(494099);
                    lcSqlQuery += EncodedStrings.Get(402329);
                    lcSqlQuery += EncodedStrings.Get(412013);
                    lcSqlQuery += EncodedStrings.Get(494184);
                    lcSqlQuery += EncodedStrings.Get(494269);
                    lcSqlQuery += EncodedStrings.Get(494374);
                    lcSqlQuery += EncodedStrings.Get(494467);
                    lcSqlQuery += EncodedStrings.Get(416977);
                    lcSqlQuery += EncodedStrings.Get(406495);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(494554);
                    lcSqlQuery += EncodedStrings.Get(396270);
                    lcSqlQuery += EncodedStrings.Get(403019);
                    lcSqlQuery += EncodedStrings.Get(396384);
                    lcSqlQuery += EncodedStrings.Get(494734);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(494554);
                    lcSqlQuery += EncodedStrings.Get(494799);
                    lcSqlQuery += EncodedStrings.Get(403019);
                    lcSqlQuery += EncodedStrings.Get(494870);
                    lcSqlQuery += EncodedStrings.Get(494941);
                    lcSqlQuery += EncodedStrings.Get(495002);
                    lcSqlQuery += EncodedStrings.Get(495075);
                    lcSqlQuery += EncodedStrings.Get(495144);
                    lcSqlQuery += EncodedStrings.Get(410896);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(406643);
                    lcSqlQuery += EncodedStrings.Get(406762);
                    lcSqlQuery += EncodedStrings.Get(406900);
                    lcSqlQuery += EncodedStrings.Get(407036);
                    lcSqlQuery += EncodedStrings.Get(406762);
                    lcSqlQuery += EncodedStrings.Get(406900);
                    lcSqlQuery += EncodedStrings.Get(410606);
                    lcSqlQuery += EncodedStrings.Get(471693);
                    lcSqlQuery += EncodedStrings.Get(495239);
                    lcSqlQuery += EncodedStrings.Get(495304);
                    lcSqlQuery += EncodedStrings.Get(495425);
                    lcSqlQuery += EncodedStrings.Get(495490);
                    lcSqlQuery += EncodedStrings.Get(495567);
                    lcSqlQuery += EncodedStrings.Get(495672);
                    lcSqlQuery += EncodedStrings.Get(495765);
                    lcSqlQuery += EncodedStrings.Get(495874);
                    lcSqlQuery += EncodedStrings.Get(415101);
                    lcSqlQuery += EncodedStrings.Get(398682);
                    lcSqlQuery += EncodedStrings.Get(398741);
                    lcSqlQuery += EncodedStrings.Get(495987);
                    lcSqlQuery += EncodedStrings.Get(496100);
                    lcSqlQuery += EncodedStrings.Get(496217);
                    lcSqlQuery += EncodedStrings.Get(399175);
                    lcSqlQuery += EncodedStrings.Get(496332);
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += EncodedStrings.Get(473400);
                        lcSqlQuery += EncodedStrings.Get(496433);
                    }
                    lcSqlQuery += EncodedStrings.Get(480694);
                    lcSqlQuery += EncodedStrings.Get(496565);
                    lcSqlQuery += EncodedStrings.Get(496676);
                    lcSqlQuery += EncodedStrings.Get(496785);
                    lcSqlQuery += EncodedStrings.Get(400414);
                    lcSqlQuery += EncodedStrings.Get(400552);
                    lcSqlQuery += EncodedStrings.Get(400704);
                    lcSqlQuery += EncodedStrings.Get(400856) + loVelmera.gcFinancialyear + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(496872) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(401032) + tdStartDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(401125) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(401218);
                    lcSqlQuery += EncodedStrings.Get(496941);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode.Replace(EncodedStrings.Get(497024), EncodedStrings.Get(497037)) + EncodedStrings.Get(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += EncodedStrings.Get(497052);
                    lcSqlQuery += EncodedStrings.Get(497204);
                    lcSqlQuery += EncodedStrings.Get(497358);
                    lcSqlQuery += EncodedStrings.Get(401764);
                    lcSqlQuery += EncodedStrings.Get(402116);
                    lcSqlQuery += EncodedStrings.Get(402157);
                    lcSqlQuery += EncodedStrings.Get(497457);
                    lcSqlQuery += EncodedStrings.Get(402329);
                    lcSqlQuery += EncodedStrings.Get(497542);
                    lcSqlQuery += EncodedStrings.Get(497651);
                    lcSqlQuery += EncodedStrings.Get(497738);
                    lcSqlQuery += EncodedStrings.Get(402616);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(497843);
                    lcSqlQuery += EncodedStrings.Get(402942);
                    lcSqlQuery += EncodedStrings.Get(396583);
                    lcSqlQuery += EncodedStrings.Get(87116);
                    lcSqlQuery += EncodedStrings.Get(403123);
                    lcSqlQuery += EncodedStrings.Get(403190);
                    lcSqlQuery += EncodedStrings.Get(403277);
                    lcSqlQuery += EncodedStrings.Get(403346);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(403470);
                    lcSqlQuery += EncodedStrings.Get(397183);
                    lcSqlQuery += EncodedStrings.Get(397319);
                    lcSqlQuery += EncodedStrings.Get(397453);
                    lcSqlQuery += EncodedStrings.Get(397183);
                    lcSqlQuery += EncodedStrings.Get(397319);
                    lcSqlQuery += EncodedStrings.Get(396335);
                    lcSqlQuery += EncodedStrings.Get(403849);
                    lcSqlQuery += EncodedStrings.Get(403898);
                    lcSqlQuery += EncodedStrings.Get(403953);
                    lcSqlQuery += EncodedStrings.Get(404006);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(404079);
                    lcSqlQuery += EncodedStrings.Get(414697);
                    lcSqlQuery += EncodedStrings.Get(403019);
                    lcSqlQuery += EncodedStrings.Get(414756);
                    lcSqlQuery += EncodedStrings.Get(404323);
                    lcSqlQuery += EncodedStrings.Get(404392);
                    lcSqlQuery += EncodedStrings.Get(404493);
                    lcSqlQuery += EncodedStrings.Get(404580);
                    lcSqlQuery += EncodedStrings.Get(404667);
                    lcSqlQuery += EncodedStrings.Get(497979);
                    lcSqlQuery += EncodedStrings.Get(495490);
                    lcSqlQuery += EncodedStrings.Get(498044);
                    lcSqlQuery += EncodedStrings.Get(495672);
                    lcSqlQuery += EncodedStrings.Get(495765);
                    lcSqlQuery += EncodedStrings.Get(495874);
                    lcSqlQuery += EncodedStrings.Get(498149);
                    lcSqlQuery += EncodedStrings.Get(398682);
                    lcSqlQuery += EncodedStrings.Get(398741);
                    lcSqlQuery += EncodedStrings.Get(498252);
                    lcSqlQuery += EncodedStrings.Get(498373);
                    lcSqlQuery += EncodedStrings.Get(498498);
                    lcSqlQuery += EncodedStrings.Get(498621);
                    lcSqlQuery += EncodedStrings.Get(498704);
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += EncodedStrings.Get(473400);
                        lcSqlQuery += EncodedStrings.Get(496433);
                    }
                    lcSqlQuery += EncodedStrings.Get(399561);
                    lcSqlQuery += EncodedStrings.Get(498807);
                    lcSqlQuery += EncodedStrings.Get(498945);
                    lcSqlQuery += EncodedStrings.Get(499072);
                    lcSqlQuery += EncodedStrings.Get(475308);
                    lcSqlQuery += EncodedStrings.Get(499191);
                    lcSqlQuery += EncodedStrings.Get(499304);
                    lcSqlQuery += EncodedStrings.Get(499415);
                    lcSqlQuery += EncodedStrings.Get(400414);
                    lcSqlQuery += EncodedStrings.Get(400552);
                    lcSqlQuery += EncodedStrings.Get(400704);
                    lcSqlQuery += EncodedStrings.Get(400856) + loVelmera.gcFinancialyear + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(496872) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(401032) + tdStartDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(401125) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(401218);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode.Replace(EncodedStrings.Get(497024), EncodedStrings.Get(497037)) + EncodedStrings.Get(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += EncodedStrings.Get(401395);
                    lcSqlQuery += EncodedStrings.Get(499504);
                    lcSqlQuery += EncodedStrings.Get(499662);
                    lcSqlQuery += EncodedStrings.Get(405770);
                    lcSqlQuery += EncodedStrings.Get(402116);
                    lcSqlQuery += EncodedStrings.Get(499820);
                    lcSqlQuery += EncodedStrings.Get(499911);
                    lcSqlQuery += EncodedStrings.Get(414356);
                    lcSqlQuery += EncodedStrings.Get(497542);
                    lcSqlQuery += EncodedStrings.Get(497651);
                    lcSqlQuery += EncodedStrings.Get(499994);
                    lcSqlQuery += EncodedStrings.Get(500097);
                    lcSqlQuery += EncodedStrings.Get(406432);
                    lcSqlQuery += EncodedStrings.Get(403190);
                    lcSqlQuery += EncodedStrings.Get(406495);
                    lcSqlQuery += EncodedStrings.Get(406564);
                    lcSqlQuery += EncodedStrings.Get(82977);
                    lcSqlQuery += EncodedStrings.Get(406643);
                    lcSqlQuery += EncodedStrings.Get(406762);
                    lcSqlQuery += EncodedStrings.Get(406900);
                    lcSqlQuery += EncodedStrings.Get(407036);
                    lcSqlQuery += EncodedStrings.Get(406762);
                    lcSqlQuery += EncodedStrings.Get(406900);
                    lcSqlQuery += EncodedStrings.Get(403019);
                    lcSqlQuery += EncodedStrings.Get(407313);
                    lcSqlQuery += EncodedStrings.Get(407372);
                    lcSqlQuery += EncodedStrings.Get(404006);
                    lcSqlQuery += EncodedStrings.Get(407427);
                    lcSqlQuery += EncodedStrings.Get(410793);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(407593);
                    lcSqlQuery += EncodedStrings.Get(407777);
                    lcSqlQuery += EncodedStrings.Get(468916);
                    lcSqlQuery += EncodedStrings.Get(407844);
                    lcSqlQuery += EncodedStrings.Get(500188);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(407593);
                    lcSqlQuery += EncodedStrings.Get(407978);
                    lcSqlQuery += EncodedStrings.Get(468916);
                    lcSqlQuery += EncodedStrings.Get(408051);
                    lcSqlQuery += EncodedStrings.Get(408124);
                    lcSqlQuery += EncodedStrings.Get(411048);
                    lcSqlQuery += EncodedStrings.Get(408276);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(500255);
                    lcSqlQuery += EncodedStrings.Get(500401);
                    lcSqlQuery += EncodedStrings.Get(403019);
                    lcSqlQuery += EncodedStrings.Get(500480);
                    lcSqlQuery += EncodedStrings.Get(500547);
                    lcSqlQuery += EncodedStrings.Get(500614);
                    lcSqlQuery += EncodedStrings.Get(495672);
                    lcSqlQuery += EncodedStrings.Get(500717);
                    lcSqlQuery += EncodedStrings.Get(495874);
                    lcSqlQuery += EncodedStrings.Get(415101);
                    lcSqlQuery += EncodedStrings.Get(500824);
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += EncodedStrings.Get(473400);
                        lcSqlQuery += EncodedStrings.Get(496433);
                    }
                    lcSqlQuery += EncodedStrings.Get(398741);
                    lcSqlQuery += EncodedStrings.Get(398812);
                    lcSqlQuery += EncodedStrings.Get(398931);
                    lcSqlQuery += EncodedStrings.Get(399054);
                    lcSqlQuery += EncodedStrings.Get(399175);
                    lcSqlQuery += EncodedStrings.Get(496332);
                    lcSqlQuery += EncodedStrings.Get(500883);
                    lcSqlQuery += EncodedStrings.Get(500942);
                    lcSqlQuery += EncodedStrings.Get(501061);
                    lcSqlQuery += EncodedStrings.Get(501184);
                    lcSqlQuery += EncodedStrings.Get(501311);
                    lcSqlQuery += EncodedStrings.Get(501426);
                    lcSqlQuery += EncodedStrings.Get(501537);
                    lcSqlQuery += EncodedStrings.Get(501646);
                    lcSqlQuery += EncodedStrings.Get(475308);
                    lcSqlQuery += EncodedStrings.Get(501749);
                    lcSqlQuery += EncodedStrings.Get(501860);
                    lcSqlQuery += EncodedStrings.Get(499415);
                    lcSqlQuery += EncodedStrings.Get(400414);
                    lcSqlQuery += EncodedStrings.Get(400552);
                    lcSqlQuery += EncodedStrings.Get(400704);
                    lcSqlQuery += EncodedStrings.Get(400856) + loVelmera.gcFinancialyear + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(496872) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(401032) + tdStartDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(401125) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode + EncodedStrings.Get(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += EncodedStrings.Get(401218);
                    lcSqlQuery += EncodedStrings.Get(401395);
                    lcSqlQuery += EncodedStrings.Get(501969);
                    lcSqlQuery += EncodedStrings.Get(497358);
                    lcSqlQuery += EncodedStrings.Get(405770);
                    lcSqlQuery += EncodedStrings.Get(402116);
                    lcSqlQuery += EncodedStrings.Get(502187);
                    lcSqlQuery += EncodedStrings.Get(499911);
                    lcSqlQuery += EncodedStrings.Get(414356);
                    lcSqlQuery += EncodedStrings.Get(502278);
                    lcSqlQuery += EncodedStrings.Get(494184);
                    lcSqlQuery += EncodedStrings.Get(499994);
                    lcSqlQuery += EncodedStrings.Get(500097);
                    lcSqlQuery += EncodedStrings.Get(410030);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(404079);
                    lcSqlQuery += EncodedStrings.Get(412248);
                    lcSqlQuery += EncodedStrings.Get(403019);
                    lcSqlQuery += EncodedStrings.Get(81552);
                    lcSqlQuery += EncodedStrings.Get(410324);
                    lcSqlQuery += EncodedStrings.Get(410391);
                    lcSqlQuery += EncodedStrings.Get(412530);
                    lcSqlQuery += EncodedStrings.Get(412613);
                    lcSqlQuery += EncodedStrings.Get(82977);
                    lcSqlQuery += EncodedStrings.Get(404079);
                    lcSqlQuery += EncodedStrings.Get(414697);
                    lcSqlQuery += EncodedStrings.Get(403019);
                    lcSqlQuery += EncodedStrings.Get(414756);
                    lcSqlQuery += EncodedStrings.Get(410651);
                    lcSqlQuery += EncodedStrings.Get(410724);
                    lcSqlQuery += EncodedStrings.Get(410793);
                    lcSqlQuery += EncodedStrings.Get(502385);
                    lcSqlQuery += EncodedStrings.Get(502466);
                    lcSqlQuery += EncodedStrings.Get(502549);
                    lcSqlQuery += EncodedStrings.Get(411161);
                    lcSqlQuery += EncodedStrings.Get(408341);
                    lcSqlQuery += EncodedStrings.Get(411226);
                    lcSqlQuery += EncodedStrings.Get(495672);
                    lcSqlQuery += EncodedStrings.Get(500717);
                    lcSqlQuery += EncodedStrings.Get(495874);
                    lcSqlQuery += EncodedStrings.Get(415101);
                    lcSqlQuery += EncodedStrings.Get(398682);
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += EncodedStrings.Get(473400);
                        lcSqlQuery += EncodedStrings.Get(496433);
                    }
                    lcSqlQuery += EncodedStrings.Get(398741);
                    lcSqlQuery += EncodedStrings.Get(398812);
                    lcSqlQuery += EncodedStrings.Get(398931);
                    lcSqlQuery += EncodedStrings.Get(399054);
                    lcSqlQuery += EncodedStrings.Get(399175);
                    lcSqlQuery += EncodedStrings.Get(496332);
                    lcSqlQuery += EncodedStrings.Get(399561);
                    lcSqlQuery += EncodedStrings.Get(400046);
                    lcSqlQuery += EncodedStrings.Get(400180);
                    lcSqlQuery += EncodedStrings.Get(405373);
                    lcSqlQuery += EncodedStrings.Get(475308);
                    lcSqlQuery += EncodedStrings.Get(502668);
                    lcSqlQuery += EncodedStrings.Get(502777);
                    lcSqlQuery += EncodedStrings.Get(496785);
                    lcSqlQuery += EncodedStrings.Get(496872) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(411483) + tdStartDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(411574) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode + EncodedStrings.Get(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += EncodedStrings.Get(401218);
                    lcSqlQuery += EncodedStrings.Get(401395);
                    lcSqlQuery += EncodedStrings.Get(502884);
                    lcSqlQuery += EncodedStrings.Get(405770);
                    lcSqlQuery += EncodedStrings.Get(402116);
                    lcSqlQuery += EncodedStrings.Get(499820);
                    lcSqlQuery += EncodedStrings.Get(499911);
                    lcSqlQuery += EncodedStrings.Get(414356);
                    lcSqlQuery += EncodedStrings.Get(412013);
                    lcSqlQuery += EncodedStrings.Get(494184);
                    lcSqlQuery += EncodedStrings.Get(499994);
                    lcSqlQuery += EncodedStrings.Get(500097);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(503106);
                    lcSqlQuery += EncodedStrings.Get(412248);
                    lcSqlQuery += EncodedStrings.Get(403019);
                    lcSqlQuery += EncodedStrings.Get(81552);
                    lcSqlQuery += EncodedStrings.Get(403123);
                    lcSqlQuery += EncodedStrings.Get(82977);
                    lcSqlQuery += EncodedStrings.Get(404079);
                    lcSqlQuery += EncodedStrings.Get(503246);
                    lcSqlQuery += EncodedStrings.Get(410606);
                    lcSqlQuery += EncodedStrings.Get(289743);
                    lcSqlQuery += EncodedStrings.Get(410324);
                    lcSqlQuery += EncodedStrings.Get(503319);
                    lcSqlQuery += EncodedStrings.Get(412530);
                    lcSqlQuery += EncodedStrings.Get(412613);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(404079);
                    lcSqlQuery += EncodedStrings.Get(414697);
                    lcSqlQuery += EncodedStrings.Get(403019);
                    lcSqlQuery += EncodedStrings.Get(414756);
                    lcSqlQuery += EncodedStrings.Get(410651);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(503106);
                    lcSqlQuery += EncodedStrings.Get(404217);
                    lcSqlQuery += EncodedStrings.Get(403019);
                    lcSqlQuery += EncodedStrings.Get(404270);
                    lcSqlQuery += EncodedStrings.Get(412930);
                    lcSqlQuery += EncodedStrings.Get(410793);
                    lcSqlQuery += EncodedStrings.Get(404493);
                    lcSqlQuery += EncodedStrings.Get(404580);
                    lcSqlQuery += EncodedStrings.Get(408195);
                    lcSqlQuery += EncodedStrings.Get(412999);
                    lcSqlQuery += EncodedStrings.Get(503388);
                    lcSqlQuery += EncodedStrings.Get(411226);
                    lcSqlQuery += EncodedStrings.Get(503467);
                    lcSqlQuery += EncodedStrings.Get(500717);
                    lcSqlQuery += EncodedStrings.Get(495874);
                    lcSqlQuery += EncodedStrings.Get(415101);
                    lcSqlQuery += EncodedStrings.Get(398682);
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += EncodedStrings.Get(473400);
                        lcSqlQuery += EncodedStrings.Get(496433);
                    }
                    lcSqlQuery += EncodedStrings.Get(398741);
                    lcSqlQuery += EncodedStrings.Get(398812);
                    lcSqlQuery += EncodedStrings.Get(398931);
                    lcSqlQuery += EncodedStrings.Get(399054);
                    lcSqlQuery += EncodedStrings.Get(399175);
                    lcSqlQuery += EncodedStrings.Get(496332);
                    lcSqlQuery += EncodedStrings.Get(399561);
                    lcSqlQuery += EncodedStrings.Get(400046);
                    lcSqlQuery += EncodedStrings.Get(400180);
                    lcSqlQuery += EncodedStrings.Get(405373);
                    lcSqlQuery += EncodedStrings.Get(413443);
                    lcSqlQuery += EncodedStrings.Get(413552);
                    lcSqlQuery += EncodedStrings.Get(413690);
                    lcSqlQuery += EncodedStrings.Get(413817);
                    lcSqlQuery += EncodedStrings.Get(475308);
                    lcSqlQuery += EncodedStrings.Get(502668);
                    lcSqlQuery += EncodedStrings.Get(502777);
                    lcSqlQuery += EncodedStrings.Get(496785);
                    lcSqlQuery += EncodedStrings.Get(496872) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(411483) + tdStartDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(411574) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode + EncodedStrings.Get(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += EncodedStrings.Get(503558);
                    lcSqlQuery += EncodedStrings.Get(503621);
                    lcSqlQuery += EncodedStrings.Get(414100);
                    lcSqlQuery += EncodedStrings.Get(402116);
                    lcSqlQuery += EncodedStrings.Get(499820);
                    lcSqlQuery += EncodedStrings.Get(499911);
                    lcSqlQuery += EncodedStrings.Get(414356);
                    lcSqlQuery += EncodedStrings.Get(503849);
                    lcSqlQuery += EncodedStrings.Get(494184);
                    lcSqlQuery += EncodedStrings.Get(499994);
                    lcSqlQuery += EncodedStrings.Get(500097);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(404079);
                    lcSqlQuery += EncodedStrings.Get(503956);
                    lcSqlQuery += EncodedStrings.Get(410606);
                    lcSqlQuery += EncodedStrings.Get(81552);
                    lcSqlQuery += EncodedStrings.Get(414516);
                    lcSqlQuery += EncodedStrings.Get(416977);
                    lcSqlQuery += EncodedStrings.Get(406495);
                    lcSqlQuery += EncodedStrings.Get(412530);
                    lcSqlQuery += EncodedStrings.Get(412613);
                    lcSqlQuery += EncodedStrings.Get(403425);
                    lcSqlQuery += EncodedStrings.Get(404079);
                    lcSqlQuery += EncodedStrings.Get(414697);
                    lcSqlQuery += EncodedStrings.Get(504027);
                    lcSqlQuery += EncodedStrings.Get(414756);
                    lcSqlQuery += EncodedStrings.Get(410651);
                    lcSqlQuery += EncodedStrings.Get(407427);
                    lcSqlQuery += EncodedStrings.Get(410793);
                    lcSqlQuery += EncodedStrings.Get(414815);
                    lcSqlQuery += EncodedStrings.Get(414880);
                    lcSqlQuery += EncodedStrings.Get(502549);
                    lcSqlQuery += EncodedStrings.Get(414949);
                    lcSqlQuery += EncodedStrings.Get(504080);
                    lcSqlQuery += EncodedStrings.Get(411226);
                    lcSqlQuery += EncodedStrings.Get(503467);
                    lcSqlQuery += EncodedStrings.Get(500717);
                    lcSqlQuery += EncodedStrings.Get(495874);
                    lcSqlQuery += EncodedStrings.Get(415101);
                    lcSqlQuery += EncodedStrings.Get(398682);
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += EncodedStrings.Get(473400);
                        lcSqlQuery += EncodedStrings.Get(496433);
                    }
                    lcSqlQuery += EncodedStrings.Get(415204);
                    lcSqlQuery += EncodedStrings.Get(398812);
                    lcSqlQuery += EncodedStrings.Get(398931);
                    lcSqlQuery += EncodedStrings.Get(399054);
                    lcSqlQuery += EncodedStrings.Get(504173);
                    lcSqlQuery += EncodedStrings.Get(496332);
                    lcSqlQuery += EncodedStrings.Get(415285);
                    lcSqlQuery += EncodedStrings.Get(400046);
                    lcSqlQuery += EncodedStrings.Get(400180);
                    lcSqlQuery += EncodedStrings.Get(405373);
                    lcSqlQuery += EncodedStrings.Get(480694);
                    lcSqlQuery += EncodedStrings.Get(502668);
                    lcSqlQuery += EncodedStrings.Get(502777);
                    lcSqlQuery += EncodedStrings.Get(496785);
                    lcSqlQuery += EncodedStrings.Get(496872) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(411483) + tdStartDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(411574) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(415756);
                    lcSqlQuery += EncodedStrings.Get(504248);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode + EncodedStrings.Get(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += EncodedStrings.Get(504333);
                    lcSqlQuery += EncodedStrings.Get(504420);
                    lcSqlQuery += EncodedStrings.Get(504505);
                    lcSqlQuery += EncodedStrings.Get(413936);
                    lcSqlQuery += EncodedStrings.Get(504420);
                    lcSqlQuery += EncodedStrings.Get(504505);
                    lcSqlQuery += EncodedStrings.Get(402116);
                    lcSqlQuery += EncodedStrings.Get(416314);
                    lcSqlQuery += EncodedStrings.Get(416383);
                    lcSqlQuery += EncodedStrings.Get(416450);
                    lcSqlQuery += EncodedStrings.Get(416511) + tdStartDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(416558);
                    lcSqlQuery += EncodedStrings.Get(416511) + tdStartDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(504661);
                    lcSqlQuery += EncodedStrings.Get(499994);
                    lcSqlQuery += EncodedStrings.Get(500097);
                    lcSqlQuery += EncodedStrings.Get(504724);
                    lcSqlQuery += EncodedStrings.Get(416977);
                    lcSqlQuery += EncodedStrings.Get(417040);
                    lcSqlQuery += EncodedStrings.Get(417109);
                    lcSqlQuery += EncodedStrings.Get(417174);
                    lcSqlQuery += EncodedStrings.Get(404006);
                    lcSqlQuery += EncodedStrings.Get(407427);
                    lcSqlQuery += EncodedStrings.Get(417235);
                    lcSqlQuery += EncodedStrings.Get(417308);
                    lcSqlQuery += EncodedStrings.Get(417375);
                    lcSqlQuery += EncodedStrings.Get(417446);
                    lcSqlQuery += EncodedStrings.Get(417527);
                    lcSqlQuery += EncodedStrings.Get(417592);
                    lcSqlQuery += EncodedStrings.Get(417671);
                    lcSqlQuery += EncodedStrings.Get(503467);
                    lcSqlQuery += EncodedStrings.Get(417821);
                    lcSqlQuery += EncodedStrings.Get(417894);
                    lcSqlQuery += EncodedStrings.Get(417973);
                    lcSqlQuery += EncodedStrings.Get(398682);
                    lcSqlQuery += EncodedStrings.Get(423540);
                    lcSqlQuery += EncodedStrings.Get(400046);
                    lcSqlQuery += EncodedStrings.Get(400180);
                    lcSqlQuery += EncodedStrings.Get(405373);
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += EncodedStrings.Get(473400);
                        lcSqlQuery += EncodedStrings.Get(496433);
                    }
                    lcSqlQuery += EncodedStrings.Get(475308);
                    lcSqlQuery += EncodedStrings.Get(502668);
                    lcSqlQuery += EncodedStrings.Get(502777);
                    lcSqlQuery += EncodedStrings.Get(496785);
                    lcSqlQuery += EncodedStrings.Get(496872) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(504849) + tdStartDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode + EncodedStrings.Get(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += EncodedStrings.Get(504938);
                    lcSqlQuery += EncodedStrings.Get(402116);
                    lcSqlQuery += EncodedStrings.Get(416314);
                    lcSqlQuery += EncodedStrings.Get(416383);
                    lcSqlQuery += EncodedStrings.Get(416450);
                    lcSqlQuery += EncodedStrings.Get(416511) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(505080);
                    lcSqlQuery += EncodedStrings.Get(416511) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(505149);
                    lcSqlQuery += EncodedStrings.Get(499994);
                    lcSqlQuery += EncodedStrings.Get(500097);
                    lcSqlQuery += EncodedStrings.Get(422910);
                    lcSqlQuery += EncodedStrings.Get(416977);
                    lcSqlQuery += EncodedStrings.Get(410391);
                    lcSqlQuery += EncodedStrings.Get(417109);
                    lcSqlQuery += EncodedStrings.Get(417174);
                    lcSqlQuery += EncodedStrings.Get(423035);
                    lcSqlQuery += EncodedStrings.Get(407427);
                    lcSqlQuery += EncodedStrings.Get(417235);
                    lcSqlQuery += EncodedStrings.Get(417308);
                    lcSqlQuery += EncodedStrings.Get(417375);
                    lcSqlQuery += EncodedStrings.Get(423108);
                    lcSqlQuery += EncodedStrings.Get(423189);
                    lcSqlQuery += EncodedStrings.Get(423256);
                    lcSqlQuery += EncodedStrings.Get(417671);
                    lcSqlQuery += EncodedStrings.Get(503467);
                    lcSqlQuery += EncodedStrings.Get(417821);
                    lcSqlQuery += EncodedStrings.Get(417894);
                    lcSqlQuery += EncodedStrings.Get(417973);
                    lcSqlQuery += EncodedStrings.Get(398682);
                    lcSqlQuery += EncodedStrings.Get(423540);
                    lcSqlQuery += EncodedStrings.Get(400046);
                    lcSqlQuery += EncodedStrings.Get(400180);
                    lcSqlQuery += EncodedStrings.Get(405373);
                    lcSqlQuery += EncodedStrings.Get(480694);
                    lcSqlQuery += EncodedStrings.Get(502668);
                    lcSqlQuery += EncodedStrings.Get(502777);
                    lcSqlQuery += EncodedStrings.Get(496785);
                    lcSqlQuery += EncodedStrings.Get(496872) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode + EncodedStrings.Get(13528) + tcDematMainstring + tcDematSubstring;
                    lcSqlQuery += EncodedStrings.Get(411574) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(505210);
                    lcSqlQuery += EncodedStrings.Get(505356);
                    lcSqlQuery += EncodedStrings.Get(505395);
                    lcSqlQuery += EncodedStrings.Get(505484);
                    lcSqlQuery += EncodedStrings.Get(505565);
                    lcSqlQuery += EncodedStrings.Get(505638);
                    lcSqlQuery += EncodedStrings.Get(505768);
                    if (tnImportedfile == 1)
                    {
                        lcSqlQuery += EncodedStrings.Get(473400);
                        lcSqlQuery += EncodedStrings.Get(505823);
                    }
                    lcSqlQuery += EncodedStrings.Get(505946) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(506025);
                    lcSqlQuery += EncodedStrings.Get(506128);
                    lcSqlQuery += EncodedStrings.Get(506247);
                    lcSqlQuery += EncodedStrings.Get(506276);
                    lcSqlQuery += EncodedStrings.Get(428829);
                    lcSqlQuery += EncodedStrings.Get(506434);
                    lcSqlQuery += EncodedStrings.Get(506519);
                    lcSqlQuery += EncodedStrings.Get(429106);
                    lcSqlQuery += EncodedStrings.Get(506610);
                    lcSqlQuery += EncodedStrings.Get(506693);
                    lcSqlQuery += EncodedStrings.Get(429337);
                    lcSqlQuery += EncodedStrings.Get(506786);
                    lcSqlQuery += EncodedStrings.Get(506881);
                    lcSqlQuery += EncodedStrings.Get(430713);
                    lcSqlQuery += EncodedStrings.Get(506990);
                    lcSqlQuery += EncodedStrings.Get(507097);
                    lcSqlQuery += EncodedStrings.Get(431210);
                    lcSqlQuery += EncodedStrings.Get(507206);
                    lcSqlQuery += EncodedStrings.Get(429916);
                    lcSqlQuery += EncodedStrings.Get(430713);
                    lcSqlQuery += EncodedStrings.Get(429997);
                    lcSqlQuery += EncodedStrings.Get(507259);
                    lcSqlQuery += EncodedStrings.Get(431210);
                    lcSqlQuery += EncodedStrings.Get(507206);
                    lcSqlQuery += EncodedStrings.Get(430215);
                    lcSqlQuery += EncodedStrings.Get(430713);
                    lcSqlQuery += EncodedStrings.Get(430292);
                    lcSqlQuery += EncodedStrings.Get(507097);
                    lcSqlQuery += EncodedStrings.Get(431210);
                    lcSqlQuery += EncodedStrings.Get(507206);
                    lcSqlQuery += EncodedStrings.Get(430450);
                    lcSqlQuery += EncodedStrings.Get(430713);
                    lcSqlQuery += EncodedStrings.Get(430531);
                    lcSqlQuery += EncodedStrings.Get(507259);
                    lcSqlQuery += EncodedStrings.Get(431210);
                    lcSqlQuery += EncodedStrings.Get(507206);
                    lcSqlQuery += EncodedStrings.Get(430636);
                    lcSqlQuery += EncodedStrings.Get(507380);
                    lcSqlQuery += EncodedStrings.Get(507463);
                    lcSqlQuery += EncodedStrings.Get(507554);
                    lcSqlQuery += EncodedStrings.Get(431839);
                    lcSqlQuery += EncodedStrings.Get(432041);
                    lcSqlQuery += EncodedStrings.Get(432128);
                    lcSqlQuery += EncodedStrings.Get(430713);
                    lcSqlQuery += EncodedStrings.Get(432215);
                    lcSqlQuery += EncodedStrings.Get(432316);
                    lcSqlQuery += EncodedStrings.Get(431210);
                    lcSqlQuery += EncodedStrings.Get(432395);
                    lcSqlQuery += EncodedStrings.Get(507645);
                    lcSqlQuery += EncodedStrings.Get(507781);
                    lcSqlQuery += EncodedStrings.Get(507919);
                    lcSqlQuery += EncodedStrings.Get(508049);
                    lcSqlQuery += EncodedStrings.Get(508187);
                    lcSqlQuery += EncodedStrings.Get(508317);
                    lcSqlQuery += EncodedStrings.Get(433438);
                    lcSqlQuery += EncodedStrings.Get(433501);
                    lcSqlQuery += EncodedStrings.Get(508453);
                    lcSqlQuery += EncodedStrings.Get(508540);
                    lcSqlQuery += EncodedStrings.Get(508631);
                    lcSqlQuery += EncodedStrings.Get(508750);
                    lcSqlQuery += EncodedStrings.Get(433976);
                    lcSqlQuery += EncodedStrings.Get(7948);
                    lcSqlQuery += EncodedStrings.Get(508853);
                    lcSqlQuery += EncodedStrings.Get(508991);
                    lcSqlQuery += EncodedStrings.Get(434382);
                    lcSqlQuery += EncodedStrings.Get(509133);
                    lcSqlQuery += EncodedStrings.Get(509279);
                    lcSqlQuery += EncodedStrings.Get(72423);
                    lcSqlQuery += EncodedStrings.Get(434480);
                    lcSqlQuery += EncodedStrings.Get(434543);
                    lcSqlQuery += EncodedStrings.Get(430713);
                    lcSqlQuery += EncodedStrings.Get(509336);
                    lcSqlQuery += EncodedStrings.Get(509512);
                    lcSqlQuery += EncodedStrings.Get(509627);
                    lcSqlQuery += EncodedStrings.Get(509694);
                    lcSqlQuery += EncodedStrings.Get(509840);
                    lcSqlQuery += EncodedStrings.Get(509990);
                    lcSqlQuery += EncodedStrings.Get(510093);
                    lcSqlQuery += EncodedStrings.Get(510156);
                    lcSqlQuery += EncodedStrings.Get(510300);
                    lcSqlQuery += EncodedStrings.Get(510444);
                    lcSqlQuery += EncodedStrings.Get(510588);
                    lcSqlQuery += EncodedStrings.Get(510689);
                    lcSqlQuery += EncodedStrings.Get(510768);
                    lcSqlQuery += EncodedStrings.Get(510938);
                    lcSqlQuery += EncodedStrings.Get(511090);
                    lcSqlQuery += EncodedStrings.Get(511171);
                    lcSqlQuery += EncodedStrings.Get(511341);
                    lcSqlQuery += EncodedStrings.Get(511493);
                    lcSqlQuery += EncodedStrings.Get(511566);
                    lcSqlQuery += EncodedStrings.Get(511728);
                    lcSqlQuery += EncodedStrings.Get(72423);
                    lcSqlQuery += EncodedStrings.Get(511809);
                    lcSqlQuery += EncodedStrings.Get(511880);
                    lcSqlQuery += EncodedStrings.Get(511939);
                    lcSqlQuery += EncodedStrings.Get(437125);
                    lcSqlQuery += EncodedStrings.Get(437188);
                    lcSqlQuery += EncodedStrings.Get(512175) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(437346);
                    lcSqlQuery += EncodedStrings.Get(437457);
                    lcSqlQuery += EncodedStrings.Get(437566);
                    lcSqlQuery += EncodedStrings.Get(437669);
                    lcSqlQuery += EncodedStrings.Get(512252);
                    lcSqlQuery += EncodedStrings.Get(512315) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(437894);
                    lcSqlQuery += EncodedStrings.Get(512392);
                    lcSqlQuery += EncodedStrings.Get(438134);
                    lcSqlQuery += EncodedStrings.Get(438280);
                    lcSqlQuery += EncodedStrings.Get(512517);
                    lcSqlQuery += EncodedStrings.Get(512584) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(438570);
                    lcSqlQuery += EncodedStrings.Get(512663);
                    lcSqlQuery += EncodedStrings.Get(438764);
                    lcSqlQuery += EncodedStrings.Get(438875);
                    lcSqlQuery += EncodedStrings.Get(438972);
                    lcSqlQuery += EncodedStrings.Get(14644);
                    lcSqlQuery += EncodedStrings.Get(324702);
                    lcSqlQuery += EncodedStrings.Get(14039);
                    lcSqlQuery += EncodedStrings.Get(14134);
                    lcSqlQuery += EncodedStrings.Get(14199);
                    lcSqlQuery += EncodedStrings.Get(14226);
                    lcSqlQuery += EncodedStrings.Get(14241);
                    lcSqlQuery += EncodedStrings.Get(14286);
                    lcSqlQuery += EncodedStrings.Get(14341);
                    lcSqlQuery += EncodedStrings.Get(14398);
                    lcSqlQuery += EncodedStrings.Get(14455);
                    lcSqlQuery += EncodedStrings.Get(14512) + loVelmera.gcFirmnumber + EncodedStrings.Get(14569);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode.Replace(EncodedStrings.Get(409687), EncodedStrings.Get(512746));
                    lcSqlQuery += EncodedStrings.Get(20057);
                    lcSqlQuery += EncodedStrings.Get(512775);
                    lcSqlQuery += EncodedStrings.Get(512814);
                    lcSqlQuery += EncodedStrings.Get(512851);
                    lcSqlQuery += EncodedStrings.Get(512920);
                    lcSqlQuery += EncodedStrings.Get(513027);
                    lcSqlQuery += EncodedStrings.Get(513088);
                    lcSqlQuery += EncodedStrings.Get(513215);
                    lcSqlQuery += EncodedStrings.Get(513262);
                    lcSqlQuery += EncodedStrings.Get(513307);
                    lcSqlQuery += EncodedStrings.Get(513348);
                    lcSqlQuery += EncodedStrings.Get(513397);
                    lcSqlQuery += EncodedStrings.Get(513438);
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                    Int32 lnRecords = loVelmera.moDataadapter.Fill(ids);
                }

                ids.TableName = EncodedStrings.Get(513483);
                loDataset.Tables.Add(ids);
                if (!string.IsNullOrWhiteSpace(tcClientcodefilter))
                {
                    lcClientCode = EncodedStrings.Get(513504) + tcClientcodefilter.Replace(EncodedStrings.Get(160062), EncodedStrings.Get(513549)) + EncodedStrings.Get(138991);
                }
                else if (!string.IsNullOrWhiteSpace(tcClientCode))
                {
                    lcClientCode = EncodedStrings.Get(513504) + tcClientCode + EncodedStrings.Get(138991);
                }

                ds = new DataTable();
                lcSqlQuery = string.Empty;
                {
                    lcSqlQuery += EncodedStrings.Get(513592);
                    lcSqlQuery += EncodedStrings.Get(513635);
                    lcSqlQuery += EncodedStrings.Get(513762);
                    lcSqlQuery += EncodedStrings.Get(513817) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(513894);
                    lcSqlQuery += EncodedStrings.Get(513985);
                    lcSqlQuery += EncodedStrings.Get(514096);
                    lcSqlQuery += EncodedStrings.Get(324702);
                    lcSqlQuery += EncodedStrings.Get(14039);
                    lcSqlQuery += EncodedStrings.Get(14134);
                    lcSqlQuery += EncodedStrings.Get(14199);
                    lcSqlQuery += EncodedStrings.Get(14226);
                    lcSqlQuery += EncodedStrings.Get(14241);
                    lcSqlQuery += EncodedStrings.Get(14286);
                    lcSqlQuery += EncodedStrings.Get(14341);
                    lcSqlQuery += EncodedStrings.Get(14398);
                    lcSqlQuery += EncodedStrings.Get(14455);
                    lcSqlQuery += EncodedStrings.Get(14512) + loVelmera.gcFirmnumber + EncodedStrings.Get(14569);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode.Replace(EncodedStrings.Get(514159), EncodedStrings.Get(512746));
                    lcSqlQuery += EncodedStrings.Get(20057);
                    lcSqlQuery += EncodedStrings.Get(514188);
                    lcSqlQuery += EncodedStrings.Get(514315);
                    lcSqlQuery += EncodedStrings.Get(514400);
                    lcSqlQuery += EncodedStrings.Get(514495);
                    lcSqlQuery += EncodedStrings.Get(514584);
                    lcSqlQuery += EncodedStrings.Get(514633);
                    lcSqlQuery += EncodedStrings.Get(514708);
                    lcSqlQuery += EncodedStrings.Get(514783);
                    lcSqlQuery += EncodedStrings.Get(514858);
                    lcSqlQuery += EncodedStrings.Get(514941);
                    lcSqlQuery += EncodedStrings.Get(515034);
                    lcSqlQuery += EncodedStrings.Get(515093);
                    lcSqlQuery += EncodedStrings.Get(515148);
                    lcSqlQuery += EncodedStrings.Get(515207);
                    lcSqlQuery += EncodedStrings.Get(515262);
                    lcSqlQuery += EncodedStrings.Get(515351);
                    lcSqlQuery += EncodedStrings.Get(515434);
                    lcSqlQuery += EncodedStrings.Get(515507);
                    lcSqlQuery += EncodedStrings.Get(515584);
                    lcSqlQuery += EncodedStrings.Get(515613);
                    lcSqlQuery += EncodedStrings.Get(515795);
                    lcSqlQuery += EncodedStrings.Get(358700);
                    lcSqlQuery += EncodedStrings.Get(515959);
                    lcSqlQuery += EncodedStrings.Get(515998);
                    lcSqlQuery += EncodedStrings.Get(515584);
                    lcSqlQuery += EncodedStrings.Get(516049);
                    lcSqlQuery += EncodedStrings.Get(516237);
                    lcSqlQuery += EncodedStrings.Get(358700);
                    lcSqlQuery += EncodedStrings.Get(158177);
                    lcSqlQuery += EncodedStrings.Get(516411);
                    lcSqlQuery += EncodedStrings.Get(516456);
                    lcSqlQuery += EncodedStrings.Get(516497);
                    lcSqlQuery += EncodedStrings.Get(516544);
                    lcSqlQuery += EncodedStrings.Get(516585);
                    lcSqlQuery += EncodedStrings.Get(516624);
                    lcSqlQuery += EncodedStrings.Get(516681);
                    lcSqlQuery += EncodedStrings.Get(516724);
                    lcSqlQuery += EncodedStrings.Get(516769);
                    lcSqlQuery += EncodedStrings.Get(515584);
                    lcSqlQuery += EncodedStrings.Get(516816);
                    lcSqlQuery += EncodedStrings.Get(517008);
                    lcSqlQuery += EncodedStrings.Get(517075);
                    lcSqlQuery += EncodedStrings.Get(517267);
                    lcSqlQuery += EncodedStrings.Get(153978);
                    lcSqlQuery += EncodedStrings.Get(517336);
                    lcSqlQuery += EncodedStrings.Get(517373);
                    lcSqlQuery += EncodedStrings.Get(517412);
                    lcSqlQuery += EncodedStrings.Get(517449);
                    lcSqlQuery += EncodedStrings.Get(517516);
                    lcSqlQuery += EncodedStrings.Get(517623);
                    lcSqlQuery += EncodedStrings.Get(517726);
                    lcSqlQuery += EncodedStrings.Get(517847);
                    lcSqlQuery += EncodedStrings.Get(517910) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(517977);
                    lcSqlQuery += EncodedStrings.Get(518098);
                    lcSqlQuery += EncodedStrings.Get(518236);
                    lcSqlQuery += EncodedStrings.Get(518349);
                    lcSqlQuery += EncodedStrings.Get(518436);
                    lcSqlQuery += EncodedStrings.Get(518521);
                    lcSqlQuery += EncodedStrings.Get(518600);
                    lcSqlQuery += EncodedStrings.Get(518663);
                    lcSqlQuery += EncodedStrings.Get(518768);
                    lcSqlQuery += EncodedStrings.Get(518865);
                    lcSqlQuery += EncodedStrings.Get(518984);
                    lcSqlQuery += EncodedStrings.Get(519118);
                    lcSqlQuery += EncodedStrings.Get(519243);
                    lcSqlQuery += EncodedStrings.Get(519310);
                    lcSqlQuery += EncodedStrings.Get(519417);
                    lcSqlQuery += EncodedStrings.Get(519516);
                    lcSqlQuery += EncodedStrings.Get(519609);
                    lcSqlQuery += EncodedStrings.Get(519710);
                    lcSqlQuery += EncodedStrings.Get(519795);
                    lcSqlQuery += EncodedStrings.Get(519888) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(519945);
                    lcSqlQuery += EncodedStrings.Get(520016);
                    lcSqlQuery += EncodedStrings.Get(520133);
                    lcSqlQuery += EncodedStrings.Get(520285) + loVelmera.gcFirmnumber + EncodedStrings.Get(386);
                    lcSqlQuery += EncodedStrings.Get(520344) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(520415) + tdEndDate.ToString(EncodedStrings.Get(2174)) + EncodedStrings.Get(382255);
                    lcSqlQuery += EncodedStrings.Get(13528) + lcClientCode + EncodedStrings.Get(13528) + tcSaudaMainstring + EncodedStrings.Get(13528) + tcSaudatSubstring;
                    lcSqlQuery += EncodedStrings.Get(520494);
                    lcSqlQuery += EncodedStrings.Get(520561);
                    lcSqlQuery += EncodedStrings.Get(520632);
                    lcSqlQuery += EncodedStrings.Get(520691);
                    lcSqlQuery += EncodedStrings.Get(520750);
                    lcSqlQuery += EncodedStrings.Get(520821);
                    lcSqlQuery += EncodedStrings.Get(520884);
                    lcSqlQuery += EncodedStrings.Get(520951);
                    lcSqlQuery += EncodedStrings.Get(520988);
                    lcSqlQuery += EncodedStrings.Get(521168);
                    lcSqlQuery += EncodedStrings.Get(521239);
                    lcSqlQuery += EncodedStrings.Get(521282);
                    lcSqlQuery += EncodedStrings.Get(521333);
                    lcSqlQuery += EncodedStrings.Get(521370);
                    lcSqlQuery += EncodedStrings.Get(521429);
                    lcSqlQuery += EncodedStrings.Get(521498);
                    lcSqlQuery += EncodedStrings.Get(521561);
                    lcSqlQuery += EncodedStrings.Get(521622);
                    lcSqlQuery += EncodedStrings.Get(521707);
                    lcSqlQuery += EncodedStrings.Get(521778);
                    lcSqlQuery += EncodedStrings.Get(521839);
                    loVelmera.moDataadapter = new OracleDataAdapter(lcSqlQuery, loVelmera.gcConn);
                    Int32 lnRecords = loVelmera.moDataadapter.Fill(ds);
                }

                ds.TableName = EncodedStrings.Get(522011);
                loDataset.Tables.Add(ds);

                {
                    var withBlock = loVelmera;
                    withBlock.gcErrormessage = EncodedStrings.Get(13626) + loDataset.Tables[0].Rows.Count.ToString();
                }

                if (loVelmera.gcConn.State == ConnectionState.Open)
                {
                    loVelmera.gcConn.Close();
                }

                lcSqlQuery = null;

                return loDataset;
            }
            catch (Exception ex)
            {
                System.Int32 pnErrLine = 0;
                if (System.Text.RegularExpressions.Regex.IsMatch(ex.StackTrace, EncodedStrings.Get(13633)))
                {
                    if (System.Text.RegularExpressions.Regex.Match(ex.StackTrace, EncodedStrings.Get(13633)).Index > 0)
                    {
                        pnErrLine = Convert.ToInt32(ex.StackTrace.Substring(ex.StackTrace.IndexOf(EncodedStrings.Get(13644), 0) + 6));
                    }
                }

                {
                    var withBlock = loVelmera;
                    withBlock.gcErrormessage = EncodedStrings.Get(13657) + ex.Message + Environment.NewLine + EncodedStrings.Get(13704) + MethodBase.GetCurrentMethod().Name + EncodedStrings.Get(13723) + pnErrLine.ToString();
                    if (loVelmera.gcConn.State == ConnectionState.Open)
                    {
                        loVelmera.gcConn.Close();
                    }

                    loVelmera.WriteToErrorLog(MethodBase.GetCurrentMethod().Name, ex.StackTrace, loVelmera.gcErrormessage, loVelmera.gcFirmnumber, loVelmera.gcUserid + loVelmera.gcLoginipaddress, lcSqlQuery);
                }

                return null;
            }
            finally
            {
                {
                    var withBlock = loVelmera;
                    if (withBlock.moDataadapter != null)
                    {
                        withBlock.moDataadapter.Dispose();
                        withBlock.moDataadapter = null;
                    }

                    if (withBlock.gcConn != null)
                    {
                        withBlock.gcConn.Dispose();
                        withBlock.gcConn = null;
                    }
                }
            }
        }
    }
};
