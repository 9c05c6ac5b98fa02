/*
 * Maps activation ID types to resource keys, display strings, file names and host IDs, and
 * supports only Operational and Demo. The key from TranslationKey is meant to be passed to
 * GetStringResource, which returns null for an unknown key instead of throwing. The three
 * type-based helpers throw for any other type.
 */
using SO.Resources;
using System;

    public class FlexeraHelpers
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public enum FlexeraActivationIdType
        {
            Operational,
            Demo,
            // Further ids the programs name; the helpers below know only the two above and
            // throw for these, as for any other type.
            Main,
            Visible,
            DemoMapFX,
            SO_ACCESS_1U,
            SO_ACCESS_2U
        }

        public static string TranslationKey(FlexeraActivationIdType type)
        {
            switch (type)
            {
                case FlexeraActivationIdType.Operational:
                    return "FlexeraActivationIdTypeOperational";

                case FlexeraActivationIdType.Demo:
                    return "FlexeraActivationIdTypeDemo";

                default:
                    throw new Exception($"Invalid type {type}");
            }
        }

        /// <summary>
        /// An unknown key returns null, so callers must handle a missing display string.
        /// </summary>
        public static string GetStringResource(string translationKey)
        {
            switch (translationKey)
            {
                case "FlexeraActivationIdTypeOperational":
                    return s_resources.FlexeraActivationIdTypeOperational;

                case "FlexeraActivationIdTypeDemo":
                    return s_resources.FlexeraActivationIdTypeDemo;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Operational maps to "id" and Demo to "demo". Any other type throws.
        /// </summary>
        public static string FlexeraActivationIdFilename(FlexeraActivationIdType type)
        {
            switch (type)
            {
                case FlexeraActivationIdType.Operational:
                    return "id";

                case FlexeraActivationIdType.Demo:
                    return "demo";

                default:
                    throw new Exception($"Invalid type {type}");
            }
        }

        /// <summary>
        /// Example: sensor "S1" with activation "A2" gives "S1::A2" for Operational and
        /// "demo::S1::A2" for Demo, so the two host IDs never collide.
        /// </summary>
        public static string HostId(FlexeraActivationIdType type, string sensorId, string activationId)
        {
            switch (type)
            {
                case FlexeraActivationIdType.Operational:
                    return $"{sensorId}::{activationId}";

                case FlexeraActivationIdType.Demo:
                    return $"demo::{sensorId}::{activationId}";

                default:
                    throw new Exception($"Invalid type {type}");
            }
        }
    }
