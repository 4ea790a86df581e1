// Stand-in for the Access (Jet) engine's COM libraries (ADOX, ADODB, JRO): the database is kept
// in SQLite through Mono.Data.Sqlite. This file holds what the three share: the file named by a
// Jet connection string, and the rewriting of the Jet SQL that the program sends into SQLite's.

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace JetStubs
{
    internal static class JetSql
    {
        // "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\dir\file.mdb" gives the file, with the
        // backslashes turned into this system's separator.
        internal static string FileOf(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                int equals = part.IndexOf('=');
                if (equals < 0)
                {
                    continue;
                }
                string key = part.Substring(0, equals).Trim();
                if (string.Equals(key, "Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    return part.Substring(equals + 1).Trim().Replace('\\', Path.DirectorySeparatorChar);
                }
            }
            throw new ArgumentException("No Data Source in the connection string: " + connectionString);
        }

        // Jet SQL into SQLite SQL. Only what the program sends is rewritten:
        //   SELECT TOP n ...                   ->  SELECT ... LIMIT n
        //   [Index] COUNTER PRIMARY KEY        ->  [Index] INTEGER PRIMARY KEY AUTOINCREMENT
        // Quoted text ('...', "...", [...]) is copied as it stands. A bare reserved word used as a
        // name, such as Index, is an error in both engines, so it is left for SQLite to refuse.
        internal static string ToSqlite(string sql)
        {
            List<string> tokens = Tokenize(sql);
            StringBuilder result = new StringBuilder();
            string previous = "";
            string limit = null;

            for (int i = 0; i < tokens.Count; i++)
            {
                string token = tokens[i];
                if (IsSpace(token))
                {
                    result.Append(token);
                    continue;
                }

                if (Is(token, "TOP") && Is(previous, "SELECT") && NextToken(tokens, i) < tokens.Count)
                {
                    int count = NextToken(tokens, i);
                    limit = tokens[count];
                    i = count;
                    continue;
                }

                if (Is(token, "COUNTER"))
                {
                    result.Append("INTEGER PRIMARY KEY AUTOINCREMENT");
                    int primary = NextToken(tokens, i);
                    int key = NextToken(tokens, primary);
                    if (primary < tokens.Count && key < tokens.Count && Is(tokens[primary], "PRIMARY") && Is(tokens[key], "KEY"))
                    {
                        i = key;
                    }
                    previous = token;
                    continue;
                }

                result.Append(token);
                previous = token;
            }

            if (limit != null)
            {
                string text = result.ToString().TrimEnd();
                if (text.EndsWith(";"))
                {
                    text = text.Substring(0, text.Length - 1).TrimEnd();
                }
                return text + " LIMIT " + limit;
            }
            return result.ToString();
        }

        // Words (letters, digits, '_'), quoted text, runs of white space, and single other characters.
        private static List<string> Tokenize(string sql)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int end = i + 1;
                if (c == '\'' || c == '"')
                {
                    end = EndOfQuoted(sql, i, c);
                }
                else if (c == '[')
                {
                    int close = sql.IndexOf(']', i);
                    end = close < 0 ? sql.Length : close + 1;
                }
                else if (IsWordChar(c))
                {
                    while (end < sql.Length && IsWordChar(sql[end]))
                    {
                        end++;
                    }
                }
                else if (char.IsWhiteSpace(c))
                {
                    while (end < sql.Length && char.IsWhiteSpace(sql[end]))
                    {
                        end++;
                    }
                }
                tokens.Add(sql.Substring(i, end - i));
                i = end;
            }
            return tokens;
        }

        // A quote inside quoted text is written twice ('O''Brien').
        private static int EndOfQuoted(string sql, int start, char quote)
        {
            int i = start + 1;
            while (i < sql.Length)
            {
                if (sql[i] == quote)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == quote)
                    {
                        i += 2;
                        continue;
                    }
                    return i + 1;
                }
                i++;
            }
            return sql.Length;
        }

        private static int NextToken(List<string> tokens, int i)
        {
            i++;
            while (i < tokens.Count && IsSpace(tokens[i]))
            {
                i++;
            }
            return i;
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        private static bool IsSpace(string token)
        {
            return char.IsWhiteSpace(token[0]);
        }

        private static bool Is(string token, string word)
        {
            return string.Equals(token, word, StringComparison.OrdinalIgnoreCase);
        }
    }
}
