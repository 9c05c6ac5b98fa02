/*
 * Tests the automation layer: how command-line arguments map to a CliCommand, how a
 * ProjectCommunicator listening on loopback passes a dental project sent by SocketSender to its
 * client, how a listener behaves when stopped right after starting, how a reply goes out on an
 * accepted socket, and how DentalProjectExecutor refuses an assignment that fails its schema. The
 * Client double records the dental project path and any logged errors, and it sets an event so
 * that the test thread can wait for the hand-off instead of polling.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Automation;
using BelvoVex;
using JalviRa;
using Xunit;

namespace Activity.Tests.Automation
{
	public class AutomationTests
	{
		/// <summary>Records what the communicator hands on, like the main window does.</summary>
		private sealed class Client : IAutomationClient, SO.SocketCommunication.ISocketCommunicationClient
		{
			/// <summary>
			/// Set by PerformDentalProject; the loopback test waits on it for up to 5000 ms.
			/// </summary>
			public readonly ManualResetEventSlim Received = new ManualResetEventSlim(false);
			public FilePath DentalProject;
			/// <summary>
			/// Each logged error message is appended here; the text is used as the assertion
			/// message, so a failed wait shows what the communicator logged.
			/// </summary>
			public string Errors = "";

			public bool IsProjectDefined => false;
			public string ProjectName => null;
			public FolderPath PathToProject => null;
			public void PerformDentalProject(FilePath pathToDentalProject, string multiDiePluginName) { DentalProject = pathToDentalProject; Received.Set(); }
			public void PerformNorviZaProject(NorviZaProjectAssignment projectToPerform) { }
			public void PerformSelnoTiaProject(SelnoTiaProjectAssignment projectToPerform) { }
			public void PerformProjectFolderProject(ProjectFolderProjectAssignment projectToPerform) { }
			public void LogMessage(string messageToLog) { }
			public void LogError(string errorMessageToLog, Exception e) { Errors += errorMessageToLog; }
			public bool AreScannerAxesCalibrated() => true;
			public bool RestoreFromStandBy() => true;
		}

		[Theory]
		[InlineData(new[] { "Activity.exe" }, CliCommand.None)]
		[InlineData(new[] { "Activity.exe", "-beginstandby" }, CliCommand.PerformStandby)]
		[InlineData(new[] { "Activity.exe", "/tmp/case.dentalProject" }, CliCommand.ExecuteDentalProject)]
		[InlineData(new[] { "Activity.exe", "/tmp/case.sop" }, CliCommand.ExecuteSelnoTiaProject)]
		[InlineData(new[] { "Activity.exe", "--project-dir", "/tmp/case", "--patient-name", "Doe" }, CliCommand.ExecuteFolderBasedProject)]
		[InlineData(new[] { "Activity.exe", "/tmp/case/", "42 - Doe" }, CliCommand.ExecuteNorviZaProject)]
		[InlineData(new[] { "Activity.exe", "nonsense" }, CliCommand.Unknown)]
		public void CommandLineFormsAreRecognized(string[] args, CliCommand expected)
		{
			// For example, a folder path ending in a slash followed by "42 - Doe" is expected to
			// be read as a NorviZa project, and an argument that matches no known form gives
			// Unknown.
			Assert.Equal(expected, CliCommandDeterminator.recognizeCommandFromCommandLineArguments(args));
		}

		/// <summary>A loopback port that was free a moment ago.</summary>
		internal static int FreeLoopbackPort()
		{
			// Port 0 lets the OS pick a free port. The port is released again by Stop, so nothing
			// keeps another socket from taking it before the test binds it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		[Fact]
		public void DentalProjectSentOverLoopbackReachesTheClient()
		{
			int port = FreeLoopbackPort();

			if (SO_Reflection.SO_App.Current == null)
				new SO_Reflection.SO_ActivityApp(new FolderPath(Path.GetTempPath()));
			var client = new Client();
			using (IDisposable communicator = new ProjectCommunicator("127.0.0.1", port, client))
			{
				((ProjectCommunicator)communicator).Start();
				// Polls IsListening up to 100 times at 20 ms intervals, about 2 s, so that the
				// send does not come before the listener is up. If it never starts listening, the
				// loop just ends and the wait below fails.
				for (int i = 0; i < 100 && !((ProjectCommunicator)communicator).IsListening; i++)
					Thread.Sleep(20);

				string path = Path.Combine(Path.GetTempPath(), "case.dentalProject");
				// The PathToProject element carries the path that the client must receive; it is
				// compared with DentalProject.Path below.
				new SocketSender(client).Send(new IPEndPoint(IPAddress.Loopback, port),
					"<DentalProject><DentalProjectAssignment><PathToProject>" + path + "</PathToProject><MultiDiePluginName>0</MultiDiePluginName></DentalProjectAssignment></DentalProject>",
					new UTF8Encoding());

				Assert.True(client.Received.Wait(5000), client.Errors);
				Assert.Equal(path, client.DentalProject.Path);
			}
		}

		[Fact]
		public void StandbyListenerStoppedRightAfterItsStartEnds()
		{
			int port = FreeLoopbackPort();
			// Repeats start followed by an immediate stop 1000 times. The stop runs on a
			// background thread, so a Dispose that hangs fails the Join with the iteration number
			// instead of blocking the test run.
			for (int i = 0; i < 1000; i++)
			{
				var communicator = new ProjectCommunicator("127.0.0.1", port, new Client());
				communicator.Start();
				var stop = new Thread(() => ((IDisposable)communicator).Dispose()) { IsBackground = true };
				stop.Start();
				Assert.True(stop.Join(5000), "stop " + i + " did not end");
			}
		}

		[Fact]
		public void ReplyOnAnAcceptedSocketReachesThePeer()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				using (var peer = new TcpClient())
				{
					peer.Connect((IPEndPoint)listener.LocalEndpoint);
					// Keeps ReadToEnd below from blocking forever if the reply never ends.
					peer.ReceiveTimeout = 5000;
					var client = new Client();
					using (var sender = new SocketSender(client))
						sender.Send(listener.AcceptSocket(), "done", new UTF8Encoding());

					// ReadToEnd returns only when the peer's stream ends. The expected text shows
					// that "<EOF>" is appended to the message sent.
					Assert.Equal("done<EOF>", new StreamReader(peer.GetStream()).ReadToEnd());
					Assert.Equal("", client.Errors);
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void AssignmentFailingItsSchemaIsRefused()
		{
			var client = new Client();
			// The communicator is never started here; it only serves as the executor's
			// communicator.
			var communicator = new ProjectCommunicator("127.0.0.1", 1, client);
			var executor = new DentalProjectExecutor(communicator, client);

			// Assert.Throws<Exception> passes only for an exception of exactly type Exception, not
			// a subclass.
			Assert.Throws<Exception>(() => executor.FulfillAssignment("<DentalProjectAssignment><Unexpected/></DentalProjectAssignment>", null, new HandledEventArgs(false)));
			Assert.False(client.Received.IsSet);
		}
	}
}
