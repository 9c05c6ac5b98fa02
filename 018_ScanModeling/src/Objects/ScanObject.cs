/*
 * Base for anything that can be scanned. It holds a container link, identifier, description,
 * location, a to-be-scanned flag, an optional mesh path and a list of measurement files. Every
 * measurement added is also handed to the processing chain created in the constructor, so the path
 * list and the chain's 3D data stay aligned by position. Removal uses the same index in both.
 */
using System.Collections.Generic;
using System.Xml;

using Tools;

using RaltaTor;
using AlneVik;
using BelvoVex;

namespace ScanModeling.Objects
{
    public class ScanObject
    {
        public ScanObject(ScanObject container,
            string identifier, string description,
            Point3D location)
        {
            mySelfIsToBeScanned = false;

            myContainer = container;
            myIdentifier = identifier;
            myDescription = description;
            myPathToMeshFile = null;
            myLocation = location;

            myMeasurementPaths = new List<PcmFilePath>();

            // The chain name is the container's identifier followed by this identifier. A
            // container "H" with "Slot01" gives "HSlot01", and an object without a container uses
            // its own identifier alone.
            myMeasurementProcessor = new ProcessingChain(
                (myContainer != null ? myContainer.Identifier : "") + myIdentifier,
                ImportMethod.CacheDirectoryOnly);
        }

        protected ScanObject myContainer;
        protected string myIdentifier;
        protected string myDescription;

        protected bool mySelfIsToBeScanned;
        protected FilePath myPathToMeshFile;
        protected List<PcmFilePath> myMeasurementPaths;
        protected ProcessingChain myMeasurementProcessor;

        protected Point3D myLocation;
        protected string myScanStrategyName;

        public string Identifier
        {
            get { return myIdentifier; }
        }

        public bool IsToBeScanned
        {
            get { return mySelfIsToBeScanned; }
            set { mySelfIsToBeScanned = value; }
        }

        public FilePath MeshFileToBeCreated
        {
            get { return myPathToMeshFile; }
            set { myPathToMeshFile = value; }
        }

        public int MeasurementCount
        {
            get { return myMeasurementPaths.Count; }
        }

        public string ScanStrategy
        {
            // An unset strategy name reads as an empty string rather than null.
            get { return myScanStrategyName == null ? "" : myScanStrategyName; }
            set { myScanStrategyName = value; }
        }

        public PcmFilePath GetMeasurement(int index)
        {
            return myMeasurementPaths[index];
        }

        public void AddMeasurement(PcmFilePath pathToMeasurementFile)
        {
            myMeasurementPaths.Add(pathToMeasurementFile);
            // Adding to the list and to the chain together keeps entry i of one matching entry i
            // of the other.
            myMeasurementProcessor.add3DData(
                (FilePath)pathToMeasurementFile,
                false,
                1,
                SO_3DData.Classification.UNKNOWN_CLASS,
                null,
                true );
        }

        public void RemoveMeasurement(PcmFilePath pathToMeasurementFileToBeRemoved)
        {
            for (int i = 0; i < myMeasurementPaths.Count; i++)
            {
                // Paths are compared as FilePath. The match is removed at the same index from both
                // the list and the chain, so their positions stay aligned.
                if ((FilePath)GetMeasurement(i) == (FilePath)pathToMeasurementFileToBeRemoved)
                {
                    myMeasurementPaths.RemoveAt(i);
                    myMeasurementProcessor.remove3DData(i);
                }
            }
        }

        public void RemoveAllMeasurements()
        {
            while (myMeasurementPaths.Count > 0)
                myMeasurementPaths.RemoveAt(0);
            // The chain is drained by its own count, so any 3D data it holds is removed, not only
            // entries added here.
            while (myMeasurementProcessor.count3DData() > 0)
                myMeasurementProcessor.remove3DData(0);
        }

        public bool ContainsMeasurement(PcmFilePath pathToMeasurementFileToBeRemoved)
        {
            foreach (PcmFilePath path in myMeasurementPaths)
            {
                if ((FilePath)pathToMeasurementFileToBeRemoved == (FilePath)path)
                    return true;
            }
            return false;
        }

        public ProcessingChain Processor
        {
            get { return myMeasurementProcessor; }
        }

        public Point3D Location
        {
            // Builds a new Point3D from the stored location on every call.
            get { return new Point3D(myLocation); }
        }

        public UnitVector3D Direction
        {
            // The base always points along negative X. MultiDieSlot hides this with a direction
            // derived from its container.
            get { return new UnitVector3D(-1, 0, 0); }  // dummy
        }

        /// <summary>
        /// Writes nothing by default. MultiDieHolder overrides it to write its holder element.
        /// </summary>
        public virtual void ToXml(XmlWriter xmlWriter)
        {
        }
    }
}
