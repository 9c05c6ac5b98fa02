using System;
using System.Drawing;
using System.Collections.Generic;
using SO.Logging;

namespace MultiViewRegistration
{
    using AxSO_3DVCONTROLLib;
    /// <summary>
    /// Abstract base class for workflow items that let the user select points in the view
    /// </summary>
    public abstract partial class MultiViewRegistrationWorkflowItem : RegularWorkflowItem
    {
        /// <summary>
        /// Simple container for 3D points
        /// </summary>
        public class Point3D
        {
            public float X;
            public float Y;
            public float Z;
            /// <summary>
            /// Plain mutable holder for the coordinates read back from pick point spheres. It has
            /// no identity or equality, so two points with equal coordinates are still distinct
            /// objects.
            /// </summary>
            public Point3D(float X, float Y, float Z)
            {
                this.X = X;
                this.Y = Y;
                this.Z = Z;
            }
            public Point3D()
            {
                X = 0.0f;
                Y = 0.0f;
                Z = 0.0f;
            }
            /// <summary>
            /// This indexer is read-only. An index outside 0..2 trips the debug assert, and in
            /// release builds it returns 0 instead of throwing.
            /// </summary>
            public float this[int index]
            {
                get
                {
                    System.Diagnostics.Debug.Assert(0 <= index && index <= 2);
                    switch (index)
                    {
                        case 0:
                            return X;
                        case 1:
                            return Y;
                        case 2:
                            return Z;
                        default:
                            return 0.0f;
                    }
                }
            }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="nextIndex">Index of the workflow item to go to when proceeding to the next workflow item</param>
        /// <param name="desc">Description of the registration task</param>
        /// <param name="owner">reference to the owner the task is executed for</param>
        /// <param name="useRoughAlignmentICP"><c>True</c> if the result of the initial rough alignment should be further refined using ICP.
        /// <c>False</c> otherwise.</param>
        public MultiViewRegistrationWorkflowItem(int nextIndex, RegistrationTaskDesc desc, RegistrationTask owner,
            bool useRoughAlignmentICP) :
            base(nextIndex, owner)
        {
            m_desc = desc;
            // The ICP refinement flag is stored here and exposed through UseRoughAlignmentICP. It
            // is forwarded to the full DoICP overload as its last argument.
            soi = useRoughAlignmentICP;
        }
        /// <summary>
        /// Updates the color of a ViewerObject depending on the success state of an operation
        /// </summary>
        /// <param name="voSource">The ViewerObject to color</param>
        /// <param name="ok">Value indicating whether the operation succeeded</param>
        private void UpdateColors(ViewerObject voSource, bool ok, RegistrationObjectDesc sourceDesc)
        {
            // For a vest scan task, the success colour goes to viewer objects 1 and 2 together,
            // and the voSource argument is ignored. For every other task only voSource is
            // recoloured. In both cases the colours come from sourceDesc.
            var check = Owner.Description as VestScanRegistrationTaskDesc;
            if (check != null)
            {
                Owner.GetViewerObject(1).Color = ok ?
                            sourceDesc.NormalColor : sourceDesc.RegFailedColor;
                Owner.GetViewerObject(2).Color = ok ?
                            sourceDesc.NormalColor : sourceDesc.RegFailedColor;
            }
            else
            {
                voSource.Color = ok ? sourceDesc.NormalColor : sourceDesc.RegFailedColor;
            }
            GC.KeepAlive(this);
        }
        #region Workflow Item overrides
        /// <summary>
        /// Overridden version of <c>Enter</c>.
        /// </summary>
        public override void Enter()
        {
            // First of all call the base class version...
            base.Enter();

            // Show all view controls
            UserInterface.ViewControls.ShowPrimaryViewOnly = false;
            // ...and enable picking mode
            for (int i = 0; i < UserInterface.ViewControls.Count; ++i)
            {
                // Entering pick mode also clears any spheres left over from an earlier visit, so
                // the point counts always start at zero here.
                EnablePickPointMode(i);
                UserInterface.ViewControls[i].Visible = true;
                UserInterface.ViewControls[i].PerformLayout();
            }
            // Hook up event handling
            Owner.PrimaryViewCtrl.SelectObjCoords += OnSelectObjCoords;
            Owner.PrimaryViewCtrl.CustomKeyDown += OnKeyDown;
            Owner.PrimaryViewCtrl.PickPointCountChanged += OnPickPointCountChanged;

            // The secondary controls are subscribed here, and Leave unsubscribes the same set. If
            // ViewControls changes between Enter and Leave, handlers can be left attached or be
            // removed twice.
            for (int i = 0; i < NumSecondaryViewCtrls; ++i)
            {
                this[i].SelectObjCoords += OnSelectObjCoords;
                this[i].CustomKeyDown += OnKeyDown;
                this[i].PickPointCountChanged += OnPickPointCountChanged;
            }
            // At the start only the master object is visible, because -1 matches no object index.
            ShowObjectInPrimaryView(-1);
        }

