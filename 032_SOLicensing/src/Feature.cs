/*
 * Defines the abstract base for licensable features, each identified by a trimmed name and a
 * numeric code. Lookups by name or code scan AllFeatures, which builds a fresh instance of every
 * listed subclass on each access. Because of that, returned objects are new each time, and
 * comparison goes by code through ==, != and Equals rather than by reference. PurchasableFeatures
 * is filtered from that list once, during static initialization.
 */
using System;
using System.Collections.Generic;
using SO.Resources;

namespace SO.Licensing
{
    [Serializable]
    public abstract class Feature
    {
        /// <summary>
        /// Null, empty or whitespace-only names are rejected; the stored name is trimmed, so "  X "
        /// becomes "X".
        /// </summary>
        protected internal Feature(string name)
        {
            if (String.IsNullOrWhiteSpace(name))
            {
                throw new System.ArgumentNullException("name", "The provided name for the feature is either null or empty");
            }

            this.Name = name.Trim();
        }

        /// <summary>
        /// Trims the input and compares it ordinally and case-sensitively with each feature's
        /// already-trimmed Name; the first match in list order is returned, and no match throws
        /// ArgumentException.
        /// </summary>
        public static Feature FromName(string featureName)
        {
            if (String.IsNullOrWhiteSpace(featureName))
            {
                throw new System.ArgumentNullException("featureName");
            }

            foreach (Feature feature in Feature.AllFeatures)
            {
                if (featureName.Trim().Equals(feature.Name))
                {
                    return feature;
                }
            }

            throw new System.ArgumentException("The provided name does not correspond to an existing feature!", "featureName");
        }

        /// <summary>
        /// The ulong argument is compared against the ushort Code after widening, so any value
        /// above 65535 can never match and always ends in the exception.
        /// </summary>
        internal static Feature FromCode(ulong featureCode)
        {
            foreach (Feature feature in Feature.AllFeatures)
            {
                if ((feature != null) && (featureCode == feature.Code))
                {
                    return feature;
                }
            }

            throw new System.ArgumentException(String.Format("The feature code provided is invalid!"));
        }

        public List<Feature> Subfeatures { get; protected set; } = new List<Feature>();

        public String Name { get; protected internal set; }

        protected internal virtual bool IsAvailableForPurchase { get; } = true;

        protected internal static readonly ResourceManager s_resources = ResourceManager.Instance;

        /// <summary>
        /// Computed once when the type is initialized, keeping every AllFeatures entry whose
        /// IsAvailableForPurchase is true; all callers get this same list instance.
        /// </summary>
        public static List<Feature> PurchasableFeatures { get; } = Feature.ListPurchasableFeatures();

        private static List<Feature> ListPurchasableFeatures()
        {
            List<Feature> list = new List<Feature>();

            foreach (Feature feature in Feature.AllFeatures)
            {
                if (feature.IsAvailableForPurchase)
                {
                    list.Add(feature);
                }
            }

            return list;
        }

        /// <summary>
        /// Equality operators, Equals and FromCode all rely on this value, so two instances with
        /// the same Code compare equal under ==.
        /// </summary>
        protected internal abstract ushort Code { get; }

        /// <summary>
        /// Each get allocates a new list and new feature instances, so every lookup or comparison
        /// that scans it constructs all features again.
        /// </summary>
        private static List<Feature> AllFeatures
        {
            get
            {
                return new List<Feature>()
                {
                    new MainActivitySoftwareAccessFeature(),
                    new DemoUnitSoftwareAccessFeature(),
                    new MultiCaseFeature(),
                    new CastCutFeature(),
                    new VirtualArticulatorFeature(),
                    new SecondDieFeature(),
                    new MultiCaseAndSecondDieFeatures(),
                    new SegmentationFeature(),
                    new ArticulationFeature(),
                    new FtpUploadFeature(),
                    new TextureScanFeature(),
                    new ImpressionScanFeature(),
                    new AllInScanProcedureFeature(),
                    new MultiDiePresentationFeature(),
                    new HybridScanFeature(),
                    new AutoArticulationFeature(),
                    new ComfortModeFeature(),
                    new MapFxImpressionUpgrade(),
                    new MapFxProUpgrade()
                };
            }
        }

        /// <summary>
        /// Two nulls are equal and a null never equals a non-null; otherwise only Code decides.
        /// </summary>
        public static Boolean operator ==(Feature l, Feature r)
        {
            return Object.ReferenceEquals(l, r) || (!Object.ReferenceEquals(l, null) && !Object.ReferenceEquals(r, null) && l.Code == r.Code);
        }

        public static Boolean operator !=(Feature l, Feature r)
        {
            return !(l == r);
        }

        public override int GetHashCode()
        {
            var hashCode = -1594605771;
            // Mixes the object's base hash with the hash of Code using fixed multipliers.
            hashCode = (hashCode * -1521134295) + base.GetHashCode();
            hashCode = (hashCode * -1521134295) + EqualityComparer<ushort>.Default.GetHashCode(this.Code);
            return hashCode;
        }

        public override Boolean Equals(Object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            // Finds the listed feature with the same runtime type as obj and compares this Code
            // with that fresh instance's Code, so obj's own Code is never read; types not in the
            // list fall back to object reference equality, which is already known to be false
            // here.
            foreach (Feature feature in Feature.AllFeatures)
            {
                if (obj.GetType() == feature.GetType())
                {
                    return this.Code == feature.Code;
                }
            }

            return base.Equals(obj);
        }
    }
}
