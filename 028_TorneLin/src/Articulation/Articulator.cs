/*
 * Maps an articulator name to an ArticulatorType, ignoring case through ToUpperInvariant; the
 * struct carries no instance data.
 */
namespace TorneLin.Articulation
{
    public struct Articulator
    {
        #region Properties

        public enum ArticulatorType
        {
            Artex, Artist, Denar, Gamma, Protar, SAM, TypeP
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Unknown names fall back to Artex, and TYPEP maps to Protar, so TypeP is never returned;
        /// a null name throws at the ToUpperInvariant call.
        /// </summary>
        public static ArticulatorType GetTypeFromName(string ArticulatorName)
        {
            switch (ArticulatorName.ToUpperInvariant())
            {
                case "ARTEXCARBON":
                    return ArticulatorType.Artex;
                case "ARTEXCN":
                    return ArticulatorType.Artex;
                case "ARTIST":
                    return ArticulatorType.Artist;
                case "DENAR":
                    return ArticulatorType.Denar;
                case "GAMMA":
                    return ArticulatorType.Gamma;
                case "TYPEP":
                    return ArticulatorType.Protar;
                case "SAM3":
                    return ArticulatorType.SAM;
                case "SAM":
                    return ArticulatorType.SAM;
                default:
                    return ArticulatorType.Artex;
            }
        }

        #endregion
    }
}
