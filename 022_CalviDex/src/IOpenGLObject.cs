using SharpGL;

namespace CalviDex
{
    /// <summary>
    /// Base class for OpenGL objects that provides the basic methods to draw an object and delete the 
    /// associated resources from memory.
    /// </summary>
    public abstract class IOpenGLObject
    {
        /// <summary>
        /// Draw the object on the current surface.
        /// </summary>
        /// <remarks>
        /// Also known as 'render'.
        /// </remarks>
        public abstract void Draw(OpenGL gl);

        /// <summary>
        /// Free the associated resources.
        /// </summary>
        public abstract void Destroy(OpenGL gl);

        /// <summary>
        /// Flags if the object is marked for deletion.
        /// </summary>
        /// <remarks>
        /// With wrapping objects that are not intended to be deleted implicitly, it is the wrapper's responsibility to check
        /// for this flag unless it manages the deletion of its children on its own. E.g. if the wrapper decides not to
        /// draw the children for other reasons it should still check for the flag and delete the children if so.
        /// </remarks>
        public bool MarkedForDeletion { get; set; }
    }
}
