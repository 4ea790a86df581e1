/*
 * Builds the path of Program_Settings.txt inside the application's startup folder.
 */
using System.Windows.Forms;

namespace ElraRex
{
    internal class Class_Setting
    {
        public Class_Setting()
        { }

        public static string textfile = Application.StartupPath + "\\" + "Program_Settings.txt";
    }
}
