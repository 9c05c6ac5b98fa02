/*
 * Supplies the registration library with 3D view controls hosted in a panel, using a one-, two- or
 * three-view layout. PrepareViewControls must run first: it swaps the docked layout control,
 * configures each view and resets the per-view reference counts. Callers then pair
 * AcquireViewControl with ReleaseViewControl per index. The indexer hands out only views with a
 * count above zero, and a view is cleared once its last holder releases it. GetViewByIndex is
 * where an index is mapped to a concrete view of the current layout.
 */
using AxSO_3DVCONTROLLib;
using MultiViewRegistration;
using System.Windows.Forms;

namespace SO.MvrTestApp
{
    public class MyViewControlProvider : ViewControlProvider
    {
        public const int ScanSkipValue = 3;
        public const float MinConfidence = 0.20f;
        
        
        private readonly Panel   m_parent;
        private UserControl      m_current;
        
        private int m_numViews;
        /// <summary>
        /// One acquisition counter per view, indexed as in GetViewByIndex; replaced on every
        /// rebuild.
        /// </summary>
        private int[] m_refCounts;
        private int   m_totalRefCount;
        
        public MyViewControlProvider(Panel parent)
        {
            this.m_parent   = parent;
            this.m_current  = null;

            this.m_numViews   = 0;
            this.m_refCounts  = null;
            this.m_totalRefCount = 0;
        }


        public override void PrepareViewControls(int count)
        {
            //Rebuild the views only if the count has changed.
            if (count != m_numViews)
            {
                if (m_current != null)
                {
                    m_parent.Controls.Remove(m_current);
                    m_current = null;
                    m_current = null;
                }
                
                // Only 1, 2 and 3 build a layout; any other count leaves m_current null, so the
                // loops and docking below are skipped.
                switch (count)
                {
                    case 1:
                        this.m_current = new SingleViewCtrl();
                        this.m_numViews = 1;
                        this.m_refCounts = new int[1];
                        break;
                    case 2:
                        this.m_current = new DoubleViewCtrl();
                        this.m_numViews  = 2;
                        this.m_refCounts = new int[2];
                        break;
                    case 3:
                        this.m_current = new TripleViewCtrl();
                        this.m_numViews = 3;
                        this.m_refCounts = new int[3];
                        break;
                }
                
                // A rebuild creates new view controls, so the scan skip and confidence settings
                // are applied to each of them again.
                for (int i = 0; m_current != null && i < m_numViews; i++)
                {
                    this.GetViewByIndex(i).SetScanSkipVal((short)ScanSkipValue);
                    this.GetViewByIndex(i).SetConfidenceFilter(MinConfidence);
                }
                
                // Rebuilding drops any outstanding acquisitions: all counts restart at zero.
                for (int i = 0; m_refCounts != null && i < m_refCounts.Length; i++)
                {
                    m_refCounts[i] = 0;
                }
                
                if (m_current != null)
                {
                    this.m_current.Dock = DockStyle.Fill;
                    this.m_parent.Controls.Add(m_current);
                }
            }
            
            // Runs even when the count is unchanged, so each call returns the layout to
            // primary-only; with one view the setter ignores it.
            if (m_current != null)
                this.ShowPrimaryViewOnly = true;
        }
        
        
        /// <summary>
        /// True when the split container's second panel is collapsed; a single view always reads
        /// true and no layout reads false.
        /// </summary>
        public override bool ShowPrimaryViewOnly 
        { 
            get 
            { 
                switch (m_numViews)
                {
                    case 1: 
                        return true;
                    
                    case 2: 
                        DoubleViewCtrl dvc = (DoubleViewCtrl)m_current;
                        return dvc.splitContainer1.Panel2Collapsed;
                    
                    case 3: 
                        TripleViewCtrl tvc = (TripleViewCtrl)m_current;
                        return tvc.splitContainer1.Panel2Collapsed;
                }
                
                return false; 
            }

            set
            {
                switch (m_numViews)
                {
                    default: 
                        return;
                    
                    case 2:     
                        DoubleViewCtrl dvc = (DoubleViewCtrl)m_current;
                        dvc.splitContainer1.Panel2Collapsed = value;
                        dvc.splitContainer1.PerformLayout();
                        break;
                        
                    case 3: 
                        TripleViewCtrl tvc = (TripleViewCtrl)m_current;
                        tvc.splitContainer1.Panel2Collapsed = value;
                        tvc.splitContainer1.PerformLayout();
                        break;
                }
            }
        }
        
        
        public override int Count { get { return m_numViews; } }
        
        
        public override AxSO_3DVControl this[int index] => GetViewControl(index);

        /// <summary>
        /// Returns a view only while acquired: after two Acquire calls and one Release on index 1
        /// its count is 1 and the view comes back; after the second Release it is 0 and null comes
        /// back.
        /// </summary>
        public AxSO_3DVControl GetViewControl(int index)
        {
            if (m_refCounts[index] > 0)
                return GetViewByIndex(index);
            else
                return null;
        }
        
        
        public override AxSO_3DVControl AcquireViewControl(int index)
        {
            AxSO_3DVControl avc = GetViewByIndex(index);
            avc.SetAllowEmptyObjects(true);
            avc.UnlockControl(666);
         
            m_totalRefCount++;
            m_refCounts[index]++;
            return avc;
        }
        
        
        public override void ReleaseViewControl(int index)
        {
            m_totalRefCount--;
            m_refCounts[index]--;

            // Only the release that brings the count to zero clears and refreshes the view, so a
            // shared view keeps its content until the last holder lets go.
            if (m_refCounts[index] == 0)
            {
                GetViewByIndex(index).ClearData();
                GetViewByIndex(index).PerformRefresh();
            }
        }
        
        
        /// <summary>
        /// With two views, 0 is the upper view and any other index the lower one; with three, 0, 1
        /// and 2 give VestScanView, UJView and LJView and other indexes give null.
        /// </summary>
        private AxSO_3DVControl GetViewByIndex(int index)
        {
            int count = m_numViews;
            
            switch (count)
            {
                default:
                    return null;
                
                case 1: 
                    SingleViewCtrl svc = (SingleViewCtrl)m_current;
                    return svc.ViewCtrl();
                
                case 2:
                    DoubleViewCtrl dvc = (DoubleViewCtrl)m_current;
                    return ((index == 0) ? dvc.UpperView() : dvc.LowerView());
                
                case 3: 
                    TripleViewCtrl tvc = (TripleViewCtrl)m_current;
                    switch (index)
                    {
                        case 0: return tvc.VestScanView();
                        case 1: return tvc.UJView();
                        case 2: return tvc.LJView();
                    }

                    break;
            }
            
            return null;
        }
    }
}
