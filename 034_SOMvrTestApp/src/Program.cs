/*
 * Sets up the application context and settings, initializes the library, runs MainForm's message
 * loop, and finalizes the library after that form closes.
 */
using System;
using System.Windows.Forms;
using MultiViewRegistration;
using Tools;
using SO_Reflection;
using BelvoVex;

namespace SO.MvrTestApp
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            SO_App.Current = new SO_ActivityApp((FolderPath)null);
            Settings.getInstance();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Library.InitializeLibrary();

                Application.Run(new MainForm());

            Library.FinalizeLibrary();
        }
    }
}
