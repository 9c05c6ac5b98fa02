/*
 * Builds a holder of die slots from the hardware database XML file. The constructor finds the
 * holder entry by its type description, reads its description and radius, creates one slot per
 * slot entry, and then links each slot to the slots that lie close to it. Selection state lives on
 * the slots themselves. SelectSlots marks slots from a saved XML node, and ToXml writes the
 * selected ones back using the same element and attribute names. The slot list is assigned only
 * during construction. Display colors are optional: SlotColors returns null until a full set has
 * been assigned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;

using RaltaTor;
using AlneVik;
using Tools;
using BelvoVex;
using SO.ScannerInfo;

namespace ScanModeling.Objects
{
    public class MultiDieHolder : ScanObject
    {
        /// <summary>
        /// The list keeps database order. SelectSlots reads it at position Index minus one, so it
        /// relies on the slots being listed by slot number starting at 1.
        /// </summary>
        private List<MultiDieSlot> m_multiDieSlots;
        private string m_typeDescription;
        private double m_radiusInMm;

        /// <summary>
        /// Set by the SlotColors setter when it receives a non-null array. While it is false, the
        /// getter returns null instead of the slots' initial black.
        /// </summary>
        private bool m_colorsDefined;    // make sure that this is not false once slot colors are defined 

        /// <summary>
        /// Picks the scan-box variant of the holder only when the device is a scan box and the
        /// second DeviceInfo flag is false. Every other device gets the plain type.
        /// </summary>
        public MultiDieHolder() : this(DeviceInfo.Current.IsScanBox && !DeviceInfo.Current.IsCeramillMap200 ? "SelnoTia12SlotScanBox" : "SelnoTia12Slot")
        {
        }

        public MultiDieHolder(string typeDescription)
            : base(null, null, null, new Point3D(0, 0, 0))
        {
            m_typeDescription = typeDescription;
            // An unknown type description yields a null node, so the next call fails with a
            // NullReferenceException.
            XmlNode xmlNode = getXmlNodeFromDescription(m_typeDescription);
            readHolderParametersFromXmlNode(xmlNode);
            populateSlots(xmlNode);
            // Must run after populateSlots, because it reads the locations of the slots just
            // created.
            defineSlotNeighbours();
        }

        public List<MultiDieSlot> MultiDieSlots
        {
            get { return m_multiDieSlots; }
        }

        public string TypeDescription
        {
            get { return m_typeDescription; }
        }

        public double Radius
        {
            get { return m_radiusInMm; }
        }

        public int SlotCount
        {
            get
            {
                if (m_multiDieSlots == null)
                {
                    return 0;
                }
                else
                {
                    return m_multiDieSlots.Count;
                }
            }
        }

        public MultiDieSlot[] SlotsToBeScanned
        {
            get
            {
                // Returns an empty array rather than null, so callers can always iterate.
                if (m_multiDieSlots == null)
                {
                    return new MultiDieSlot[0];
                }

                List<MultiDieSlot> slotsToBeScanned = new List<MultiDieSlot>();
                foreach (MultiDieSlot slot in m_multiDieSlots)
                {
                    if (slot.IsToBeScanned)
                    {
                        slotsToBeScanned.Add(slot);
                    }
                }
                return slotsToBeScanned.ToArray();     // return new array for immutability of the holder
            }
        }

        /// <summary>
        /// The slots whose mesh file has already been written.
        /// </summary>
        public List<MultiDieSlot> SlotsWithMeshes
        {
            get
            {
                if (m_multiDieSlots == null)
                {
                    return new List<MultiDieSlot>();
                }
                // Recomputed on every call. A slot counts only if it has a mesh path and
                // FileExists reports true for that path at this moment.
                return m_multiDieSlots.Where(slot => slot.MeshFileToBeCreated != null && slot.MeshFileToBeCreated.FileExists()).ToList();
            }
        }

        /// <summary>
        /// Counts the same slots that SlotsToBeScanned returns.
        /// </summary>
        public int SlotCountToBeScanned
        {
            get
            {
                int slotCountToBeScanned = 0;
                foreach (MultiDieSlot slot in m_multiDieSlots)
                {
                    if (slot.IsToBeScanned)
                    {
                        slotCountToBeScanned++;
                    }
                }
                return slotCountToBeScanned;
            }
        }

        public MultiDieSlot GetSlot(int index)
        {
            if (m_multiDieSlots == null)
            {
                return null;
            }
            else
            {
                // The index is zero-based into the list, so GetSlot(0) returns the slot with Index
                // 1. An out-of-range value throws ArgumentOutOfRangeException.
                return m_multiDieSlots[index];
            }
        }

        /// <summary>
        /// Shared by SelectSlots and ToXml, so a holder written by ToXml can be read back by
        /// SelectSlots.
        /// </summary>
        private static string m_SelectedSlotNodeTag = "SelectedSlot";
        private static string m_IndexAttributeTag = "Index";
        private static string m_IdentificationAttributeTag = "Identification";

        /// <summary>
        /// Handles only SelectedSlot children. Index 3 marks m_multiDieSlots[2] and sets its
        /// patient name from Identification. Slots that are not mentioned keep their current flag,
        /// so nothing is ever deselected here. A missing attribute or a non-numeric Index throws.
        /// </summary>
        public void SelectSlots(XmlNode selectedSlotsNode)
        {
            foreach (XmlNode slotNode in selectedSlotsNode)
            {
                if (slotNode != null && m_SelectedSlotNodeTag.Equals(slotNode.Name))
                {
                    int index = Int32.Parse(slotNode.Attributes.GetNamedItem(m_IndexAttributeTag).Value);

                    MultiDieSlot slot = m_multiDieSlots[index - 1];
                    slot.IsToBeScanned = true;
                    slot.RelatedPatientName = slotNode.Attributes.GetNamedItem(m_IdentificationAttributeTag).Value;
                }
            }
        }

        /// <summary>
        /// Writes elements of the form Holder Type=..., containing SelectedSlots, containing one
        /// SelectedSlot per selected slot with its one-based Index and Identification. Radius,
        /// colors and neighbours are not written. They come back by constructing from Type and then
        /// calling SelectSlots on the SelectedSlots node.
        /// </summary>
        public override void ToXml(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("Holder");

            xmlWriter.WriteAttributeString("Type", m_typeDescription);

            xmlWriter.WriteStartElement("SelectedSlots");
            foreach (MultiDieSlot slot in SlotsToBeScanned)
            {
                xmlWriter.WriteStartElement(m_SelectedSlotNodeTag);
                xmlWriter.WriteAttributeString(m_IndexAttributeTag, slot.Index.ToString());
                xmlWriter.WriteAttributeString(m_IdentificationAttributeTag, slot.RelatedPatientName);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();    // selected slots

            xmlWriter.WriteEndElement();    // holder
        }

        public Color[] SlotColors
        {
            get
            {
                if (!m_colorsDefined)
                    return null;

                // Builds a new array on every call, in list order, with one color per slot.
                Color[] slotColors = new Color[SlotCount];
                for (int i = 0; i < SlotCount; i++)
                {
                    slotColors[i] = m_multiDieSlots[i].DisplayColor;
                }
                return slotColors;
            }
            set
            {
                if (value == null)
                {
                    // Clearing only resets the flag. The colors stored on the slots stay as they
                    // were.
                    m_colorsDefined = false;
                    return;
                }

                // The array needs at least SlotCount entries, or an IndexOutOfRangeException is
                // raised partway through. Extra entries are ignored.
                for (int i = 0; i < SlotCount; i++)
                {
                    m_multiDieSlots[i].DisplayColor = value[i];
                }
                m_colorsDefined = true;
            }
        }

        private XmlNode getXmlNodeFromDescription(string typeDescription)
        {
            XmlDocument xmlHardwareDb = new XmlDocument();
            // The database file is loaded again for every holder constructed.
            xmlHardwareDb.Load(ResourceDirectories.PathToHardwareDb); // load database file including the multi die holders info

            XmlNode xmlNodeMultiDieHolders = xmlHardwareDb.SelectSingleNode("Hardware/" + "MultiDieHolders");
            XmlNode xmlNode = null;
            // Returns the first child of Hardware/MultiDieHolders whose TypeDescription text
            // matches exactly, or null if none does. Every child must contain a TypeDescription
            // element.
            for (int i = 0; i < xmlNodeMultiDieHolders.ChildNodes.Count; i++)
            {
                if (xmlNodeMultiDieHolders.ChildNodes[i].SelectSingleNode("TypeDescription").InnerText == typeDescription)
                {
                    xmlNode = xmlNodeMultiDieHolders.ChildNodes[i];
                    break;
                }
            }
            return xmlNode;
        }

        private void readHolderParametersFromXmlNode(XmlNode xmlNode)
        {
            // The en-US culture makes "12.5" parse with a decimal point whatever the system
            // culture is.
            IFormatProvider provider = new CultureInfo("en-US");
            this.myDescription = xmlNode.SelectSingleNode("Description").InnerText.Trim();
            m_radiusInMm = Convert.ToDouble(xmlNode.SelectSingleNode("HolderRadius").InnerText, provider);
        }

        private void populateSlots(XmlNode xml)
        {
            XmlNodeList xmlNodeListOfSlots = xml.SelectSingleNode("Slots").ChildNodes;
            m_multiDieSlots = new List<MultiDieSlot>();
            for (int i = 0; i < xmlNodeListOfSlots.Count; i++)
            {
                XmlNode xmlNodeSlot = xmlNodeListOfSlots[i];
                IFormatProvider provider = new CultureInfo("en-US");
                int slotNo = Convert.ToInt32(xmlNodeSlot.SelectSingleNode("SlotNo").InnerText);
                float x = Convert.ToSingle(xmlNodeSlot.SelectSingleNode("X").InnerText, provider);
                float y = Convert.ToSingle(xmlNodeSlot.SelectSingleNode("Y").InnerText, provider);
                float z = Convert.ToSingle(xmlNodeSlot.SelectSingleNode("Z").InnerText, provider);
                float physicalRadius = Convert.ToSingle(xmlNodeSlot.SelectSingleNode("PhysicalRadius").InnerText, provider);
                float cuttingRadius = Convert.ToSingle(xmlNodeSlot.SelectSingleNode("CuttingRadius").InnerText, provider);

                // Slots start black and unselected, with this holder as their container. The
                // holder's identifier is null, so slot 1's processing chain is named "" +
                // "Slot01".
                MultiDieSlot slot = new MultiDieSlot(this, (uint)slotNo, new Point3D(x, y, z), physicalRadius, cuttingRadius, Color.Black);
                m_multiDieSlots.Add(slot);
            }
        }

        /// <summary>
        /// Pairwise check over every ordered pair. j is a neighbour of i when their distance is
        /// under three times i's physical radius. With radius 5, any slot closer than 15 qualifies.
        /// The test uses only the central slot's radius, so the relation is one-sided when radii
        /// differ. A slot is never its own neighbour.
        /// </summary>
        private void defineSlotNeighbours()
        {
            for (int i = 0; i < m_multiDieSlots.Count; i++)
            {
                for (int j = 0; j < m_multiDieSlots.Count; j++)
                {
                    if (i != j)
                    {
                        Point3D thisSlotLocation = m_multiDieSlots[i].Location;
                        Point3D neighbourSlotLocation = m_multiDieSlots[j].Location;
                        double slotDistance = thisSlotLocation.DistanceTo(neighbourSlotLocation);

                        MultiDieSlot centralSlot = m_multiDieSlots[i];
                        MultiDieSlot neighbourSlot = m_multiDieSlots[j];

                        if (centralSlot != null
                            && neighbourSlot != null
                            && slotDistance < 3 * centralSlot.PhysicalRadius)
                        {
                            centralSlot.Neighbours.Add(neighbourSlot);
                        }
                    }
                }
            }
        }        
    }
}
