using System.Collections.Generic;
using SharpGL;
using CalviDex.ProjectedElements.Renderables;

namespace CalviDex.ProjectedElements
{
    /// <summary>
    /// IProjectedElement is defined by a a unique prefixstring and defines all
    /// items for a projection including OpenGL objects for visualization.
    /// </summary>
    public abstract class IProjectedElement
    {
        public IProjectedElement(string uniquePrefix)
        {
            this.UniquePrefix = uniquePrefix;
        }

        public string UniquePrefix { get; protected set; }
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Counts as created only when the list is non-empty, so an implementation returning an
        /// empty list will report no data. Marking objects for deletion keeps this true because
        /// they stay in the list.
        /// </summary>
        public bool OpenGLDataCreated => OpenGLObjects.Count > 0;
        public IList<IOpenGLObject> OpenGLObjects = new List<IOpenGLObject>();
        private readonly object openGLObjectsLock = new object();

        //INTERFACE METHODS **************************************

        /// <summary>
        /// Returns a new list of OpenGLObjects that are needed to allow visualization.
        /// </summary>
        /// <param name="gl">A valid and open OpenGL interface that allows the creation of openGL visualization objects.</param>
        public IList<IOpenGLObject> CreateOpenGLData(OpenGL gl)
        {
            lock (this.openGLObjectsLock)
            {
                // The implementation's list replaces the previous one entirely; the old objects
                // are not marked or kept.
                this.OpenGLObjects = CreateOpenGLDataImpl(gl);
            }

            // Returns the field as it stands after the assignment, which is the same list the
            // caller and later deletion marking share.
            return this.OpenGLObjects;
        }

        /// <summary>
        /// Adds all images and constraints to the given frame. This should follow the following logic:
        /// <para>1) Render the input images (e.g. for surface projection if the input is a light field or for
        ///        IBR Methods: simplified geometries and the used images.</para>
        /// <para>2) Render the projection constraints (e.g. for surface projection: TriangulationConstraints, for
        ///        plane projection: TwistedPlaneConstraints and so on...</para>
        /// <para>3) Add the Output Image.</para>
        /// <para>&gt; Note: If no new data should be set to the frame an empty dictionary may be used.</para>
        /// </summary>
        /// <param name="frame">A valid dictionary to avoid null-pointer exceptions.</param>
        public abstract void AddToProjectionFrame(Dictionary<string, IProjectedRenderConfig> frame);

        /// <summary>
        /// Allows the creation and caching of all openGL objects.
        /// </summary>
        /// <param name="gl">A valid and open OpenGL interface that allows the creation of openGL visualization objects.</param>
        /// <returns>An initialized list of openGL-objects that need to be rendered to show the element.</returns>
        protected abstract IList<IOpenGLObject> CreateOpenGLDataImpl(OpenGL gl);

        /// <summary>
        /// Marks all openGL objects for deletion but keeps them to prevent creation of new objects.
        /// <para>Can be used via auto removal routines for non visible elements or like a dispose call.</para>
        /// </summary>
        public void MarkOpenGLDataForDeletion()
        {
            lock (this.openGLObjectsLock)
            {
                // Objects are only flagged, never removed, so the list keeps its count and this
                // element is not treated as needing new OpenGL data.
                foreach (var o in this.OpenGLObjects)
                {
                    // Each object is also locked so the flag change is serialized with other code
                    // that locks that same object.
                    lock (o)
                    {
                        o.MarkedForDeletion = true;
                    }
                }
            }
        }
    }
}