        /// <summary>
        /// Overridden version of <c>Leave</c>.
        /// </summary>
        public override void Leave()
        {
            // Only view 0 stays visible afterwards. DisablePickPointMode also clears the spheres,
            // so picked points do not carry over to the next item.
            for (int i = 0; i < UserInterface.ViewControls.Count; ++i)
            {
                UserInterface.ViewControls[i].Visible = i == 0;
                DisablePickPointMode(i);
            }

            for (int i = 0; i < NumSecondaryViewCtrls; ++i)
            {
                this[i].SelectObjCoords -= OnSelectObjCoords;
                this[i].CustomKeyDown -= OnKeyDown;
                this[i].PickPointCountChanged -= OnPickPointCountChanged;
            }

            Owner.PrimaryViewCtrl.SelectObjCoords -= OnSelectObjCoords;
            Owner.PrimaryViewCtrl.CustomKeyDown -= OnKeyDown;
            Owner.PrimaryViewCtrl.PickPointCountChanged -= OnPickPointCountChanged;
            UserInterface.ViewControls.ShowPrimaryViewOnly = true;

            // Finally, call base class version
            base.Leave();
        }

        /// <summary>
        /// Overridden version of <c>UserCanSkipMe</c>.
        /// </summary>
        public override bool UserCanSkipMe
        {
            get
            {
                // Skipping needs at least one source point and equal counts in both views. Three
                // points are not required, because DoAlignment falls back to view-based alignment
                // when the master view has fewer than 3.
                return
                    (HasSourcePoints &&
                    GetNumberOfPointsInView(MasterViewIndex) == GetNumberOfPointsInView(SourceViewIndex));
            }
        }
        #endregion
        #region New public members
        /// <summary>
        /// Accessor for the flag indicating whether ICP should be performed after the roughly,
        /// point-based alignment.
        /// </summary>
        public bool UseRoughAlignmentICP
        {
            get { return soi; }
            set { soi = value; }
        }
        /// <summary>
        /// Forwarding of the eponymous ICP-method with default value for the fixWholeMaster-parameter.
        /// 
        /// This virtual method performs the ICP-approach to improve the GUI-based approximate registration.
        /// </summary>
        /// <param name="master">Description of the master object in the current Registration</param>
        /// <param name="source">Description of the source object in the current Registration</param>
        /// <param name="voMaster">The associated viewer object of the master object</param>
        /// <param name="voSource">The associated viewer object of the source object</param>
        /// <returns><c>True</c> if the current registration succeeded, <c>False</c> otherwise</returns>
        public virtual bool DoICP(RegistrationObjectDesc master, RegistrationObjectDesc source,
                                    ViewerObject voMaster, ViewerObject voSource)
        {
            return DoICP(master, source, voMaster, voSource, true);
        }
        /// <summary>
        /// Virtual ICP method. Can be overridden in derived class if there is a special application.
        /// </summary> 
        /// <param name="master">Description of the master object in the current Registration</param>
        /// <param name="source">Description of the source object in the current Registration</param>
        /// <param name="voMaster">The associated viewer object of the master object</param>
        /// <param name="voSource">The associated viewer object of the source object</param>
        /// <param name="fixWholeMaster">Flag indicating whether the whole master object is considered as reference or 
        /// that it should be registered against itself</param>
        /// <returns><c>True</c> if the ICP-approach to improve the approximate GUI-based registration succeeded, <c>False</c> otherwise</returns> 
        public virtual bool DoICP(RegistrationObjectDesc master, RegistrationObjectDesc source,
                                    ViewerObject voMaster, ViewerObject voSource, bool fixWholeMaster)
        {
            // The forwarding chain is DoICP with 4 arguments, then this overload with
            // fixWholeMaster, then the inherited overload. That last call also passes the UI and
            // the rough-alignment ICP flag.
            bool result = DoICP(Owner.UserInterface, master, source, voMaster, voSource,
                fixWholeMaster, UseRoughAlignmentICP);
            GC.KeepAlive(this);
            return result;
        }
        #endregion
        #region New overrideable members
        /// <summary>
        /// Overridden version of <c>BusyStatusHint</c>.
        /// </summary>
        public override WorkflowItem.BusyStatusHintEnum BusyStatusHint
        {
            get { return BusyStatusHintEnum.ReadyForUserInput; }
        }
        #endregion
        #region Non public members
        /// <summary>
        /// Event handler that handles point count changes in all view controls.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void OnPickPointCountChanged(object sender,
            AxSO_3DVCONTROLLib._DSO_3DVControlEvents_PickPointCountChangedEvent e)
        {
            // Every change to the pick count re-evaluates the NEXT button. The event arguments are
            // not used.
            OnPointCountChanged();
        }

