using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ElraRex
{
    /// <summary>
    /// Settings file helpers: key=value lines under [section], as the Windows profile functions
    /// read and write them.
    /// </summary>
    internal class gfunct
    {
        /// <summary>
        /// The value of key under [section], or "" when the file, section or key is missing.
        /// </summary>
        public static string ReadINI(string strSection, string strKey, string strFileName)
        {
            StringBuilder sbValue = new StringBuilder(1024);
            ReadFile.GetPrivateProfileString(strSection, strKey, "", sbValue, 1024, strFileName);
            return sbValue.ToString();
        }

        /// <summary>
        /// Sets key=value under [section]. The key is added at the end of its section, and the
        /// section at the end of the file, when missing; every other line is kept.
        /// </summary>
        public static void WriteINI(string strSection, string strKey, string strValue, string strFileName)
        {
            string[] fileLines = ReadFile.ReadLines(strFileName);
            List<string> lines = new List<string>(fileLines);
            string strLine = strKey + "=" + strValue;
            int nLine = ReadFile.FindKey(fileLines, strSection, strKey);
            int nSection = ReadFile.FindSection(fileLines, strSection);
            if (nLine >= 0)
            {
                lines[nLine] = strLine;
            }
            else if (nSection >= 0)
            {
                // After the section's last non-blank line, before the next section.
                int nInsert = nSection + 1;
                for (int i = nSection + 1; i < lines.Count && lines[i].Trim().StartsWith("[") == false; i++)
                {
                    if (lines[i].Trim().Length != 0)
                    {
                        nInsert = i + 1;
                    }
                }

                lines.Insert(nInsert, strLine);
            }
            else
            {
                lines.Add("[" + strSection + "]");
                lines.Add(strLine);
            }

            File.WriteAllLines(strFileName, lines.ToArray());
        }
    }
}
