/*
 * Models camera binning modes as a small set of shared prototype objects, built lazily by getTypes
 * and looked up by index, by text or by horizontal and vertical factors. FromIndex and FromText
 * return clones of the prototypes, while FromBinningParameters returns the shared instance itself.
 * Serialize writes the two factors as Horizontal and Vertical children, and Deserialize reads them
 * back. When data is missing or won't parse, Deserialize matches on text or falls back to the 1x1
 * mode. Equality and ordering rest on Index, while the IEqualityComparer hash mixes the two
 * factors.
 */
using SO.Resources;
using System;
using System.Collections.Generic;
using System.Xml;
using UnitsNet;
namespace Tools
{
    public abstract class CameraBinning : IComparable<CameraBinning>, IEqualityComparer<CameraBinning>
    {
        /// <summary>
        /// Shared prototype list, null until the first getTypes call; every lookup reads it.
        /// </summary>
        private static List<CameraBinning> m_Types = null;
        protected static readonly ResourceManager s_resources =
                ResourceManager.Instance;

        // https://codereview.stackexchange.com/questions/201304/is-implementing-the-flyweight-pattern-using-an-enum-type-unit-testable
        // https://stackoverflow.com/questions/27862987/how-to-make-a-flyweight-template-in-c-using-a-static-class
        // https://stackoverflow.com/questions/7921016/method-to-find-object-in-list-by-property
        private static CameraBinning FromIndex(int index)
        {
            // index is 0-based
            if (-1 == index)
            {
                return new HighResCameraMode(); // this is the "null object" for this domain
            }

            // Returns a clone of the first prototype whose Index equals the argument; with no
            // match the loop body never runs and null is returned.
            foreach (CameraBinning bMode in CameraBinning.getTypes()
                .FindAll(cbMode => index == cbMode.Index))
            {
                return bMode.Clone();
            }

            return null;
        }

        public static List<CameraBinning> getTypes()
        {
            // Built on first use and kept afterwards; the add order HighRes then LowRes is the
            // order every lookup and GetTypes sees.
            if (null == m_Types)
            {
                m_Types = new List<CameraBinning>();
                m_Types.Add(new HighResCameraMode());
                m_Types.Add(new LowResCameraMode());
            }
            // Callers get the shared list itself, not a copy.
            return m_Types;
        }

        public static CameraBinning[] GetTypes()
        {
            return getTypes().ToArray();
        }

        /// <summary>
        /// The binning modes as the settings name them, in the order of their Index.
        /// </summary>
        public static List<SO.ApplicationSettings.Enumerations.CameraBinningTypes> GetAllAvailableModes()
        {
            // Casts each Index straight to the enum in list order; the cast does not check that
            // the enum defines that value.
            return getTypes().ConvertAll(b => (SO.ApplicationSettings.Enumerations.CameraBinningTypes)b.Index);
        }

        public static CameraBinning FromText(string cameraBinningModeDescription)
        {
            if (null == cameraBinningModeDescription)
            {
                // Null text gives the 1x1 mode, or null if no prototype has those factors.
                return CameraBinning.FromBinningParameters(1, 1);
            }

            // Trimming and upper-casing make the match ignore case and surrounding spaces, e.g. "
            // abc " matches a Type of "Abc".
            string cameraBinningModeDescriptionStrippedToUppercase =
                cameraBinningModeDescription.Trim().ToUpperInvariant();

            CameraBinning cameraBinningMode =
                CameraBinning.FromBinningParameters(1, 1);

            // The loop does not stop on a match, so if two Types match, the later one in the list
            // wins; with no match the 1x1 default stays.
            foreach (CameraBinning cameraBinningModeCandidate in CameraBinning.getTypes())
            {
                if (cameraBinningModeDescriptionStrippedToUppercase.Equals(
                    cameraBinningModeCandidate.Type.ToUpperInvariant()))
                {
                    cameraBinningMode = cameraBinningModeCandidate.Clone();
                }
            }

            return cameraBinningMode;
        }

        public static CameraBinning FromBinningParameters(uint hBinning, uint vBinning)
        {
            // The int factors widen with the uint arguments to long, so a negative factor never
            // matches; the result is null when no prototype has both factors.
            return getTypes().Find(bMode =>
            (bMode.GetHBinning() == hBinning) &&
            (bMode.GetVBinning() == vBinning)
            );
        }

