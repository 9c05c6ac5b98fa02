namespace ActivityControl
{
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.Serialization.Json;
	using System.Text;
	using System.Xml;
	using SO.Logging;
	using BelvoVex;
	using Tools;
	using Logger = SO.Logging.Logger;

	public static class ScanStrategyReader
	{
		private static readonly Logger s_logger = Logger.GetLogger("ScanStrategy");

		/// <summary>
		/// The custom file wins when it contains the strategy; otherwise the default file is used,
		/// and the result is null if neither has it.
		/// </summary>
		public static List<MeasurementInstruction> GetMeasurementInstructions(string strategyName)
		{
			List<MeasurementInstruction> ret = null;

			// Use custom strategy (CST-783)
			var customStrategyFilePath = new FilePath(ResourceDirectories.ResourcesDir, "Strategy_custom.xml");
			var defaultStrategyFilePath = new FilePath(ResourceDirectories.ResourcesDir, "Strategy.xml");

			if (customStrategyFilePath.FileExists())
			{
				s_logger.Debug("Found Strategy_custom.xml at {0}", customStrategyFilePath.Path);
				ret = LoadMeasurementInstructions(customStrategyFilePath, strategyName);
				if (ret != null)
				{
					s_logger.Debug("Using Strategy {0} from custom Strategy at {1}.", strategyName, customStrategyFilePath.Path);
				}
			}

			if (ret == null)
			{
				ret = LoadMeasurementInstructions(defaultStrategyFilePath, strategyName);
				if (ret != null)
				{
					s_logger.Debug("Using Strategy {0} from default Strategy at {1}.", strategyName, defaultStrategyFilePath.Path);
				}
			}

			return ret;
		}

		/// <summary>
		/// Load measurement instructions from an xml file.
		/// </summary>
		/// <param name="strategyFilePath"> Path to load the xml file from. </param>
		/// <param name="strategyName"> Load the specified strategy. Note that the file may not contain the requested </param>
		/// <returns> Null if the file does not contain the requested strategy otherwise the requested strategy. </returns>
		private static List<MeasurementInstruction> LoadMeasurementInstructions(FilePath strategyFilePath, string strategyName)
		{
			// Load data
			var xmlDocument = new XmlDocument();
			// Throws if the file is missing; only the custom file is checked for existence first.
			xmlDocument.Load(XmlReader.Create(strategyFilePath.Path));


			// The name is inserted unescaped, so a strategy name containing a double quote breaks
			// the XPath.
			var xpath = $".//Strategy[Name = \"{strategyName}\"]/MeasurementInstructions";
			var measurementInstructionNode = xmlDocument.SelectSingleNode(xpath);
			if (measurementInstructionNode == null)
			{
				return null;
			}

			// The way this program is designed a MeasurementInstruction is first serialized to Json and then written and read to/from an XML-file
			// So for a correct serialization the Json serializable data needs to be retained 
			var instructions = measurementInstructionNode.InnerText;
			// Encoding.Unicode produces UTF-16 bytes, which the JSON serializer detects from the
			// stream.
			var memoryStreamForDeserialization = new MemoryStream(Encoding.Unicode.GetBytes(instructions));
			var serializer = new DataContractJsonSerializer(typeof(List<MeasurementInstruction>));
			return serializer.ReadObject(memoryStreamForDeserialization) as List<MeasurementInstruction>;
		}
	}
}
