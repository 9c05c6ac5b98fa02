using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// Use this to indicate access to the Multi Case feature (code 2, as in the IxbeLix feature of that name).
    /// </summary>
    [Serializable]
    public sealed class MultiCaseFeature
        : Feature
    {
        public MultiCaseFeature()
            : base(s_resources.MultiCase)
        {
        }

        protected internal override ushort Code
        {
            get
            {
                return 2;
            }
        }

    }
}
