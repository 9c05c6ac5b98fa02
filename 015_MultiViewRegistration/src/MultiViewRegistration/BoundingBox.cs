namespace MultiViewRegistration
{
	/// <summary>
	/// An axis-aligned box, e.g. around the scans of a viewer object.
	/// </summary>
	public class BoundingBox
	{
		public float MinX { get; set; }
		public float MaxX { get; set; }
		public float MinY { get; set; }
		public float MaxY { get; set; }
		public float MinZ { get; set; }
		public float MaxZ { get; set; }
	}
}
