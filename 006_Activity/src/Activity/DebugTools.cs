using System;
using System.Windows;
using System.Windows.Forms;
using ActivityControl;
using ActivityGUIElements;
using ActivityGUIElements.FlatGUI;
using ActivityGUIElements.FlatGUI.Diagnostics;
using Point = System.Windows.Point;

namespace Activity
{
	/// <summary>
	/// Debug Tools Cotnroller accessible by shortcuts from Activity
	/// </summary>
	public sealed class DebugTools : IDisposable
	{
		private NswVisualization m_nswVisualization;
		private Window m_nswVisualizationWindow;

		public NswVisualization GetNswVisualization(bool createIfNull = true)
		{
			// Pass false to query the visualization without creating one.
			if (m_nswVisualization == null && createIfNull)
			{
				m_nswVisualization = new NswVisualization();
			}
			return m_nswVisualization;
		}
		private readonly Scanner m_scanner;
		private bool disposed;

		public DebugTools(Scanner scanner)
		{
			m_scanner = scanner;
		}

		/// <summary>
		/// handle debug tool shortcuts on new KeyDown event from Activity backend
		/// </summary>
		public static void HandleDebugToolShortcuts(KeyEventArgs e)
		{
		}


		/// <summary>
		/// Dispose - cleanup.
		/// </summary>
		public void Dispose()
		{ 
			// Calling Dispose again does nothing.
			if (disposed)
				return;

			// The visualization reference is cleared only when its window exists. Otherwise it is
			// kept as is.
			if(m_nswVisualizationWindow != null)
			{
				m_nswVisualization = null;
				m_nswVisualizationWindow.Close();
			}
			disposed = true;
		}
	}
}
