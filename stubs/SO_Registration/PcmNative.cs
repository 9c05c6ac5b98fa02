// Stands in for the native point-cloud extraction of the PCM library (PcmNative): makes a point cloud
// of the valid pixels of each PCM of a block, in object coordinates (the PCM's trafo applied), in
// millimetres (the PCM holds micrometres).
using System.Collections.Generic;
using PcmStorage;

public static unsafe class PcmNative
{
	public static void ExtractPointClouds(ByteLengthBlock* pcms, NativePointCloudArray* pcmClouds, int skipPixelsX, int skipPixelsY, bool genNormals)
	{
		var clouds = (List<float[]>)NativeBlock.Get(pcmClouds);
		foreach (PcmFile pcm in (List<PcmFile>)NativeBlock.Get(pcms))
		{
			var pts = new List<float>();
			float[] t = pcm.Trafo;
			for (int y = 0; y < pcm.Height; y += skipPixelsY + 1)
				for (int x = 0; x < pcm.Width; x += skipPixelsX + 1)
				{
					int i = y * pcm.Width + x;
					if (!pcm.IsValid(i))
						continue;
					float px = pcm.Xyz[3 * i], py = pcm.Xyz[3 * i + 1], pz = pcm.Xyz[3 * i + 2];
					pts.Add(0.001f * (t[0] * px + t[1] * py + t[2] * pz + t[3]));
					pts.Add(0.001f * (t[4] * px + t[5] * py + t[6] * pz + t[7]));
					pts.Add(0.001f * (t[8] * px + t[9] * py + t[10] * pz + t[11]));
				}
			clouds.Add(pts.ToArray());
		}
	}
}
