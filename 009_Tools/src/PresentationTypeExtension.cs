/*
 * Extension methods on PresentationType: tests for the holder a mode uses, a localised display
 * text for each mode, and the default mode taken from the application settings.
 */
namespace Tools
{
    using SO.Resources;

    public static class PresentationTypeExtension
    {
        static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        /// <summary>
        /// The presentation mode that new jaws get: the user's default presentation setting, whose
        /// values carry the names of presentation modes.
        /// </summary>
        public static PresentationType GetDefaultPresentationModeActivated()
        {
            // Maps the settings enum member by member. Any setting other than Every2ndTooth,
            // MultiDie and MultiDiePlus gives EveryTooth.
            switch (SO.ApplicationSettings.Properties.Settings.Default.DefaultPresentationType)
            {
                case SO.ApplicationSettings.Enumerations.DefaultPresentationTypes.Every2ndTooth:
                    return PresentationType.Every2ndTooth;
                case SO.ApplicationSettings.Enumerations.DefaultPresentationTypes.MultiDie:
                    return PresentationType.MultiDie;
                case SO.ApplicationSettings.Enumerations.DefaultPresentationTypes.MultiDiePlus:
                    return PresentationType.MultiDiePlus;
                default:
                    return PresentationType.EveryTooth;
            }
        }
        /// <summary>
        /// Modes whose teeth are presented in the object holder, one group after another.
        /// </summary>
        public static bool ScannedInObjectHolder(this PresentationType val)
        {
            // Every3rdTooth counts here, although the default setting never produces it.
            return val == PresentationType.EveryTooth || val == PresentationType.Every2ndTooth || val == PresentationType.Every3rdTooth;
        }

        /// <summary>
        /// Modes whose dies are presented in the multi-die holder.
        /// </summary>
        public static bool ScannedInMultiDieHolder(this PresentationType val)
        {
            return val == PresentationType.MultiDie || val == PresentationType.MultiDiePlus;
        }

        public static string Description(this PresentationType val)
        {
            // Undefined, and any value without a case below, give null.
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
                case PresentationType.Every2ndTooth:
                {
                    // Every2ndTooth uses the SecondDie text rather than a PresentationMode_ entry.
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
