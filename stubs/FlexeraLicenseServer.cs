// Stands in for the Flexera licensing client and its licence server (outside code that is not
// available here). It always refuses: no feature is ever granted, for any host or activation id,
// and no connection is made to any address.
using System.Collections.Generic;

namespace SO.FlexeraFacade.Core
{
    public sealed class LicenseServer
    {
        public LicenseServer(string serverUrl)
        {
            ServerUrl = serverUrl;
        }

        public string ServerUrl { get; }

        /// <summary>
        /// The names of the features granted to the host for the activation id under the given
        /// kind of licence: none.
        /// </summary>
        public IList<string> RequestFeatures(string hostId, string activationId, string licensingMode)
        {
            return new List<string>();
        }
    }
}
