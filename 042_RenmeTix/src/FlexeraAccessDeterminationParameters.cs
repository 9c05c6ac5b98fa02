/*
 * Adds a server URL and activation IDs keyed by type to the base parameters' fresh warning lists
 * and copied log.
 */
using System.Collections.Generic;
using SO.Licensing;

namespace FlexeraFacade
{
    public class FlexeraAccessDeterminationParameters : AccessDeterminationParameters
    {
        public string FlexeraServerUrl;
        /// <summary>
        /// Keys whose type FlexeraHelpers does not map make its type-based helpers throw.
        /// </summary>
        public Dictionary<FlexeraHelpers.FlexeraActivationIdType, string> FlexeraActivationIds;

        public FlexeraAccessDeterminationParameters(
            string sensorId,
            List<string> logMessages,
            string flexeraServerUrl,
            Dictionary<FlexeraHelpers.FlexeraActivationIdType, string> flexeraActivationIds) : base(sensorId, logMessages)
        {
            FlexeraServerUrl = flexeraServerUrl;
            FlexeraActivationIds = flexeraActivationIds;
        }
    }
}
