/*
 * Wraps a named group of scans in the 3D viewer control, addressed by their viewer ids, so that
 * visibility, colour and transformations can be applied to the whole group at once. The
 * constructor records each scan's current transformation as its original and merges the scans'
 * bounding boxes into one box and its centre. The visibility, colour and blending setters forward
 * their value to the control for every id. The transform methods apply a matrix either to all
 * scans or to one scan chosen by its position in the id list. ResetScanTrafos writes the recorded
 * originals back, Remove deletes the scans from the control, and LookupObjectInfo finds the
 * group's entry in the resource table by its name.
 */
using System;
using System.Collections.Generic;
using SO.Logging;
using AxSO_3DVCONTROLLib;

namespace MultiViewRegistration
{
    //
    // encapsulation of a viewer object
    //
    public partial class ViewerObject
    {
        AxSO_3DVControl		m_owner;
	    List<int>			m_objectIndices;
        string		        m_objectName;
        List<Matrix4f>	    m_originalScanTrafos;
        bool		        m_visible;
        int			        m_color;
        float				m_centerX;
        float				m_centerY;
        float				m_centerZ;
        BoundingBox	        m_bb;
        bool				m_enableColorBlending;
        public ViewerObject(AxSO_3DVControl owner,List<int> indices, string name)
        {
	        m_owner		        = owner;
	        // A fresh list, filled from indices below, so later changes to the caller's list do
	        // not reach this object.
	        m_objectIndices     = new List<int>();
	        m_objectName	    = name;
	        m_originalScanTrafos= new List<Matrix4f>();
	        m_centerX			= 0.0f;
            m_centerY			= 0.0f;
            m_centerZ			= 0.0f;
            m_bb                = new BoundingBox();
            m_enableColorBlending = true;

            // Set through the properties before the indices are added, while the list is still
            // empty, so nothing is sent to the viewer: its scans stay shown as imported, and the
            // callers set the colour.
            Visible				= true;
            Color				= (int)0x00ffffff;

	        m_objectIndices.AddRange(indices);
            ManagedGlobals.logger.Trace("ViewerObject: "+name);
	        for(int i=0;i<indices.Count;i++)
            {
                ManagedGlobals.logger.Trace("indices[{0}] = {1}, Count = {2}", i, indices[i], indices.Count);
	        }                
            float minx,maxx,miny,maxy,minz,maxz;
            // These stay at zero until the first valid box is read; the second set of variables
            // receives each later box so it can be merged in.
            minx = maxx = miny = maxy = minz = maxz = 0.0f;
            float minx2, maxx2, miny2, maxy2, minz2, maxz2;
            minx2 = maxx2 = miny2 = maxy2 = minz2 = maxz2 = 0.0f;
            bool bbInit= false;
	        for(int i=0;i<indices.Count;i++)
            {
		        // One clone per scan, in the same order as m_objectIndices, so position i is the
		        // same scan for the OriginalScanTrafo indexer and for ResetScanTrafos.
		        m_originalScanTrafos.Add((Matrix4f)get_CurrentScanTrafo(i).Clone());
                if (!bbInit)
                {
                    m_owner.GetObjectBoundingBox((short)m_objectIndices[i],
                                                ref minx, ref maxx, ref miny, ref maxy, ref minz, ref maxz);
                    // A box counts only if min <= max on every axis; invalid boxes are skipped,
                    // and the first valid one seeds the union.
                    if (minx <= maxx && miny <= maxy && minz <= maxz)
                    {
                        bbInit = true;
                    }
                }
                else
                {
                    m_owner.GetObjectBoundingBox((short)m_objectIndices[i],
                                                ref minx2, ref maxx2, ref miny2, ref maxy2, ref minz2, ref maxz2);
                    if (minx2 <= maxx2 && miny2 <= maxy2 && minz2 <= maxz2)
                    {
                        // Widens the union per axis: x ranges [0,2] and then [-1,1] give [-1,2],
                        // so CenterX becomes 0.5.
                        if (minx2 < minx) minx = minx2;
                        if (maxx2 > maxx) maxx = maxx2;
                        if (miny2 < miny) miny = miny2;
                        if (maxy2 > maxy) maxy = maxy2;
                        if (minz2 < minz) minz = minz2;
                        if (maxz2 > maxz) maxz = maxz2;
                    }
                }
	        }

            // If no scan gave a valid box, the centre stays at the origin and m_bb keeps the
            // values it was created with.
            if (bbInit)
            {
                m_centerX = (float)(maxx + minx) * 0.5f;
                m_centerY = (float)(maxy + miny) * 0.5f;
                m_centerZ = (float)(maxz + minz) * 0.5f;

                m_bb.MinX = minx;
                m_bb.MaxX = maxx;
                m_bb.MinY = miny;
                m_bb.MaxY = maxy;
                m_bb.MinZ = minz;
                m_bb.MaxZ = maxz;
            }
            GC.KeepAlive(this);
        }

