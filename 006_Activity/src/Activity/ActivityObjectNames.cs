namespace Activity
{
    /// <summary>
    /// Names of the 3D view's buttons that the window's own buttons follow.
    /// </summary>
    internal static class ActivityObjectNames
    {
        public const string SeparationUndoService = "SeparationUndoService";
        public const string SeparationLingual = "SeparationLingual";
        public const string Depth = "Depth";
        public const string SeparationBuccal = "SeparationBuccal";
        public const string ProjectSaveService = "ProjectSaveService";
    }
}
