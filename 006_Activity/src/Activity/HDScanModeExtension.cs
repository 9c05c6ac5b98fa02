/*
 * Turns an HDScanMode into localized text from the shared resource manager; any value other than
 * Disabled or Enabled yields null.
 */
using SO.Resources;

namespace Activity
{
    public static class HDScanModeExtension
    {
        static readonly ResourceManager s_resources = ResourceManager.Instance;

        public static string Description(this HDScanMode val)
        {
            switch (val)
            {
                case HDScanMode.Disabled:
                    return s_resources.Disabled;
                case HDScanMode.Enabled:
                    return s_resources.Enabled;
            }
            return null;
        }
    }
}
