/*
 * Holds a processing chain's name, overall and job percentages, state, import method and message
 * texts as public fields that progress listeners receive. copy, Equals, reset and serializeToXml
 * each work on a different subset of these fields. ProcessingChainDescriptionFile is set only by
 * the named constructor; it is never copied, compared or written to XML.
 */
using System;
using BelvoVex;
using System.Xml;
using SO_Reflection;
using SO_Text;

namespace AlneVik
{
    public class ProcessingProgressEvent : EventArgs
    {
        #region public members

        /// <summary>
        /// Using the copy constructor is mainly used for thread safe passing the event to
        /// the event handler within the GUI.
        /// </summary>
        public ProcessingProgressEvent(ProcessingProgressEvent r)
        {
            // Copies every field except ProcessingChainDescriptionFile, which stays null in the
            // new event.
            copy(r);
        }

        /// <summary>
        /// ChainImportMethod keeps its enum default. The texts start empty rather than null because
        /// Equals calls Equals on them.
        /// </summary>
        public ProcessingProgressEvent(string chainName, FilePath pathToChainDescriptionFile)
        {
            ChainName = chainName;
            ProcessingChainDescriptionFile = pathToChainDescriptionFile;
            ChainState = ProcessingState.Initial;
            ChainProgress = 0;
            JobProgress = 0;
            ExceptionMessage = "";
            Message = "";
        }

        #endregion

        #region private methods

        /// <summary>
        /// Compares field by field and ignores ProcessingChainDescriptionFile. As an overload it is
        /// not used by object.Equals or hash-based collections. It throws when r is null, or when
        /// this event's Message, ChainName or ExceptionMessage is null.
        /// </summary>
        internal bool Equals(ProcessingProgressEvent r)
        {
            return (
                ChainProgress == r.ChainProgress &&
                ChainState == r.ChainState &&
                JobProgress == r.JobProgress &&
                Message.Equals(r.Message) &&
                ChainName.Equals(r.ChainName) &&
                ExceptionMessage.Equals(r.ExceptionMessage) &&
                ChainImportMethod == r.ChainImportMethod
           );
        }
        /// <summary>
        /// ChainName, ProcessingChainDescriptionFile and ChainImportMethod are left unchanged, so
        /// they survive a reset.
        /// </summary>
        internal void reset()
        {
            ChainProgress = 0;
            JobProgress = 0;
            Message = "";
            ChainState = ProcessingState.Initial;
            ExceptionMessage = "";
        }

        internal void copy(ProcessingProgressEvent r)
        {
            ChainProgress = r.ChainProgress;
            ChainState = r.ChainState;
            JobProgress = r.JobProgress;
            Message = r.Message;
            ExceptionMessage = r.ExceptionMessage;
            ChainName = r.ChainName;
            ChainImportMethod = r.ChainImportMethod;
        }

        /// <summary>
        /// Writes one Progress root element with children in a fixed order: Name, ChainProgress,
        /// JobProgress, Message, ChainState, ImportMethod and Exception. Numbers use
        /// NumericalSerializer.Culture and enums use their names. For example, progress 42 in state
        /// Working gives &lt;ChainProgress&gt;42&lt;/ChainProgress&gt; and
        /// &lt;ChainState&gt;Working&lt;/ChainState&gt;.
        /// </summary>
        internal XmlDocument serializeToXml()
        {
            XmlDocument oDoc = new XmlDocument();

            XmlNode xnProgress = oDoc.CreateElement("Progress");

            {
                XmlNode xnName = oDoc.CreateElement("Name");
                xnName.InnerText = ChainName;
                xnProgress.AppendChild(xnName);
            }
            {
                XmlNode xnChainProgress = oDoc.CreateElement("ChainProgress");
                xnChainProgress.InnerText = Convert.ToString(ChainProgress, NumericalSerializer.Culture);               
                xnProgress.AppendChild(xnChainProgress);
            }
            {
                XmlNode xnJobProgress = oDoc.CreateElement("JobProgress");
                xnJobProgress.InnerText = Convert.ToString(JobProgress, NumericalSerializer.Culture);
                xnProgress.AppendChild(xnJobProgress);
            }
            {
                XmlNode xnMessage = oDoc.CreateElement("Message");
                xnMessage.InnerText = Convert.ToString(Message);
                xnProgress.AppendChild(xnMessage);
            }
            {
                XmlNode xnState = oDoc.CreateElement("ChainState");
                xnState.InnerText = ChainState.ToString();
                xnProgress.AppendChild(xnState);
            }
            {
                XmlNode xnState = oDoc.CreateElement("ImportMethod");
                xnState.InnerText = ChainImportMethod.ToString();
                xnProgress.AppendChild(xnState);
            }
            {
                XmlNode xnState = oDoc.CreateElement("Exception");

                // A null or empty message leaves the Exception element empty instead of leaving it
                // out.
                if (ExceptionMessage != null && ExceptionMessage.Length > 0)
                {
                    xnState.InnerText = ExceptionMessage;
                }

                xnProgress.AppendChild(xnState);
            }
            
            oDoc.AppendChild(xnProgress);
            GC.KeepAlive(this);
            return oDoc;
        }

        #endregion

        #region public fields

        public String ChainName;
        public FilePath ProcessingChainDescriptionFile;
        /// <summary>
        /// Set directly by ProcessingChainExecuter to Canceled or Error, besides the values the
        /// chain itself assigns.
        /// </summary>
        public ProcessingState ChainState;
        public int ChainProgress;
        public int JobProgress;
        public string ExceptionMessage;
        public string Message;
        /// <summary>
        /// Only copy assigns this field; the named constructor leaves it at the enum default.
        /// </summary>
        public ImportMethod ChainImportMethod;
        #endregion
    }
}
