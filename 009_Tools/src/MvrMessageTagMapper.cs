/*
 * Turns MVR message tags into text from the shared resource manager, so a tag sent by the
 * registration process can be shown as a localized message. Tags without their own entry are
 * passed back unchanged.
 */
using System;

namespace Tools
{
    public static class MvrMessageTagMapper
    {
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        public static string GetMessage(string messageTag)
        {
            // Null and empty tags skip the check: null falls through to the default and returns
            // null, and an empty tag returns an empty string. Any other tag must start with
            // upper-case "MVR", or an ArgumentException is thrown.
            if (!string.IsNullOrEmpty(messageTag))
            {
                if (!messageTag.StartsWith("MVR")) throw new ArgumentException("Invalid MVR message tag.");
            }

            switch (messageTag)
            {
                case "MVR_VERIFY_RESULT_V2":
                    return s_resources.MVR_VERIFY_RESULT_V2;
                case "MVR_ICP_IN_PROGRESS":
                    return s_resources.MVR_ICP_IN_PROGRESS;
                case "MVR_OKUK_MATCHING_IN_PROGRESS":
                    return s_resources.MVR_OKUK_MATCHING_IN_PROGRESS;
                case "MVR_COMPLETED":
                    return s_resources.MVR_COMPLETED;
                case "MVR_CANCELED":
                    return s_resources.MVR_CANCELED;
                case "MVR_DOUBLE_VIEW_REG":
                    return s_resources.MVR_DOUBLE_VIEW_REG;
                case "MVR_ERROR":
                    return s_resources.Error;
                // MVR_AUTOREG_IN_PROGRESS and MVR_PREPROCESSING both show the same
                // AutoRegInProgress text, and MVR_ERROR uses the general Error text.
                case "MVR_AUTOREG_IN_PROGRESS":
                    return s_resources.AutoRegInProgress;
                case "MVR_PATCHING_MODEL_SCAN":
                    return s_resources.MVR_PATCHING_MODEL_SCAN;
                case "MVR_PREPROCESSING":
                    return s_resources.AutoRegInProgress;
                case "MVR_VERIFY_RESULT":
                    return s_resources.MVR_VERIFY_RESULT;
                case "MVR_VERIFY_RESULT_VESTI":
                    return s_resources.MVR_VERIFY_RESULT_VESTI;
                case "MVR_POSTPROCESSING":
                    return s_resources.MVR_POSTPROCESSING;
                case "MVR_DO_YOU_LIKE_THE_RESULT":
                    return s_resources.MVR_DO_YOU_LIKE_THE_RESULT;
                case "MVR_VERIFY_RESULT_MDPLUS":
                    return s_resources.MVR_VERIFY_RESULT_MDPLUS;
                case "MVR_VERIFY_RESULT_DBLCLICK":
                    return s_resources.MVR_VERIFY_RESULT_DBLCLICK;
                case "MVR_VERIFY_RESULT_MDPLUS_DBLCLICK":
                    return s_resources.MVR_VERIFY_RESULT_MDPLUS_DBLCLICK;
                case "MVR_VERIFY_RESULT_VESTI_DBLCLICK":
                    return s_resources.MVR_VERIFY_RESULT_VESTI_DBLCLICK;
                case "MVR_DOUBLE_VIEW_REG_DBLCLICK":
                    return s_resources.MVR_DOUBLE_VIEW_REG_DBLCLICK;
                // An MVR tag with no case here is returned as is, so the caller shows the raw tag.
                default:
                    return messageTag;
            }
        }
    }
}
