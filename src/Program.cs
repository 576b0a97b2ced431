/*
 * Starts the application: it turns on JIT startup profiling with a fixed profile folder and file,
 * sets up visual styles, then runs the main form until it closes.
 */
using System;
using System.Runtime;
using System.Windows.Forms;

namespace Screener
{
    sealed class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            ProfileOptimization.SetProfileRoot(@"C:\MyAppFolder");
            ProfileOptimization.StartProfile("Startup.Profile");
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }

    }
}
