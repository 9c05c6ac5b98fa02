namespace FlexeraFacade
{
    using System;
    using System.Collections.Generic;
    using SO.FlexeraFacade.Core;
    using SO.Licensing;

    /// <summary>
    /// Checks an activation id with the Flexera licence server and names the features it grants.
    /// </summary>
    public static class Facade
    {
        /// <summary>
        /// Asks the server for each mode in checkPriority in turn; the first grant wins. GRANTED
        /// with the granted features, or Disabled with an empty list when nothing is granted.
        /// licenseDirectory is where the caller keeps the ids it checked.
        /// </summary>
        public static Tuple<FeatureStatus, List<Feature>> performLicensingCheck(string serverUrl, string hostId, string activationId, string licenseDirectory, LicensingMode[] checkPriority)
        {
            var features = new List<Feature>();
            var server = new LicenseServer(serverUrl);
            foreach (LicensingMode mode in checkPriority ?? new LicensingMode[0])
            {
                foreach (string featureName in server.RequestFeatures(hostId, activationId, mode.ToString()))
                {
                    features.Add(Feature.FromName(featureName));
                }
                if (features.Count > 0)
                {
                    return Tuple.Create(FeatureStatus.GRANTED, features);
                }
            }
            return Tuple.Create(FeatureStatus.Disabled, features);
        }

        /// <summary>
        /// Customer-facing features are the ones offered for purchase.
        /// </summary>
        public static bool isGCCustomerFacingFeature(Feature feature)
        {
            return feature.IsAvailableForPurchase;
        }
    }
}
