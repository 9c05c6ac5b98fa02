using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// Use this to indicate access to the main software (code 1, as in the IxbeLix feature of that name).
    /// </summary>
    [Serializable]
    public sealed class MainActivitySoftwareAccessFeature
        : Feature
    {
        public MainActivitySoftwareAccessFeature()
            : base(s_resources.ActivityFeatureMainSoftwareAccess)
        {
        }

        protected internal override ushort Code
        {
            get
            {
                return 1;
            }
        }

    }
}
