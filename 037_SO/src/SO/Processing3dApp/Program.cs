/*
 * Entry point that logs startup details and scans the command-line arguments. When an argument
 * ends in .PCD, it runs that processing chain directly and reports progress through a file. A
 * PPID:<id> argument sets up an AutoExitHandler whose callback exits the application, and Finish
 * is called on it after the chain step. Any exception is shown in a message box and gives exit
 * code 1.
 */
using System;
using System.Windows.Forms;
using SO_Reflection;
using BelvoVex;
using MelbeRix;
using Tools;
using SO.Version;
using System.Diagnostics;

namespace SO.Processing3dApp
{
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			var app = new AlneVikApp((FolderPath)null);

			SO_Reflection.SO_App.Current = app;

			Settings settings = Settings.getInstance();
			Logger log = Logger.GetLogger("Startup");
			string vers = VersionProvider.GetCompleteInternalVersionString();
			vers = vers.Replace("/", "_");
			log.Info("Activity version      : [" + vers + "]");
			log.Info("Configuration         : [RELEASE]");
			log.Info("Process name          : [" + Process.GetCurrentProcess().ProcessName + "]");
			log.Info(string.Format("Process ID            : [{0}]", Process.GetCurrentProcess().Id));
			log.Info("CmdLine               : [" + Environment.CommandLine + "]");
			try
			{
				AutoExitHandler autoExitHandler = null;
				for (int i = 0; i < args.Length; ++i)
				{
					if (args[i].StartsWith("PPID:"))
					{
						// Substring(5) drops the five-character "PPID:" prefix, so "PPID:4242"
						// gives 4242; a non-numeric rest makes int.Parse throw, which leads to
						// exit code 1.
						int parentProcId = int.Parse(args[i].Substring(5));
						log.Info(string.Format("SO_Proc parent process ID: {0}", parentProcId));
						autoExitHandler = new AutoExitHandler(parentProcId, () =>
						{
							Application.Exit();
							Environment.Exit(0);
						});
					}
				}

				string processingChainFile = string.Empty;
				for (int i = 0; i < args.Length; ++i)
				{
					// The match ignores case, and if several arguments match, the last one wins.
					if (args[i].ToUpperInvariant().EndsWith(".PCD"))
					{
						processingChainFile = args[i];
					}
				}
				// Runs after the chain file is chosen so the message can name it; the name is
				// empty when no .PCD argument was given.
				for (int i = 0; i < args.Length; ++i)
				{
					if (args[i].ToUpperInvariant().StartsWith("SHOWSTARTUPMESSAGEBOX"))
					{
						MessageBox.Show("Loading chain description file " + processingChainFile + " and then start");
					}
				}

				if (!string.IsNullOrEmpty(processingChainFile))
				{
					var proc = new Processor(false);
					proc.ChainExecuter.reportProgressViaFile(true);
					proc.LoadChain(processingChainFile);
					proc.Execute();
				}

				autoExitHandler?.Finish();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Program crashed with Exception: " + ex.Message + " - Trace" + ex.StackTrace);
				return 1;
			}

			// The exit code is 0 when no exception was caught.
			return 0;
		}
	}
}
