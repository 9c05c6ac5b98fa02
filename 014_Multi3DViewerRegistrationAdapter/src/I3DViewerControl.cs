/*
 * Contract for controls that push one customization set onto their viewers.
 */
namespace Multi3DViewerRegistrationAdapter
{
    interface I3DViewerControl
    {
        void ApplyViewerCustomization(ViewerCustomizationData viewerCustomization);
    }
}
