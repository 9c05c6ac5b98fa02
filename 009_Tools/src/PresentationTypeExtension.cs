namespace Tools
{
    using SO.Resources;

    public static class PresentationTypeExtension
    {
        static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;
        /// <summary>
        /// Localized text for each presentation mode. Undefined, and any value not listed, returns
        /// null.
        /// </summary>
        public static string Description(this PresentationType val)
        {
            switch (val)
            {
                case PresentationType.Undefined:
                {
                    break;
                }
                case PresentationType.Skip:
                {
                    return s_resources.PresentationMode_SkipPresentation;
                }
                case PresentationType.AllTeethAtOnce:
                {
                    return s_resources.PresentationMode_AllTeethAtOnce;
                }
                // This case uses the SecondDie resource, not a PresentationMode_ key.
                case PresentationType.Every2ndTooth:
                {
                    return s_resources.SecondDie;
                }
                case PresentationType.Every3rdTooth:
                {
                    return s_resources.PresentationMode_Each3rdTooth;
                }
                case PresentationType.MultiDie:
                {
                    return s_resources.MultiDie;
                }
                case PresentationType.EveryTooth: 
                {
                    return s_resources.PresentationMode_EachSingleTooth;
                }
                case PresentationType.CompleteJaw:
                {
                    return s_resources.PresentationMode_CompleteJaw;
                }
                case PresentationType.CompleteJawFast:
                {
                    return s_resources.PresentationMode_CompleteJawFast;
                }
                case PresentationType.Impression:
                {
                    return s_resources.ScanModeImpression;
                }
                case PresentationType.HybridScan:
                {
                    return s_resources.PresentationMode_Hybrid;
                }
                case PresentationType.MultiDiePlus:
                {
                    return s_resources.PresentationMode_MultiDiePlus;
                }
            }
            return null;
        }
    }
}
