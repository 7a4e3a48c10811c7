// Stand-in for Oracle's ODP.NET client (Oracle.ManagedDataAccess.Client), not Oracle's code:
// the few points of Oracle's SQL dialect that PostgreSQL with orafce does not take as they are,
// rewritten before a statement is sent. orafce gives Oracle's functions; the rest is here.
using System;
using System.Collections.Generic;
using System.Text;

namespace Oracle.ManagedDataAccess.Client
{
    internal static class OracleDialect
    {
        // Words that end a FROM clause at their own depth.
        private static readonly HashSet<string> gaFromEnds = new HashSet<string>
        {
            "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "INTERSECT", "MINUS", "EXCEPT", "CONNECT", "START",
            "SELECT", "FETCH", "LIMIT", "OFFSET", "FOR", "WINDOW"
        };

        // Words that can follow a subquery in FROM where no alias is given.
        private static readonly HashSet<string> gaNoAlias = new HashSet<string>(gaFromEnds)
        {
            "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "NATURAL", "ON", "USING"
        };

        internal static string Translate(string tcSql)
        {
            return string.IsNullOrEmpty(tcSql) ? tcSql : AliasDerivedTables(tcSql);
        }

        /// <summary>
        /// Oracle takes a subquery in FROM without an alias; PostgreSQL 15 does not, so each such
        /// subquery gets one.
        /// </summary>
        private static string AliasDerivedTables(string tcSql)
        {
            List<int> laInsertAt = new List<int>();
            Stack<bool[]> laFrames = new Stack<bool[]>(); // per parenthesis: { in FROM, is a derived table }
            laFrames.Push(new bool[2]);
            string lcLast = "";
            int i = 0;
            while (i < tcSql.Length)
            {
                int lnSkip = SkipQuotedOrComment(tcSql, i);
                if (lnSkip > i) { i = lnSkip; lcLast = "'"; continue; }
                char c = tcSql[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (IsWordChar(c))
                {
                    int lnEnd = i;
                    while (lnEnd < tcSql.Length && IsWordChar(tcSql[lnEnd])) lnEnd++;
                    lcLast = tcSql.Substring(i, lnEnd - i).ToUpperInvariant();
                    if (lcLast == "FROM") laFrames.Peek()[0] = true;
                    else if (gaFromEnds.Contains(lcLast)) laFrames.Peek()[0] = false;
                    i = lnEnd;
                    continue;
                }
                if (c == '(')
                {
                    bool llAfterFrom = lcLast == "FROM" || lcLast == "JOIN" || (lcLast == "," && laFrames.Peek()[0]);
                    string lcNext = NextWord(tcSql, i + 1, out _);
                    laFrames.Push(new[] { false, llAfterFrom && (lcNext == "SELECT" || lcNext == "WITH") });
                    lcLast = "(";
                }
                else if (c == ')')
                {
                    bool[] laFrame = laFrames.Count > 1 ? laFrames.Pop() : new bool[2];
                    if (laFrame[1])
                    {
                        string lcNext = NextWord(tcSql, i + 1, out char lcNextChar);
                        if (lcNext == "" ? lcNextChar == '\0' || lcNextChar == ',' || lcNextChar == ')' || lcNextChar == ';' : gaNoAlias.Contains(lcNext))
                            laInsertAt.Add(i + 1);
                    }
                    lcLast = ")";
                }
                else
                    lcLast = c.ToString();
                i++;
            }
            StringBuilder loOut = new StringBuilder(tcSql);
            for (int k = laInsertAt.Count - 1; k >= 0; k--)
                loOut.Insert(laInsertAt[k], " ora_subquery" + (k + 1) + " ");
            return loOut.ToString();
        }

        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#' || c == '.';

        /// <summary>The word that comes next from tnStart (upper case), or "" and the next sign.</summary>
        private static string NextWord(string tcSql, int tnStart, out char tcNextChar)
        {
            int i = tnStart;
            while (i < tcSql.Length)
            {
                int lnSkip = SkipQuotedOrComment(tcSql, i);
                if (lnSkip > i && tcSql[i] != '\'' && tcSql[i] != '"') { i = lnSkip; continue; }
                if (!char.IsWhiteSpace(tcSql[i])) break;
                i++;
            }
            tcNextChar = i < tcSql.Length ? tcSql[i] : '\0';
            int lnEnd = i;
            while (lnEnd < tcSql.Length && IsWordChar(tcSql[lnEnd])) lnEnd++;
            return tcSql.Substring(i, lnEnd - i).ToUpperInvariant();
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
