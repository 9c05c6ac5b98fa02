/*
 * Extension methods that map a CameraScanMode to its localized description from the shared
 * ResourceManager, and that turn the DefaultCameraScanTypes application setting into a
 * CameraScanMode.
 */
using System;
using SO.Resources;

namespace Tools
{
    public static class CameraScanModeExtension
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static String Description(this CameraScanMode val)
        {
            switch (val)
            {
                case CameraScanMode.PrimaryCameraOnly:
                    return s_resources.PrimaryCameraOnly;
                case CameraScanMode.AllAvailableCameras:
                    return s_resources.AllAvailableCameras;
            }
            // Any mode without a case above yields null, so callers that display the text must
            // handle a missing description.
            return null;
        }

        /// <summary>
        /// The scan mode that the camera setting stands for.
        /// </summary>
        public static CameraScanMode AsCameraScanMode(this SO.ApplicationSettings.Enumerations.DefaultCameraScanTypes val)
        {
            // Only AllAvailable selects all cameras. Every other setting value falls back to the
            // primary camera.
            return val == SO.ApplicationSettings.Enumerations.DefaultCameraScanTypes.AllAvailable
                ? CameraScanMode.AllAvailableCameras
                : CameraScanMode.PrimaryCameraOnly;
        }
    }
}
