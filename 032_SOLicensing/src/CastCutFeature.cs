using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// Use this to indicate access to the cast cut feature (code 3, as in the IxbeLix feature of that name); it is not for sale.
    /// </summary>
    [Serializable]
    public sealed class CastCutFeature
        : Feature
    {
        public CastCutFeature()
            : base(s_resources.ActivityFeatureTweedModel)
        {
        }

        protected internal override ushort Code
        {
            get
            {
                return 3;
            }
        }

        protected internal override bool IsAvailableForPurchase
        {
            get
            {
                return false;
            }
        }

    }
}
