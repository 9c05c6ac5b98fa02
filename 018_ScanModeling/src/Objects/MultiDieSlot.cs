/*
 * Represents one slot of a holder, positioned relative to its container. It carries a patient
 * name, a display color, a neighbour list, and physical and cutting radii. Its identifier is
 * IdentifierStem plus a two-digit index and its description is the stem plus the plain index, so
 * slot 3 becomes "Slot03" and "Slot 3".
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Tools;

using RaltaTor;
using AlneVik;
using BelvoVex;

namespace ScanModeling.Objects
{
    public class MultiDieSlot : ScanObject
    {
        private string m_nameOfRelatedPatient;
        private uint m_index;
        private List<MultiDieSlot> m_neighbours;
        private float m_physicalRadius;
        private float m_recommendedCuttingRadius;
        private Color m_displayColor;
        private ProcessingChain m_processingChain;

        public MultiDieSlot(ScanObject container,
            uint index,
            Point3D offset,
            float physicalRadius,
            float cuttingRadius,
            Color displayColor)
            : base(container,
                IdentifierStem + index.ToString("00"),
                String.Format("{0} {1}", IdentifierStem, index),
                new Point3D(offset.X, offset.Y, offset.Z))
        {
            m_index = index;
            m_physicalRadius = physicalRadius; ;
            m_recommendedCuttingRadius = cuttingRadius;
            // Stays "Undefined" until SelectSlots or another caller assigns a name.
            m_nameOfRelatedPatient = "Undefined";
            m_displayColor = displayColor;

            m_neighbours = new List<MultiDieSlot>();
        }

        public static string IdentifierStem
        {
            get { return "Slot"; }
        }

        public uint Index
        {
            get { return m_index; }
        }

        public string RelatedPatientName
        {
            get { return m_nameOfRelatedPatient; }
            set { m_nameOfRelatedPatient = value; }
        }

        public float RecommendedCuttingRadius
        {
            get { return m_recommendedCuttingRadius; }
        }

        public float PhysicalRadius
        {
            get { return m_physicalRadius; }
        }

        /// <summary>
        /// This hides ScanObject.Direction rather than overriding it, so code holding the slot as a
        /// ScanObject gets the base value.
        /// </summary>
        public UnitVector3D Direction
        {
            get
            {
                if (myLocation == myContainer.Location) // means we're dealing with the central slot
                    return new UnitVector3D(-1, 0, 0);

                // Points from the container's location to the slot's location. With the container
                // at the origin and the slot at (0, 20, 0), the result is (0, 1, 0).
                return ((IVector3D)myLocation.GetDifference(myContainer.Location)).Normalize();
            }
        }

        public Color DisplayColor
        {
            get { return m_displayColor; }
            set { m_displayColor = value; }
        }

        public List<MultiDieSlot> Neighbours
        {
            get { return m_neighbours; }
        }

        /// <summary>
        /// The chain that processes this slot's point files into its mesh. Created on first use,
        /// named after the slot, and kept so that it can be checked and aborted later.
        /// </summary>
        public ProcessingChain ProcessingChain
        {
            // This is separate from the base Processor, which prefixes the container identifier
            // and imports with CacheDirectoryOnly. This chain uses Pcm instead.
            get { return m_processingChain ?? (m_processingChain = new ProcessingChain(Identifier, ImportMethod.Pcm)); }
        }
    }
}
