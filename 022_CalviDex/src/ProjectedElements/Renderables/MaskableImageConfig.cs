namespace CalviDex.ProjectedElements.Renderables
{
    /// <summary>
    /// Just a RenderedImageConfig that additionally contains the
    /// maximum mask value that is to be rendered.
    /// </summary>
    internal sealed class MaskableImageConfig : RenderedImageConfig
    {
        /// <summary>
        /// The base class supplies the image and projection settings; this only records the highest
        /// mask value to render.
        /// </summary>
        public MaskableImageConfig(IOpenGLObject image, ImageProjectionSettings projectionSettings, byte maximumMask) : base(image, projectionSettings)
        {
            MaximumMask = maximumMask;
        }

        public byte MaximumMask { get; set; }
    }
}
