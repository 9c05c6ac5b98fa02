using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BelvoVex;
using RaltaTor;

namespace AlneVik
{
    /// <summary>
    /// A named list of 3D data files and of the jobs to run on them. The main program builds it,
    /// the ProcessingManager writes it to its input file and starts Processing3dApp on that file;
    /// Processing3dApp reads it back, runs it and writes it with its progress to the output file.
    /// </summary>
    public class ProcessingChain
    {
        private readonly string myName;
        private readonly ImportMethod myImportMethod;
        private readonly List<SO_3DData> my3DData = new List<SO_3DData>();
        private readonly List<ProcessingJob> myJobs = new List<ProcessingJob>();
        private readonly ProcessingProgressEvent myProgressEvent;
        private FilePath myPathToInputFile;
        private FilePath myPathToOutputFile;
        private bool myJobsStarted;
        private int myInputVersion;

        private static readonly string ourChainFolder = Path.Combine(Path.GetTempPath(), "SO_Processing3d");

        /// <summary>
        /// The chain's file lies in a folder of the temporary folder, named after the chain.
        /// </summary>
        public ProcessingChain(string name, ImportMethod importMethod)
            : this(name, importMethod, new FilePath(Path.Combine(ourChainFolder, name + ".pcd")))
        {
            Directory.CreateDirectory(ourChainFolder);
        }

