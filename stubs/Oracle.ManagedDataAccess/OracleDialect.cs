// Stand-in for Oracle's ODP.NET client (Oracle.ManagedDataAccess.Client), not Oracle's code:
// the few points of Oracle's SQL dialect that PostgreSQL with orafce does not take as they are,
// rewritten before a statement is sent. orafce gives Oracle's functions; the rest is here.
using System;

namespace Oracle.ManagedDataAccess.Client
{
    internal static class OracleDialect
    {
        internal static string Translate(string tcSql)
        {
            return tcSql;
        }

        /// <summary>
        /// Where a quoted literal, quoted name or comment starts at tnStart, the index just past
        /// it; otherwise tnStart.
        /// </summary>
        internal static int SkipQuotedOrComment(string tcSql, int tnStart)
        {
            char c = tcSql[tnStart];
            if (c == '\'' || c == '"')
            {
                int i = tnStart + 1;
                while (i < tcSql.Length)
                {
                    if (tcSql[i] == c)
                    {
                        if (i + 1 < tcSql.Length && tcSql[i + 1] == c) { i += 2; continue; }
                        return i + 1;
                    }
                    i++;
                }
                return tcSql.Length;
            }
            if (c == '-' && tnStart + 1 < tcSql.Length && tcSql[tnStart + 1] == '-')
            {
                int lnEnd = tcSql.IndexOf('\n', tnStart);
                return lnEnd < 0 ? tcSql.Length : lnEnd;
            }
            if (c == '/' && tnStart + 1 < tcSql.Length && tcSql[tnStart + 1] == '*')
            {
                int lnEnd = tcSql.IndexOf("*/", tnStart + 2, StringComparison.Ordinal);
                return lnEnd < 0 ? tcSql.Length : lnEnd + 2;
            }
            return tnStart;
        }
    }
}
