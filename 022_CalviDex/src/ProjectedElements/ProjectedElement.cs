/*
 * Base for elements that put render configs into a shared frame dictionary and own GPU objects
 * built from an OpenGL context. CreateOpenGLData swaps in the subclass's new object list under a
 * lock. MarkOpenGLDataForDeletion flags each listed object while holding the same lock.
 */
using System.Collections.Generic;
using SharpGL;
using CalviDex.ProjectedElements.Renderables;

namespace CalviDex.ProjectedElements
{
    public abstract class ProjectedElement
    {
        public bool Visible { get; set; } = true;

        public IList<IOpenGLObject> OpenGLObjects { get; set; } = new List<IOpenGLObject>();
        private readonly object m_openGLObjectsLock = new object();

        protected ProjectedElement(string uniquePrefix)
        {
            UniquePrefix = uniquePrefix;
        }

        public string UniquePrefix { get; protected set; }


        /// <summary>
        /// True once a non-empty list is in place; marking for deletion keeps the list, so this
        /// stays true afterwards.
        /// </summary>
        public bool OpenGLDataCreated => OpenGLObjects.Count > 0;

        public abstract void AddToProjectionFrame(Dictionary<string, IProjectedRenderConfig> frame);

        public IList<IOpenGLObject> CreateOpenGLData(OpenGL gl)
        {
            lock (m_openGLObjectsLock)
            {
                OpenGLObjects = CreateOpenGLDataCore(gl);
            }
            return OpenGLObjects;
        }

        protected abstract IList<IOpenGLObject> CreateOpenGLDataCore(OpenGL gl);

        public void MarkOpenGLDataForDeletion()
        {
            lock (m_openGLObjectsLock)
            {
                foreach (var o in OpenGLObjects)
                {
                    // Takes each object's own lock before setting its flag, so this write is
                    // serialized with other code that locks the same object.
                    lock (o)
                    {
                        o.MarkedForDeletion = true;
                    }
                }
            }
        }
    }
}