        //
        // get attributes
        // 
        public string ObjectName { get { return m_objectName; } }
        public AxSO_3DVControl Owner { get { return m_owner; } }
        /// <summary>
        /// Returns the stored list itself, not a copy, so callers see and share its contents.
        /// </summary>
        public List<int> ObjectIndices { get { return m_objectIndices; } }
        //
        // query/set visibility
        // 
        public bool Visible
        { 
            get {
                return m_visible;
            }
            set {
                foreach (int id in m_objectIndices)
                {
			        // The control takes the visibility as a short, 1 for shown and 0 for hidden.
			        m_owner.SetObjectVisibility((short)id,(short)(value ? 1 : 0));
		        }
		        m_visible = value;
            }
        }

        //
        // get/set color
        // 
        public int Color
        {
            set
            {
                m_color = value;
                foreach(int id in m_objectIndices)
                {
                    // The blending flag is sent together with every colour, so each colour change
                    // also applies the current EnableColorBlending.
                    m_owner.SetBlendObjectColors((short)id, (short)(m_enableColorBlending ? 1 : 0));
                    m_owner.SetObjectColor((short)id, value);
                }
                GC.KeepAlive(this);
            }
            get
            {
                return m_color;
            }
        }

        //
        // query center
        //
        public bool EnableColorBlending
        { 
            get { return m_enableColorBlending; }
            set
            {
                if (m_enableColorBlending != value)
                {
                    m_enableColorBlending = value;
                    // Reassigning the stored colour resends it with the new blending flag; setting
                    // the same value sends nothing.
                    Color = m_color;
                }
            }
        }
        public float CenterX{get{return m_centerX;}}
        public float CenterY{get{return m_centerY;}}
        public float CenterZ{get{return m_centerZ;}}
        
        //
        // transform myself
        //
        public void Transform(Matrix4f m)
        {
            foreach (int id in m_objectIndices)
            {
                MultScanTrafo(m_owner, id, m);
                GC.KeepAlive(this);
            }
        }

        public void TransformScan(int scanIndex, Matrix4f m)
        {
            if (m_objectIndices.Count > 0)
            {
                // scanIndex is a position in the id list, not a viewer id; with an empty list the
                // call does nothing.
                short id = (short)m_objectIndices[scanIndex];
                MultScanTrafo(m_owner, id, m);
                GC.KeepAlive(this);
            }
            GC.KeepAlive(this);
        }

        //
        // set the scantrafo of a scan object
        //
        public void SetScanTrafo(int scanIndex,Matrix4f m)
        {
            if (m_objectIndices.Count > 0)
            {
                // Passes the matrix row by row, m[row, column], as 16 separate values.
                m_owner.SetTrafoOfScan((short)m_objectIndices[scanIndex], 
                            m[0, 0], m[0, 1], m[0, 2], m[0, 3],
                            m[1, 0], m[1, 1], m[1, 2], m[1, 3],
                            m[2, 0], m[2, 1], m[2, 2], m[2, 3],
                            m[3, 0], m[3, 1], m[3, 2], m[3, 3]);
            }
            GC.KeepAlive(this);
        }

        //
        // return scan trafo
        // 
        [System.Runtime.CompilerServices.IndexerName("OriginalScanTrafo")]
        public Matrix4f this[int scanIndex]
        {
            get
            {
                // Returns a clone, so callers can change the result without touching the stored
                // original.
                Matrix4f m = (Matrix4f)m_originalScanTrafos[scanIndex].Clone();
                GC.KeepAlive(this);
                return m;
            }
        }

        //
        // reset to initial scan trafo
        //
        public void ResetScanTrafos()
        {
            for (int i = 0; i < m_originalScanTrafos.Count; i++)
            {
                SetScanTrafo((short)i, m_originalScanTrafos[i]);
            }
            GC.KeepAlive(this);
        }

        //
        // remove this object(s) from the viewer
        //
        public void Remove()
        {
            if (m_objectIndices.Count > 0)
            {
                // Deletes the ids from the last to the first.
                for (int i=m_objectIndices.Count-1;i>=0;i--)
                {
                    m_owner.DeleteObject((short)m_objectIndices[i]);
                }
            }
            GC.KeepAlive(this);
        }

        //
        // helper: lookup object info
        //
        public PagodaResourceTable.ObjectInfo LookupObjectInfo()
        {
            // Returns null when the name is not in the resource table; UnselectAll calls this
            // while holding the table lock.
            if (PagodaResourceTable.Instance().Exists(m_objectName))
            {
                var info = PagodaResourceTable.Instance().NeedObjectInfo(m_objectName);
                GC.KeepAlive(this);
                return info;
            }
            GC.KeepAlive(this);
            return null;
        }

        //
        // dump viewerids
        //
        public void DumpViewerIDs()
        {
            ManagedGlobals.logger.Debug("ViewerObject: " + m_objectName);
            for (int i = 0; i < m_objectIndices.Count; i++)
            {
                ManagedGlobals.logger.Debug("id[{0}] = {1}", i, m_objectIndices[i]);
            }
            GC.KeepAlive(this);
        }

        //
        // return the initial bounding box of all scans in objectgroup
        //
        public BoundingBox InitialBoundingBox
        {
            get
            {
                return m_bb;
            }
        }

        //
        // helper: apply indexed trafo on viewer
        //
        private void MultScanTrafo(int id,Matrix4f m)
        {
            // Forwards to the MultScanTrafo overload that also takes the control.
            MultScanTrafo(m_owner, id, m);
            GC.KeepAlive(this);
        }
    }
}