        /// <summary>
        /// The progress goes to "&lt;name&gt;_progress.pcd" beside the chain's file.
        /// </summary>
        private ProcessingChain(string name, ImportMethod importMethod, FilePath pathToInputFile)
        {
            myName = name;
            myImportMethod = importMethod;
            myPathToInputFile = pathToInputFile;
            myPathToOutputFile = new FilePath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(pathToInputFile.Path)), name + "_progress.pcd"));
            myProgressEvent = new ProcessingProgressEvent(name, pathToInputFile);
            myProgressEvent.ChainImportMethod = importMethod;
        }

        public string Name { get { return myName; } }
        public string getName() { return myName; }
        public ImportMethod getImportMethod() { return myImportMethod; }
        public FilePath getPathToInputFile() { return myPathToInputFile; }
        public FilePath getPathToOutputFile() { return myPathToOutputFile; }
        public ProcessingProgressEvent getProgressEvent() { return myProgressEvent; }

        /// <summary>
        /// Counts every change that Processing3dApp has to be told of (data, jobs, start).
        /// </summary>
        internal int getInputVersion() { return myInputVersion; }

        public void add3DData(FilePath filePath, bool abortOnError = true, int skipFactor = 1,
            SO_3DData.Classification classification = SO_3DData.Classification._NONE, SimpleTrafo outputTransformation = null, bool useColor = false)
        {
            add3DData(new SO_3DData(filePath, abortOnError, skipFactor, classification, outputTransformation, useColor));
        }

        public void add3DData(SO_3DData data)
        {
            lock (my3DData) my3DData.Add(data);
            myInputVersion++;
        }

        public int count3DData() { lock (my3DData) return my3DData.Count; }
        public SO_3DData get3DData(int i) { lock (my3DData) return my3DData[i]; }

        public void remove3DData(int i)
        {
            lock (my3DData) my3DData.RemoveAt(i);
            myInputVersion++;
        }

        public void RemoveFirst() { remove3DData(0); }

        public void addProcessingJob(ProcessingJob job)
        {
            lock (myJobs) myJobs.Add(job);
            myInputVersion++;
        }

        public void clearJobs()
        {
            lock (myJobs) myJobs.Clear();
            myJobsStarted = false;
            myInputVersion++;
        }

        public int countJobs() { lock (myJobs) return myJobs.Count; }
        public ProcessingJob getJob(int i) { lock (myJobs) return myJobs[i]; }

        /// <summary>
        /// Lets the jobs run once all data is imported; until then Processing3dApp waits for more
        /// data.
        /// </summary>
        public void startProcessingJobs()
        {
            myJobsStarted = true;
            myInputVersion++;
        }

        public bool isJobsStarted() { return myJobsStarted; }

        /// <summary>
        /// True once the chain has ended, whether finished, canceled or failed.
        /// </summary>
        public bool isFinished()
        {
            ProcessingState state = myProgressEvent.ChainState;
            return state == ProcessingState.Finished || state == ProcessingState.Canceled || state == ProcessingState.Error;
        }

        public ProcessingJob_RemoveJawCollision getRemoveJawCollisionJob()
        {
            lock (myJobs) return (ProcessingJob_RemoveJawCollision)myJobs.Find(j => j.isPagodaRemoveJawCollision());
        }

        /// <summary>
        /// Sets the progress of a job (null: of the chain itself) and works out the chain's
        /// progress from it. Returns whether anything that is reported changed.
        /// </summary>
        internal bool updateProgress(ProcessingJob currentJob, int currentJobProgress)
        {
            ProcessingProgressEvent before = new ProcessingProgressEvent(myProgressEvent);
            myProgressEvent.JobProgress = currentJobProgress;
            if (currentJob != null)
            {
                currentJob.setProgress(currentJobProgress);
                int jobIndex, jobCount;
                lock (myJobs)
                {
                    jobIndex = myJobs.IndexOf(currentJob);
                    jobCount = myJobs.Count;
                }
                myProgressEvent.Message = currentJob.getName();
                if (myProgressEvent.ChainState == ProcessingState.Initial || myProgressEvent.ChainState == ProcessingState.Importing)
                    myProgressEvent.ChainState = ProcessingState.Working;
                if (jobIndex >= 0)
                    myProgressEvent.ChainProgress = (100 * jobIndex + currentJobProgress) / jobCount;
            }
            return !myProgressEvent.Equals(before);
        }

        public XmlDocument serializeToXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode root = doc.CreateElement("ProcessingChain");
            append(doc, root, "Name", myName);
            append(doc, root, "ImportMethod", myImportMethod.ToString());
            append(doc, root, "StartJobs", myJobsStarted.ToString());
            XmlNode dataNode = doc.CreateElement("Data3DList");
            lock (my3DData)
                foreach (SO_3DData data in my3DData)
                    dataNode.AppendChild(data.serializeToXml(doc));
            root.AppendChild(dataNode);
            XmlNode jobsNode = doc.CreateElement("Jobs");
            lock (myJobs)
                foreach (ProcessingJob job in myJobs)
                    jobsNode.AppendChild(doc.ImportNode(job.serializeToXml().DocumentElement, true));
            root.AppendChild(jobsNode);
            root.AppendChild(doc.ImportNode(myProgressEvent.serializeToXml().DocumentElement, true));
            doc.AppendChild(root);
            return doc;
        }

        /// <summary>
        /// Writes the chain to a file next to the target and then moves it over the target, so a
        /// reader never sees half a file.
        /// </summary>
        public void saveToXmlFile(FilePath path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path.Path));
            string temporary = path.Path + ".tmp";
            serializeToXml().Save(temporary);
            if (File.Exists(path.Path))
                File.Delete(path.Path);
            File.Move(temporary, path.Path);
        }

        /// <summary>
        /// Reads a chain written by serializeToXml; the file read becomes its input file. Returns
        /// null when the file's content is no processing chain. A file that can't be read throws.
        /// </summary>
        public static ProcessingChain fromXmlFile(FilePath pathToFile)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(pathToFile.Path);
            }
            catch (XmlException)
            {
                return null;
            }
            XmlNode root = doc.DocumentElement;
            if (root == null || root.Name != "ProcessingChain" || root["Name"] == null || root["ImportMethod"] == null)
                return null;
            try
            {
                ImportMethod importMethod = (ImportMethod)Enum.Parse(typeof(ImportMethod), root["ImportMethod"].InnerText);
                ProcessingChain chain = new ProcessingChain(root["Name"].InnerText, importMethod, pathToFile);
                chain.myJobsStarted = root["StartJobs"] != null && bool.Parse(root["StartJobs"].InnerText);
                if (root["Data3DList"] != null)
                    foreach (XmlNode node in root["Data3DList"].ChildNodes)
                        chain.my3DData.Add(SO_3DData.deserializeFromXmlNode(node));
                if (root["Jobs"] != null)
                    foreach (XmlNode node in root["Jobs"].ChildNodes)
                        chain.myJobs.Add(ProcessingJob.fromXml(node));
                if (root["Progress"] != null)
                    readProgress(root["Progress"], chain.myProgressEvent);
                return chain;
            }
            catch (Exception e) when (!(e is IOException))
            {
                return null;
            }
        }

        private static void readProgress(XmlNode progressNode, ProcessingProgressEvent progress)
        {
            foreach (XmlNode node in progressNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "ChainProgress": progress.ChainProgress = Convert.ToInt32(node.InnerText, SO_Text.NumericalSerializer.Culture); break;
                    case "JobProgress": progress.JobProgress = Convert.ToInt32(node.InnerText, SO_Text.NumericalSerializer.Culture); break;
                    case "Message": progress.Message = node.InnerText; break;
                    case "ChainState": progress.ChainState = (ProcessingState)Enum.Parse(typeof(ProcessingState), node.InnerText); break;
                    case "ImportMethod": progress.ChainImportMethod = (ImportMethod)Enum.Parse(typeof(ImportMethod), node.InnerText); break;
                    case "Exception": progress.ExceptionMessage = node.InnerText; break;
                }
            }
        }

        private static void append(XmlDocument doc, XmlNode parent, string name, string text)
        {
            XmlNode child = doc.CreateElement(name);
            child.InnerText = text;
            parent.AppendChild(child);
        }
    }
}
