/*
 * Checks that changing the culture on the shared ResourceManager switches the returned texts, and
 * that a text missing from German falls back to English.
 */
using System.Globalization;
using SO.Resources;
using Xunit;

namespace Activity.Tests.Resources
{
	public class ResourceManagerTests
	{
		[Fact]
		public void SwitchingTheCultureSwitchesTheTextsAndFallsBackToEnglish()
		{
			ResourceManager texts = ResourceManager.Instance;
			CultureInfo before = texts.Settings.Culture;
			try
			{
				texts.Settings.Culture = CultureInfo.GetCultureInfo("de");
				Assert.Equal("Ja", texts.Yes);
				Assert.Equal("Button fill holes", texts.ButtonFillHoles);

				texts.Settings.Culture = CultureInfo.GetCultureInfo("en");
				Assert.Equal("Yes", texts.Yes);
			}
			finally
			{
				// The instance is shared, so the earlier culture is restored even when an
				// assertion fails.
				texts.Settings.Culture = before;
			}
		}
	}
}
