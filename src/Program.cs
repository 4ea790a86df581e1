/*
 * Starts the Windows Forms application with visual styles and runs Form1 as the main window until
 * it is closed.
 */
using System;
using System.Windows.Forms;

namespace ElraRex
{
    /// <summary>
    /// 프로그램 진입점(Main).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
