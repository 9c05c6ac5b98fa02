/*
 * Runs a processing chain read from an XML file, either directly through a ProcessingChainExecuter
 * or through a ProcessingManager, with the mode fixed at construction. LoadChain must come before
 * Execute, which hands the stored chain to the chosen backend.
 */
using System;
using AlneVik;
using BelvoVex;

namespace SO.Processing3dApp
{
	public class Processor
	{
		private ProcessingChain m_currentChain;
		private readonly bool m_useProcessingManager;
		private readonly ProcessingManager m_processingManager;

		/// <summary>
		/// In manager mode ChainExecuter is never assigned and stays null, so only direct mode may
		/// use it.
		/// </summary>
		public Processor(bool bUseManager)
		{
			m_useProcessingManager = bUseManager;
			if (m_useProcessingManager)
			{
				var fp = new FilePath(System.Reflection.Assembly.GetEntryAssembly().Location);
				m_processingManager = new ProcessingManager(fp);
			}
			else
			{
				ChainExecuter = new ProcessingChainExecuter();
			}
		}

		public ProcessingChainExecuter ChainExecuter { get; }

		public void LoadChain(string pathToChainXmlFile)
		{
			// A null result from parsing becomes an ArgumentException that names the file.
			m_currentChain = (ProcessingChain.fromXmlFile(new FilePath(pathToChainXmlFile))) ?? throw new ArgumentException("The contents of the file \"" + pathToChainXmlFile + "\" failed to be interpreted as a valid processing chain");
		}

		public void Execute()
		{
			if (m_useProcessingManager)
			{
				m_processingManager.startProcessingChain(m_currentChain);
			}
			else
			{
				ChainExecuter.executeProcessingChain(m_currentChain);
			}
		}

		/// <summary>
		/// Abort acts only in direct mode and Terminate only in manager mode; in the other mode
		/// each does nothing.
		/// </summary>
		public void Abort()
		{
			if (!m_useProcessingManager)
				ChainExecuter.abort();
		}

		public void Terminate()
		{
			if (m_useProcessingManager)
				m_processingManager.terminate();
		}
	}
}
