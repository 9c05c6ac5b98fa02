/*
 * Loads the hardware XML file and builds an Accessories object in two passes: first every child of
 * Hardware/TripleTrayHolders, then every child of Hardware/AllInUniversalPlates, each stored under
 * its TypeDescription text. Numbers are parsed with the invariant culture and flags with
 * Boolean.Parse. Bounding volumes come from BoundingVolume.parseBoundingVolume, and
 * ParseSingleBoundingVolumeAsserted picks the first of a list or a default when the list is empty.
 * Universal plate volumes are lifted along z by the model plate height from DeviceInfo, and
 * presentation slot segments get a further z offset from SystemSettings. A missing required
 * element or an unparsable value throws out of ReadAccessories, so no partial result is returned.
 */
using System;
using System.Xml;
using System.Globalization;
using RaltaTor;
using Tools;
using SO.Logging;
using Logger = SO.Logging.Logger;
using SO.ScannerInfo;
using System.Collections.Generic;
using SO_Text;

namespace SO.HardwareDb
{
    public static class Reader
    {        
        private static readonly Logger m_logger = Logger.GetLogger("HardwareDb");
        /// <summary>
        /// Each call reloads and reparses the file and returns a new Accessories; nothing is cached
        /// between calls.
        /// </summary>
        public static Accessories ReadAccessories()
        {
            m_logger.Debug("ScanWorkflowConfigReader.ReadAccessories()");
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(ResourceDirectories.PathToHardwareDb);
           
            Accessories accessories = new Accessories();
            
            //Step 1: Read tripleTray holders from 'Hardware'
            XmlNode xmlTripleTrayAdapters = xmlDocument.SelectSingleNode("Hardware/TripleTrayHolders");
            // Every child node counts as one holder; if the TripleTrayHolders element is absent,
            // SelectSingleNode returns null and this line throws.
            XmlNodeList tripleTrayAdapters = xmlTripleTrayAdapters.ChildNodes;
            foreach (XmlNode triplePlateAdapter in tripleTrayAdapters)
            {
                TripleTrayHolder tripleTrayHolder = new TripleTrayHolder();

                // This text becomes the dictionary key at the end of the loop, so a second holder
                // with the same text makes Dictionary.Add throw.
                string type = triplePlateAdapter.SelectSingleNode("TypeDescription").InnerText;
                m_logger.Debug("Found TripleTray holder: " + type);

                XmlNode holderFlipAxisPositionInMetersNode = triplePlateAdapter.SelectSingleNode("FlipAxisPosition");
                // InvariantCulture makes "0.5" parse as one half on any machine locale; a missing
                // X, Y or Z child throws here.
                float x = Single.Parse(holderFlipAxisPositionInMetersNode.SelectSingleNode("X").InnerText, CultureInfo.InvariantCulture);
                float y = Single.Parse(holderFlipAxisPositionInMetersNode.SelectSingleNode("Y").InnerText, CultureInfo.InvariantCulture);
                float z = Single.Parse(holderFlipAxisPositionInMetersNode.SelectSingleNode("Z").InnerText, CultureInfo.InvariantCulture);
                // The point is built from the raw file values and then scaled in place by 1000 on
                // each axis, so X = 0.012 in the file is stored as 12.
                tripleTrayHolder.HolderFlipAxisPositionInMicroMeters = new Point3D(x, y, z);
                                                                                                //parse from metres to micrometres.
                tripleTrayHolder.HolderFlipAxisPositionInMicroMeters.X = tripleTrayHolder.HolderFlipAxisPositionInMicroMeters.X * 1000;
                tripleTrayHolder.HolderFlipAxisPositionInMicroMeters.Y = tripleTrayHolder.HolderFlipAxisPositionInMicroMeters.Y * 1000;
                tripleTrayHolder.HolderFlipAxisPositionInMicroMeters.Z = tripleTrayHolder.HolderFlipAxisPositionInMicroMeters.Z * 1000;

                XmlNode holderFlipAxisNode = triplePlateAdapter.SelectSingleNode("FlipAxisDirection");
                float flipx = Single.Parse(holderFlipAxisNode.SelectSingleNode("X").InnerText, CultureInfo.InvariantCulture);
                float flipy = Single.Parse(holderFlipAxisNode.SelectSingleNode("Y").InnerText, CultureInfo.InvariantCulture);
                float flipz = Single.Parse(holderFlipAxisNode.SelectSingleNode("Z").InnerText, CultureInfo.InvariantCulture);
                // The direction is stored exactly as read, with no scaling or normalisation in
                // this code.
                tripleTrayHolder.HolderFlipAxis = new Vector3D(flipx, flipy, flipz);

                XmlNode holderFlipAngleInDegreesNode = triplePlateAdapter.SelectSingleNode("FlipAngleInDegrees");
                // Parsed as float and widened to the double property.
                tripleTrayHolder.HolderFlipAngleInDegrees = Single.Parse(holderFlipAngleInDegreesNode.InnerText, CultureInfo.InvariantCulture);

                XmlNode inturnAutoFlipAngleNode = triplePlateAdapter.SelectSingleNode("AutoFlip");
                // Boolean.Parse accepts "true" or "false" in any case with surrounding whitespace;
                // any other text throws FormatException.
                tripleTrayHolder.AutoFlip = Boolean.Parse(inturnAutoFlipAngleNode.InnerText);

                tripleTrayHolder.ScanStrategySuffix = triplePlateAdapter.SelectSingleNode("ScanStrategySuffix").InnerText;

                XmlNodeList boundingVolumeNodes = triplePlateAdapter.SelectSingleNode("BoundingVolume").ChildNodes;
                // Only the first child of BoundingVolume is used, and an empty element yields the
                // helper's default volume.
                tripleTrayHolder.BoundingVolume = ParseSingleBoundingVolumeAsserted(boundingVolumeNodes);

                accessories.TripleTrayHolders.Add(type, tripleTrayHolder);
            }

            // Both offsets are read once, before the plate loop, and reused for every segment;
            // they shift along z only.
            Vector3D slotBarOffsetVector = new Vector3D(0f, 0f, SystemSettings.Instance.SlotBarCuttingOffsetInMicroMeter);
            Vector3D universalPlateOffsetVector = new Vector3D(0f, 0f, SystemSettings.Instance.UniversalPlateCuttingOffsetInMicroMeter);
             
            //Step 2: Read AllIn universal plates from 'Hardware'
            XmlNode xmlAllInUniversalPlates = xmlDocument.SelectSingleNode("Hardware/AllInUniversalPlates");
            // The height is divided by 1000f only for the log text, so 1500 logs as "1.5mm".
            m_logger.Debug("Height of model plate considered for AllIn universal plate: " + (DeviceInfo.Current.getHeightOfModelPlateInMicroMeter() / 1000f).ToString() + "mm");

            XmlNodeList allInUniversalPlates = xmlAllInUniversalPlates.ChildNodes;
            foreach (XmlNode allInUniversalPlate in allInUniversalPlates)
            {
                AllInUniversalPlate newAllInUniversalPlate = new AllInUniversalPlate();
                string type = allInUniversalPlate.SelectSingleNode("TypeDescription").InnerText;
                m_logger.Debug("Found AllIn universal plate: " + type);
                
                // Each child of AllInBoundingVolumes is one segment and adds one entry to each of
                // the three lists below.
                XmlNodeList allInBoundingVolumesList = allInUniversalPlate.SelectSingleNode("AllInBoundingVolumes").ChildNodes;
                List<BoundingVolume> boundingVolumes = new List<BoundingVolume>();
                List<string> segmentNames = new List<string>();
                List<bool> segmentFlips = new List<bool>();
                foreach (XmlNode boundingVolumeNode in allInBoundingVolumesList)
                {
                    BoundingVolume boundingVolume = BoundingVolume.parseBoundingVolume(boundingVolumeNode);
                    //Add offest in z direction when parsing an AllIn universal plate.
                    Vector3D heightVector = new Vector3D(0, 0, (float)DeviceInfo.Current.getHeightOfModelPlateInMicroMeter());
                    // Every segment is lifted by the model plate height before any slot offset is
                    // added.
                    boundingVolume.translate(heightVector);
                    String segmentName = boundingVolumeNode.SelectSingleNode("Name").InnerText;
                    // The helper is given "false" as its fallback text, and the result goes
                    // through Boolean.Parse, so a Flip value other than true or false throws.
                    bool flip = Boolean.Parse(SO_XML.GetSubNodeInnerText(boundingVolumeNode, "Flip", "false"));
                    // "PresentationSlot3" gets the slot bar offset and "LeftPresentationSlot1"
                    // gets the universal plate offset; the left and right names do not start with
                    // "PresentationSlot", so no segment gets both, and other names get the height
                    // lift only.
                    if (segmentName.StartsWith("PresentationSlot"))
                    {
                        boundingVolume.translate(slotBarOffsetVector);
                    } else if (segmentName.StartsWith("LeftPresentationSlot") || segmentName.StartsWith("RightPresentationSlot"))
                    {
                        boundingVolume.translate(universalPlateOffsetVector);
                    }

                    // Adding to all three lists in the same iteration keeps index i pointing at
                    // the same segment in each list.
                    boundingVolumes.Add(boundingVolume);
                    segmentNames.Add(segmentName);
                    segmentFlips.Add(flip);
                }

                newAllInUniversalPlate.AllInBoundingVolumesList = boundingVolumes;
                newAllInUniversalPlate.SegmentNames = segmentNames;
                newAllInUniversalPlate.SegmentFlipFlags = segmentFlips;

                XmlNodeList vestibularBoundingVolumeNodes = allInUniversalPlate.SelectSingleNode("VestibularBoundingVolume").ChildNodes;
                // The vestibular volume is parsed separately and gets the height lift below but
                // none of the slot offsets.
                newAllInUniversalPlate.VestibularBoundingVolume = ParseSingleBoundingVolumeAsserted(vestibularBoundingVolumeNodes);

                //Add offest in z direction when parsing an AllIn universal plate.
                Vector3D heightVectorVestibular = new Vector3D(0, 0, (float)DeviceInfo.Current.getHeightOfModelPlateInMicroMeter());
                // The lift also applies to the default volume returned when
                // VestibularBoundingVolume has no children.
                newAllInUniversalPlate.VestibularBoundingVolume.translate(heightVectorVestibular);

                accessories.AllInUniversalPlates.Add(type, newAllInUniversalPlate);
            }
            return accessories;
        }

        /// <summary>
        /// Returns the volume parsed from the first node only; any further nodes in the list are
        /// ignored.
        /// </summary>
        private static BoundingVolume ParseSingleBoundingVolumeAsserted(XmlNodeList xmlBoundingVolumes)
        {
            if(xmlBoundingVolumes.Count == 0)
            {
                // An empty list gives a new OmegaBoundingVolume instead of null, so the callers'
                // later translate calls need no null check.
                return new OmegaBoundingVolume();
            }
            BoundingVolume boundingVolume = BoundingVolume.parseBoundingVolume(xmlBoundingVolumes.Item(0));
            return boundingVolume;
        }
    }
}
