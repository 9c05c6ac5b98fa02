namespace ActivityControl
{
    /// <summary>
    /// Thinning of the scan data per skip value: a skip value keeps every (n+1)-th sensor pixel, so
    /// neighbouring points lie (n+1) lateral resolutions apart and the merge radius grows by that
    /// factor.
    /// </summary>
    public class ThinningSettings
    {
        public double[] MergeRadiusFactor { get; } = new double[(int)eSKIPVALUE.SINGLESCAN + 1];

        public static ThinningSettings load()
        {
            var settings = new ThinningSettings();
            for (int skip = 0; skip < settings.MergeRadiusFactor.Length; skip++)
            {
                settings.MergeRadiusFactor[skip] = skip + 1;
            }
            return settings;
        }
    }
}
