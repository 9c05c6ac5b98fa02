using System.Collections.Generic;
using System.Globalization;

namespace SO.Resources
{
	/// <summary>The culture the texts are read in, the cultures there are texts for, and the OEM whose texts are shown.</summary>
	public class ResourceManagerSettings
	{
		public enum OEMs
		{
			SelnoTia,
			TelviRen,
			GC,
			PRESIDENT,
		}

		public CultureInfo FallbackCulture { get; } = CultureInfo.GetCultureInfo("en");

		public IList<CultureInfo> SupportedCultures { get; } = new[] { CultureInfo.GetCultureInfo("en"), CultureInfo.GetCultureInfo("de") };

		public CultureInfo Culture { get; set; } = CultureInfo.GetCultureInfo("en");

		public OEMs OEM { get; set; } = OEMs.SelnoTia;
	}
}
