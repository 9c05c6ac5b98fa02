/*
 * Gives the workflow numbered 3D view controls. Implementations prepare a given number of
 * controls, hand them out by index and release them again, and they can limit the display to the
 * primary view. The static fields hold shared pick-type and draw-mode codes set in the static
 * constructor. PrimaryViewControl is index 0 unless a subclass overrides it.
 */
namespace MultiViewRegistration
{
    using AxSO_3DVCONTROLLib;
    using System.Runtime.InteropServices;

    public abstract class ViewControlProvider
    {
        /// <summary>
        /// Public and writable statics, so a change made anywhere affects every user of these
        /// codes.
        /// </summary>
        public static int MVRPickType;
        public static int NoPickingPickType;
        public static int ObjectPickingPickType;
        public static short PointRenderingDrawMode;

        static ViewControlProvider()
        {
            PointRenderingDrawMode = 0;
            ObjectPickingPickType = 3;
            NoPickingPickType = 0;
            MVRPickType = 5;
        }

        public ViewControlProvider()
        {
        }

        public abstract AxSO_3DVControl AcquireViewControl(int index);

        public abstract void PrepareViewControls(int count);
        public abstract void ReleaseViewControl(int index);
        public abstract bool ShowPrimaryViewOnly { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }
        public abstract int Count { get; }
        /// <summary>
        /// Gives the indexer the metadata name ViewControl instead of the default Item.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("ViewControl")]
        public abstract AxSO_3DVControl this[int index] { get; }

        public virtual AxSO_3DVControl PrimaryViewControl =>
            this[0];
    }
}
