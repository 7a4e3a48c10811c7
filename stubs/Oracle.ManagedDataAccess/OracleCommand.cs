// Stand-in for Oracle's ODP.NET client (Oracle.ManagedDataAccess.Client), not Oracle's code:
// a command runs on PostgreSQL through Npgsql. Oracle's ":name" binds become positional
// parameters, by name when BindByName is on and by position otherwise; with ArrayBindCount set,
// the statement runs once per array element.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleCommand : IDisposable
    {
        public OracleCommand()
        {
        }

        public OracleCommand(string cmdText, OracleConnection conn)
        {
            CommandText = cmdText;
            Connection = conn;
        }

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public OracleConnection Connection { get; set; }
        public OracleTransaction Transaction { get; set; }
        public bool BindByName { get; set; }
        public int ArrayBindCount { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        /// <summary>
        /// With ArrayBindCount set, this stub sends one PostgreSQL statement per array element and
        /// adds up their row counts, where ODP.NET sends the arrays in one execution. Parameter
        /// Direction is never read, so an output parameter keeps its value, unlike ODP.NET, which
        /// fills output values after execution.
        /// </summary>
        public int ExecuteNonQuery()
        {
            if (ArrayBindCount <= 0)
            {
                using (NpgsqlCommand loCommand = ToNpgsql(-1))
                    return loCommand.ExecuteNonQuery();
            }
            int lnRows = 0;
            for (int i = 0; i < ArrayBindCount; i++)
            {
                using (NpgsqlCommand loCommand = ToNpgsql(i))
                    lnRows += loCommand.ExecuteNonQuery();
            }
            return lnRows;
        }

        /// <summary>
        /// The PostgreSQL command for this statement; tnArrayIndex picks the element of each
        /// array-bound value (-1: no array binding).
        /// </summary>
        internal NpgsqlCommand ToNpgsql(int tnArrayIndex)
        {
            List<OracleParameter> laBound = new List<OracleParameter>();
            string lcSql = ReplaceBinds(OracleDialect.Translate(CommandText), laBound);
            NpgsqlCommand loCommand = new NpgsqlCommand(lcSql, Connection.Inner, (Transaction ?? Connection.Current)?.Inner);
            foreach (OracleParameter loParameter in laBound)
            {
                object loValue = loParameter.Value;
                if (tnArrayIndex >= 0 && loValue is Array laValues && !(loValue is byte[]))
                    loValue = laValues.GetValue(tnArrayIndex);
                NpgsqlParameter loTarget = new NpgsqlParameter { Value = loValue ?? DBNull.Value };
                if (loParameter.OracleDbType != null || loValue is string || loValue == null || loValue is DBNull)
                {
                    // Sent untyped, so PostgreSQL converts the text to the type the statement wants,
                    // as Oracle converts a character bind.
                    loTarget.NpgsqlDbType = NpgsqlDbType.Unknown;
                    if (loValue != null && !(loValue is DBNull))
                        loTarget.Value = Convert.ToString(loValue, System.Globalization.CultureInfo.InvariantCulture);
                }
                loCommand.Parameters.Add(loTarget);
            }
            return loCommand;
        }

        private string ReplaceBinds(string tcSql, List<OracleParameter> taBound)
        {
            StringBuilder loOut = new StringBuilder();
            Dictionary<string, int> loByName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            int lnOccurrence = 0;
            int i = 0;
            while (i < tcSql.Length)
            {
                char c = tcSql[i];
                int lnSkip = OracleDialect.SkipQuotedOrComment(tcSql, i);
                if (lnSkip > i)
                {
                    loOut.Append(tcSql, i, lnSkip - i);
                    i = lnSkip;
                    continue;
                }
                bool llBind = c == ':' && i + 1 < tcSql.Length && (char.IsLetterOrDigit(tcSql[i + 1]) || tcSql[i + 1] == '_')
                    && (i == 0 || tcSql[i - 1] != ':');
                if (!llBind)
                {
                    loOut.Append(c);
                    i++;
                    continue;
                }
                int lnEnd = i + 1;
                while (lnEnd < tcSql.Length && (char.IsLetterOrDigit(tcSql[lnEnd]) || tcSql[lnEnd] == '_' || tcSql[lnEnd] == '$' || tcSql[lnEnd] == '#'))
                    lnEnd++;
                string lcName = tcSql.Substring(i + 1, lnEnd - i - 1);
                OracleParameter loParameter;
                if (BindByName)
                    loParameter = Parameters.Find(p => string.Equals(p.ParameterName.TrimStart(':'), lcName, StringComparison.OrdinalIgnoreCase));
                else
                    loParameter = lnOccurrence < Parameters.Count ? Parameters[lnOccurrence] : null;
                lnOccurrence++;
                // This stub throws InvalidOperationException carrying the ORA-01008 text, where
                // ODP.NET raises an OracleException.
                if (loParameter == null)
                    throw new InvalidOperationException("ORA-01008: not all variables bound (" + lcName + ")");
                // By name, a repeated placeholder reuses its position; by position, each is new.
                if (!BindByName || !loByName.TryGetValue(lcName, out int lnPosition))
                {
                    taBound.Add(loParameter);
                    lnPosition = taBound.Count;
                    loByName[lcName] = lnPosition;
                }
                loOut.Append('$').Append(lnPosition);
                i = lnEnd;
            }
            return loOut.ToString();
        }

        /// <summary>
        /// Does nothing in this stub; ODP.NET's OracleCommand releases its resources on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class OracleDataAdapter : IDisposable
    {
        public OracleDataAdapter(string selectCommandText, OracleConnection selectConnection)
        {
            SelectCommand = new OracleCommand(selectCommandText, selectConnection);
        }

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public OracleCommand SelectCommand { get; set; }

        public int Fill(DataTable dataTable)
        {
            using (NpgsqlDataAdapter loAdapter = new NpgsqlDataAdapter(SelectCommand.ToNpgsql(-1)))
                return loAdapter.Fill(dataTable);
        }

        public int Fill(DataSet dataSet)
        {
            using (NpgsqlDataAdapter loAdapter = new NpgsqlDataAdapter(SelectCommand.ToNpgsql(-1)))
                return loAdapter.Fill(dataSet);
        }

        /// <summary>
        /// Empty here, like the command's Dispose; ODP.NET's adapter releases its resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
