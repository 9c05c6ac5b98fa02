namespace Activity
{
    /// <summary>
    /// What a measurement shows: nothing, point clouds (PCM), a mesh (MSH), both, or another mix (PMT);
    /// Calculating and RequiresApproval are the states a scan tab button shows apart from these.
    /// </summary>
    public enum State
    {
        Empty,
        PCM,
        MSH,
        PCM_MESH,
        PMT,
        Calculating,
        RequiresApproval
    }
}