        /// <summary>
        /// Approaches the registration with help of three user-selected points in both views.
        /// </summary>
        /// <param name="iObj"></param>
        /// <returns></returns>
        private Matrix4f DoPointBasedAlignment(int iObj)
        {
            // Get the viewer object to transform
            var voS = Owner.GetViewerObject(iObj);
            // Get point sets
            List<Point3D> master = GetPointsInView(MasterViewIndex);
            // Point i in the master view is assumed to match point i in the source view, so the
            // picking order on both sides must agree.
            List<Point3D> source = GetPointsInView(SourceViewIndex);
            // Check whether number of points in both sets match
            System.Diagnostics.Debug.Assert(master.Count == source.Count);
            // Check whether we have at least three points (paranoid sanity check)
            System.Diagnostics.Debug.Assert(master.Count > 2);
            // Find affine matrix that best matches point sets, typically
            // just some kind of rigid transform
            Matrix4f result = FindBestMatchTrafo(source, master);
            // Reset back to "original" position (registration transform is reset but
            // pre-registration transform is preserved)
            voS.ResetScanTrafos();
            // Apply the transform
            voS.Transform(result);
            // Tell caller how to proceed
            GC.KeepAlive(this);
            return result;
        }
        /// <summary>
        /// Copies the coordinates of the user selected points from a view into a container.
        /// </summary>
        /// <param name="iView">Index of the view to retrieve points from</param>
        /// <returns>Container for the set of points selected by the user</returns>
        protected List<Point3D> GetPointsInView(int iView)
        {
            // Find out how many points there are in that view
            int num = GetNumberOfPointsInView(iView);
            // Allocate container for points
            List<Point3D> result = new List<Point3D>();
            // These variables are reused as ref outputs for each sphere. A new Point3D is created
            // from them every time, so the list entries never share state.
            float sx = 0.0f, sy = 0.0f, sz = 0.0f;
            // Copy each point into container
            for (int i = 0; i < num; i++)
            {
                UserInterface.ViewControls[iView].GetPickPointSphereCoords(i, ref sx, ref sy, ref sz);
                result.Add(new Point3D(sx, sy, sz));
            }
            GC.KeepAlive(this);
            return result;
        }
        /// <summary>
        /// Simple query that forwards accessor call to object associated with given view
        /// </summary>
        /// <param name="iView">Index of the view</param>
        /// <returns>Number of points in that view</returns>
        protected int GetNumberOfPointsInView(int iView)
        {
            int result = UserInterface.ViewControls[iView].GetNumberOfPickPointSpheres();
            GC.KeepAlive(this);
            return result;
        }
        /// <summary>
        /// Callback for point selection in either view control.
        /// </summary>
        /// <param name="sender">View control that triggered callback</param>
        /// <param name="e">Parameters of selected point</param>
        protected virtual void OnSelectObjCoords(object sender,
            AxSO_3DVCONTROLLib._DSO_3DVControlEvents_SelectObjCoordsEvent e)
        {
            // Figure out view id
            AxSO_3DVCONTROLLib.AxSO_3DVControl primaryViewCtrl = Owner.PrimaryViewCtrl;
            GC.KeepAlive(this);
            // Any sender other than the primary control counts as the source view, including any
            // further secondary views.
            int iView = (sender == primaryViewCtrl) ? MasterViewIndex : SourceViewIndex;
            // Check whether number of points is already at maximum, in that case try
            // moving an existing point
            int numPoints = GetNumberOfPointsInView(iView);
            // A new point is added only when the view is empty, or when bit 8 of shiftModifiers is
            // set and the view has fewer than 6 points. Otherwise the click moves the nearest
            // existing point. For example, with 6 points even a modified click moves a point
            // rather than adding a seventh.
            if (numPoints != 0 && ((e.shiftModifiers & 8) == 0 || numPoints >= 6))
            {
                // Find the nearest existing point and move it
                int idx = (sender as AxSO_3DVCONTROLLib.AxSO_3DVControl).FindNearestPickPointSphere(e.mouseX, e.mouseY);
                // If FindNearestPickPointSphere returns an index out of range, only the debug
                // assert in MovePoint reports it.
                MovePoint(iView, idx, e.px, e.py, e.pz);
            }               
            else // Else, add a point...
            {
                AddPoint(iView, e.px, e.py, e.pz);
            }
        }
        /// <summary>
        /// Deletes last selected point if DELETE is pressed.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        protected virtual void OnKeyDown(object sender,
            AxSO_3DVCONTROLLib._DSO_3DVControlEvents_CustomKeyDownEvent e)
        {
            AxSO_3DVCONTROLLib.AxSO_3DVControl ctrl =
                sender as AxSO_3DVCONTROLLib.AxSO_3DVControl;
            int num = ctrl.GetNumberOfPickPointSpheres();
            // Key code 46 is Delete. Only the most recently added sphere is removed, so pressing
            // it repeatedly undoes picks in reverse order.
            if (num > 0 && e.nChar == 46)
            {
                ctrl.RemovePickPointSphere(num - 1);
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Simple concatenation of two service methods.
        /// </summary>
        /// <param name="viewId">Index of the view to add the pick point sphere to</param>
        /// <param name="x">x-coordinate of pick point sphere</param>
        /// <param name="y">y-coordinate of pick point sphere</param>
        /// <param name="z">z-coordinate of pick point sphere</param>
        protected void AddPoint(int viewId, float x, float y, float z)
        {
            int num = GetNumberOfPointsInView(viewId);
            // The colour cycles every 6 points, matching GetPickPointSphereColor. For example, the
            // 7th point (num 6) gets the same colour as the 1st, so the same index has the same
            // colour in both views. The default branch cannot be reached.
            int iColor = num % 6;
            uint color;
            // Find next color
            switch (iColor)
            {
                case 0: color = 0xFF00CC; break;
                case 1: color = 0x2781FF; break;
                case 2: color = 0x88B01E; break;
                case 3: color = 0xBE9270; break;
                case 4: color = 0xFF91FF; break;
                case 5: color = 0x594DF4; break;
                default: color = 0x646464; break;
            }
            UserInterface.ViewControls[viewId].AddPickPointSphere(x, y, z, (int)color);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Repositions an existing pick point sphere.
        /// </summary>
        /// <param name="viewId">Index of the view to be altered</param>
        /// <param name="ptIndex">Index of the pick point sphere to move</param>
        /// <param name="x">New x-coordinate of pick point sphere</param>
        /// <param name="y">New y-coordinate of pick point sphere</param>
        /// <param name="z">New z-coordinate of pick point sphere</param>
        protected void MovePoint(int viewId, int ptIndex, float x, float y, float z)
        {
            int num = GetNumberOfPointsInView(viewId);
            // The range is checked only in debug builds. In release an invalid index goes to the
            // control unchanged.
            bool sane = (0 <= ptIndex && ptIndex < num);
            System.Diagnostics.Debug.Assert(sane);
            UserInterface.ViewControls[viewId].MovePickPointSphere(ptIndex, x, y, z);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Accessor for the source view control.
        /// </summary>
        protected AxSO_3DVCONTROLLib.AxSO_3DVControl SourceView
        {
            get
            {
                int idx = SourceViewIndex;
                var ret = UserInterface.ViewControls[idx];
                GC.KeepAlive(this);
                return ret;
            }
        }
        /// <summary>
        /// Accessor for the master view control.
        /// </summary>
        protected AxSO_3DVCONTROLLib.AxSO_3DVControl MasterView
        {
            get
            {
                int idx = MasterViewIndex;
                var ret = UserInterface.ViewControls[idx];
                GC.KeepAlive(this);
                return ret;
            }
        }

        /// <summary>
        /// Accessor for the "do we have master points yet?"-flag
        /// </summary>
        protected bool HasMasterPoints
        {
            get
            {
                int numPoints = GetNumberOfPointsInView(MasterViewIndex);
                return numPoints > 0;
            }
        }

        /// <summary>
        /// Accessor for the "do we have source points yet?"-flag
        /// </summary>
        protected bool HasSourcePoints
        {
            get
            {
                int numPoints = GetNumberOfPointsInView(SourceViewIndex);
                return numPoints > 0;
            }
        }
        /// <summary>
        /// Helper switching of pick mode.
        /// </summary>
        /// <param name="viewCtrlIndex">Index of view to switch</param>
        protected void EnablePickPointMode(int viewCtrlIndex)
        {
            // Pick mode 5 turns picking on and mode 0 turns it off. Both helpers clear the spheres
            // too, so switching mode always discards existing points.
            UserInterface.ViewControls[viewCtrlIndex].SetPickMode(5);
            UserInterface.ViewControls[viewCtrlIndex].ClearPickPointSpheres();
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Helper that switches of pick mode.
        /// </summary>
        /// <param name="viewCtrlIndex">Index of view to switch</param>
        protected void DisablePickPointMode(int viewCtrlIndex)
        {
            UserInterface.ViewControls[viewCtrlIndex].SetPickMode(0);
            UserInterface.ViewControls[viewCtrlIndex].ClearPickPointSpheres();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Help method for deletion of currently selected points.
        /// </summary>
        protected void ClearPoints()
        {
            // Do not show "NEXT"-button until enough points are selected
            Owner.UserInterface.NextBtnEnabled = false;
            // Remove pick point spheres from all view controls
            for (int i = 0; i < UserInterface.ViewControls.Count; i++)
            {
                UserInterface.ViewControls[i].ClearPickPointSpheres();
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Shows only the jaw object in primary view. This is useful when the points are supposed to
        /// be selected in the jaws and not in the scan.
        /// </summary>
        protected void ShowJawOnlyInPrimaryView()
        {
            ShowObjectInPrimaryView(-1);
        }

        /// <summary>
        /// This display mechanism hides everythings in primary view that is not either the material reference
        /// or the object with index <c>iObj</c>
        /// </summary>
        /// <param name="objIndex">Index of the object to show on top of material reference. Set to -1 to
        /// show only material reference in primary view.</param>
        protected void ShowObjectInPrimaryView(int objIndex)
        {
            for (int i = 0; i < m_desc.GetNumberOfRegistrationObjects(); ++i)
            {
                // Any object that is neither the master nor objIndex gets hidden.
                Owner.GetViewerObject(i).Visible =
                    (i == m_desc.GetMasterObjectIndex() || i == objIndex);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// This invokes the high level registration routine. It performs the complete registration
        /// of the specified object, including
        /// - rough (point based) registration
        /// - ICP
        /// 
        /// This method will not peform any post-processing, e.g. changing colors, updating screens etc.
        /// </summary>
        protected bool DoAlignment(int iObj)
        {
            System.Diagnostics.Debug.Assert(UserCanSkipMe);
            ShowObjectInPrimaryView(iObj);
            bool result = true;
            var obj = Owner.Description.GetRegistrationObject(iObj).ObjectName;
            var voSource = Owner.GetViewerObject(iObj);
            // If we don't have enough points yet, we do an alignment only  
            // based on view properties
            Matrix4f preTrafo;
            // Only the master view count is checked here. When it has 3 or more points,
            // DoPointBasedAlignment assumes the source view has the same number.
            if (MasterView.GetNumberOfPickPointSpheres() < 3)
            {
                preTrafo = DoViewBasedAlignment(iObj);
            }
            else
            {
                preTrafo = DoPointBasedAlignment(iObj);
            }

            // The resource table entry is updated under the shared lock. Exit sits in finally so
            // the lock is released even if the transformation throws.
            MTMonitor.Enter(PagodaResourceTable.LockObject(),
                "MultiViewRegistration::MultiViewRegistrationWorkflowItem::DoAlignment");
            try
            {
                PagodaResourceTable.ObjectInfo objInfo
                  = PagodaResourceTable.Instance().NeedObjectInfo(obj);

                // The order here is to clear the failure flag, reset, then apply preTrafo. This
                // way the stored transform is exactly the rough alignment and never builds on a
                // previous run.
                objInfo.HasRegFailed = false; // initialize flag (registration success determined here)

                objInfo.ResetTransformation();

                // Transform
                objInfo.TransformObject(preTrafo);

                // Mark as done
                objInfo.IsRoughTrafoValid = true;
            }
            finally
            {
                System.Threading.Monitor.Exit(PagodaResourceTable.LockObject());
            }

            // Registration counts as successful when ICP is skipped. ICP always uses object 0 as
            // master, whatever MasterViewIndex returns.
            result = true;
            if (CanDoICP(iObj))
            {
                result = DoICP(Owner.Description.GetRegistrationObject(0),
                  Owner.Description.GetRegistrationObject(iObj),
                  Owner.GetViewerObject(0), voSource);

                if (!result)
                {
                    ManagedGlobals.logger.Debug("ICP failed.");
                }
            }

            // Try to do additional model matching between O/K/U objects, if possible
            if (result && CanDoOKUKMatching())
            {
                result = DoExtraJawICP();
            }

            // Update colors
            RegistrationObjectDesc sourceDesc = Owner.Description.GetRegistrationObject(iObj);
            // The colour shows the final combined result. The refresh is needed so the new colours
            // appear in the primary view.
            UpdateColors(voSource, result, sourceDesc);
            Owner.PrimaryViewCtrl.PerformRefresh();
            GC.KeepAlive(this);
            return result;
        }
        /// <summary>
        /// This virtual function is called when the selection state of a point in any view control changes.
        /// </summary>
        protected virtual void OnPointCountChanged()
        {
            // Inform parent window that it may enable the "NEXT"-button
            Owner.UserInterface.NextBtnEnabled = UserCanSkipMe;
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Accessor for the primary view control
        /// </summary>
        protected AxSO_3DVControl PrimaryViewCtrl
        {
            get
            {
                AxSO_3DVControl ret = Owner.PrimaryViewCtrl;
                GC.KeepAlive(this);
                return ret;
            }
        }
        /// <summary>
        /// Accessor for the secondary view control. This access does not include the primary view.
        /// E.g. use SecondaryViewCtrls[0] for the jaw view control.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.IndexerName("SecondaryViewCtrls")]
        protected AxSO_3DVControl this[int index]
        {
            get
            {
                // Index 0 here is view control 1, because the primary view at position 0 is
                // skipped.
                var ret = Owner.ViewControls[index + 1];
                GC.KeepAlive(this);
                return ret;
            }
        }
        /// <summary>
        /// Accessor for the number of secondary view controls. This is 1 less than
        /// the number of active view controls, since the primary view is not considered.
        /// </summary>
        protected int NumSecondaryViewCtrls
        {
            get
            {
                int ret = Owner.ViewControls.Count - 1;
                GC.KeepAlive(this);
                return ret;
            }
        }
        /// <summary>
        /// Accessor for the index of the master view.
        /// </summary>
        protected virtual int MasterViewIndex
        {
            get { return 0; }
        }
        /// <summary>
        /// Accessor for the index of the source view.
        /// </summary>
        protected virtual int SourceViewIndex
        {
            get { return 1; }
        }
        /// <summary>
        /// Accessor for the task's description.
        /// </summary>
        protected RegistrationTaskDesc TaskDesc
        {
            get { return m_desc; }
        }
        /// <summary>
        /// <c>True</c> if ICP can be performed for the object with index <c>iObj</c>.
        /// </summary>
        /// <param name="iObj"></param>
        /// <returns></returns>
        protected virtual bool CanDoICP(int iObj)
        {
            // By default ICP is attempted for every object, so derived classes have to override
            // this to exclude some.
            return true;
        }
        /// <summary>
        /// <c>True</c> if descendant can perform OKUK-matching, <c>False</c> otherwise.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanDoOKUKMatching()
        {
            return false;
        }
        /// <summary>
        /// Helper that does color mapping.
        /// </summary>
        /// <param name="iColor">Index of the pick point sphere</param>
        /// <returns>Color value that corresponds to that index</returns>
        protected uint GetPickPointSphereColor(int iColor)
        {
            // This uses the same 6-colour cycle as AddPoint. A negative iColor gives a negative
            // remainder, which falls through to the grey default.
            switch (iColor % 6)
            {
                case 0: return 0xFF00CC;
                case 1: return 0x2781FF;
                case 2: return 0x88B01E;
                case 3: return 0xBE9270;
                case 4: return 0xFF91FF;
                case 5: return 0x594DF4;
                default: return 0x646464;
            }
        }

        private RegistrationTaskDesc m_desc;
        private bool soi;
        #endregion
    }
}
