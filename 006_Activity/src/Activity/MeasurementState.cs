namespace Activity
{
    /// <summary>
    /// What a measurement shows: nothing, point clouds (PCM), a mesh (MSH), both, or another mix (PMT).
    /// </summary>
    public enum State
    {
        Empty,
        PCM,
        MSH,
        PCM_MESH,
        PMT
    }
}