        public static CameraBinning Deserialize(XmlNode binningNode, SO.SensorInfo.SensorProperties sensor)
        {
            if (null == binningNode)
            {
                return CameraBinning.FromBinningParameters(1, 1);
            }

            // A sensor without binning always gets the 1x1 mode, whatever the XML holds.
            if (false == sensor.isBinningAvailable())
            {
                return CameraBinning.FromBinningParameters(1, 1);
            }

            XmlNode subNodeHBinning = binningNode.SelectSingleNode("Horizontal");
            XmlNode subNodeVBinning = binningNode.SelectSingleNode("Vertical");
            // Without both child nodes, the node's whole text is matched as a Type name.
            if ((null == subNodeHBinning) || (null == subNodeVBinning))
            {
                return CameraBinning.FromText(binningNode.InnerText);
            }
            uint hBinning;
            // Non-numeric or negative text fails the parse and gives the 1x1 mode.
            if (false == UInt32.TryParse(subNodeHBinning.InnerText, out hBinning))
            {
                return CameraBinning.FromBinningParameters(1, 1);
            }
            uint vBinning;
            if (false == UInt32.TryParse(subNodeVBinning.InnerText, out vBinning))
            {
                return CameraBinning.FromBinningParameters(1, 1);
            }

            return CameraBinning.FromBinningParameters(hBinning, vBinning);
        }

        public void Serialize(ref XmlDocument xmlDocument, ref XmlNode parentNode)
        {
            // Produces the Horizontal/Vertical shape that Deserialize reads back when given this
            // element.
            XmlElement cameraBinningModeNode = xmlDocument.CreateElement("CameraBinningMode");

            XmlElement hBinningNode = xmlDocument.CreateElement("Horizontal");
            hBinningNode.InnerText = this.GetHBinning().ToString();
            XmlElement vBinningNode = xmlDocument.CreateElement("Vertical");
            vBinningNode.InnerText = this.GetVBinning().ToString();

            cameraBinningModeNode.AppendChild(hBinningNode);
            cameraBinningModeNode.AppendChild(vBinningNode);
            parentNode.AppendChild(cameraBinningModeNode);
        }

        public abstract CameraBinning Clone();

        public abstract int GetHBinning();

        public abstract int GetVBinning();

        /// <summary>
        /// The base never assigns these getter-only auto-properties, so without an override Type is
        /// null and Index is 0.
        /// </summary>
        public virtual String Type
        {
            get;
        }

        public virtual uint Index
        {
            get;
        }

        public abstract String Description
        {
            get;
        }

        public static bool operator ==(CameraBinning l, CameraBinning r)
        {
            // Casting to object forces a reference comparison; using == on CameraBinning here
            // would call this operator again.
            if (l as object == r as object)
            {
                return true;
            }
            if (l as object == null)        // if l is null and r is not, they are not equal
            {
                    return false;
            }
            if (r as object == null)        // if r is null and l is not, they are not equal
            {
                return false;
            }
            // Equal exactly when CompareTo gives 0, which depends only on Index and not on the
            // binning factors.
            return 0 == l.CompareTo(r);     // l and r are not null, so call the member function
        }

        public static bool operator !=(CameraBinning l, CameraBinning r)
        {
            return false == (l == r);
        }

        public virtual int CompareTo(CameraBinning r)
        {
            if (this as object == r as object)
            {
                return 0;
            }
            if (r as object == null)
            {
                return 1;
            }
            // With r.Index 1 and this.Index 0 the result is 1; with them swapped, the uint
            // subtraction wraps to 4294967295, which casts to -1 in an unchecked context.
            return (int)(r.Index - this.Index);
        }

        public override bool Equals(object objToCompare)
        {
            if (null == objToCompare)
            {
                return false;
            }
            // Only objects of the same runtime type compare by Index; otherwise it falls back to
            // reference equality, so different subclasses never count as equal.
            if (this.GetType() == objToCompare.GetType())
            {
                CameraBinning rToCompare = (CameraBinning)objToCompare;
                return (0 == this.CompareTo(rToCompare));
            }
            return base.Equals(objToCompare);
        }

        public virtual bool Equals(CameraBinning a, CameraBinning b)
        {
            if (a as object == b as object)
            {
                return true;
            }
            if (a as object == null)
            {
                return false;
            }
            if (b as object == null)
            {
                return false;
            }
            // Delegates to Equals(object), so this also needs the same runtime type and the same
            // Index.
            return a.Equals(b);
        }

        public virtual int GetHashCode(CameraBinning bin)
        {
            int hBinning = bin.GetHBinning();
            int vBinning = bin.GetVBinning();
            // XOR of the factors: 2 and 1 give 3, while 1x1 and 2x2 both give 0; this differs from
            // GetHashCode(), which uses Index.
            int hashTxt = hBinning ^ vBinning;
            return hashTxt.GetHashCode();
        }

        public override int GetHashCode()
        {
            // Depends only on Index, which is also the only value Equals compares.
            return -2134847229 + Index.GetHashCode();
        }

        public override string ToString()
        {
            return this.Description;
        }
    };
}
