/*
 * Abstract base pairing an OpenGL object with a model matrix; subclasses compute that matrix from
 * axis positions and a Scanner.
 */
using System.Collections.Generic;
using ActivityControl;
using RaltaTor;

namespace CalviDex.ProjectedElements.Renderables
{
    public abstract class IProjectedRenderConfig
    {
        public IOpenGLObject OpenGLObject { get; set; }

        public abstract SimpleTrafo ModelMatrixForScannerPosition(IDictionary<int, float> axesPosition, Scanner scanner);
        public SimpleTrafo ModelMatrix { get; set; }
    }
}
