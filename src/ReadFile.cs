using System;
using System.IO;
using System.Text;

namespace ElraRex
{
    /// <summary>
    /// Reads INI files with the Windows profile function's signature, in managed code so that it
    /// also runs where kernel32 is not there.
    /// </summary>
    internal class ReadFile
    {
        /// <summary>
        /// Copies the value of key under [section] into lpReturnedString, at most nSize - 1
        /// characters, and returns the number copied. A missing file, section or key gives
        /// lpDefault. Section and key names are compared without case, and the value is trimmed.
        /// </summary>
        public static int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName)
        {
            string strValue = lpDefault ?? "";
            string[] lines = ReadLines(lpFileName);
            int nLine = FindKey(lines, lpAppName, lpKeyName);
            if (nLine >= 0)
            {
                strValue = lines[nLine].Substring(lines[nLine].IndexOf('=') + 1).Trim();
            }

            if (nSize > 0 && strValue.Length > nSize - 1)
            {
                strValue = strValue.Substring(0, nSize - 1);
            }

            lpReturnedString.Length = 0;
            lpReturnedString.Append(strValue);
            return strValue.Length;
        }

        /// <summary>
        /// The file's lines, or none when the file is missing.
        /// </summary>
        public static string[] ReadLines(string strFileName)
        {
            if (File.Exists(strFileName) == false)
            {
                return new string[0];
            }

            return File.ReadAllLines(strFileName);
        }

        /// <summary>
        /// The line of [section] that holds the section's header, or -1.
        /// </summary>
        public static int FindSection(string[] lines, string strSection)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                string strLine = lines[i].Trim();
                if (strLine.StartsWith("[") && strLine.EndsWith("]")
                    && string.Compare(strLine.Substring(1, strLine.Length - 2).Trim(), strSection, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The line that holds key=value under [section], or -1.
        /// </summary>
        public static int FindKey(string[] lines, string strSection, string strKey)
        {
            int nSection = FindSection(lines, strSection);
            if (nSection < 0)
            {
                return -1;
            }

            for (int i = nSection + 1; i < lines.Length; i++)
            {
                string strLine = lines[i].Trim();
                if (strLine.StartsWith("["))
                {
                    break;
                }

                int nEqual = strLine.IndexOf('=');
                if (nEqual > 0 && string.Compare(strLine.Substring(0, nEqual).Trim(), strKey, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
