using System;
using System.Windows.Forms;
using GarnoNix.SqlServer;

namespace GarnoNix.Scribe
{
    static class Program
    {
        /// <summary>
        /// The main entry point of the program. The diagnostic log is closed once the main window
        /// has closed.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
            Diagnostic.Close();
        }
    }
}
