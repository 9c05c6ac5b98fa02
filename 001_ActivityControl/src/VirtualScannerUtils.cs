using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using ActivityCommon;
using ActivityControl.Properties;
using SO.ScannerInfo;
using FlexeraFacade;
using MotorControl;
using AlneVik;
using MelbeRix;
using Tools;
using static ActivityControl.ImageDumping;
using Logger = SO.Logging.Logger;


namespace ActivityControl
{
	#region Virtual sensor related methods

	public static class VirtualScannerUtils
	{
		#region public fields

		/// <summary>
		/// The fringe counter is not advanced in this class. Callers pass it in as globalCounter.
		/// </summary>
		public static int s_acquireFringeImages_VirtualCameraLoadedFringeImageSetCounter = 0;
		public static int s_acquireRGBTextureImages_VirtualCameraLoadedColorImageSetCounter = 0;

		#endregion

		#region private fields

		private static readonly Logger logger = Logger.GetLogger("ScanningVirtual");
		private static readonly string m_virtualScannerFilePath =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "3D-Scanner", "VirtualScanner.xml");

		#endregion

		/// <summary>
		/// Virtual Scanner: Find fringe images on the disk
		/// </summary>
		public static FlatImage FindVirtualScannerPreExistingFringeImages(int cameraIndex, uint numberOfFringeImages, int globalCounter, (uint imageWidth, uint imageHeight, uint imageStride, uint subSamplingX, uint subSamplingY, uint binning) imageParameter)
		{
			var fringeImageSetNames = DumpFringeImageSetNames("", cameraIndex, globalCounter, numberOfFringeImages, "").ToList();
			return FindVirtualScannerPreExistingImages("ImageSets/FringeImages/Subfolder",
													   fringeImageSetNames,
													   imageParameter);
		}

		/// <summary>
		/// Virtual Scanner: Find color images on the disk
		/// </summary>
		public static FlatImage FindVirtualScannerPreExistingColorImages(int cameraIndex, (uint imageWidth, uint imageHeight, uint imageStride, uint subSamplingX, uint subSamplingY, uint binning) imageParameter)
		{
			// Post-increment means the first call loads colour set 0, and the next call loads set
			// 1.
			var colorImageSetNames = DumpColorImageSetNames("", cameraIndex, s_acquireRGBTextureImages_VirtualCameraLoadedColorImageSetCounter++, "").ToList();
			return FindVirtualScannerPreExistingImages("ImageSets/ColorImages/Subfolder",
													   colorImageSetNames,
													   imageParameter);
		}

		/// <summary>
		/// Finds pre-existing images inside the Virtual scanner directory
		/// </summary>
		/// <param name="virtualScannerDirectoryKey">The Virtual Scanner.xml subsection key to search in</param>
		/// <param name="filenames">File names of the fringe images</param>
		/// <param name="imageParameter"></param>
		/// <returns>One or more fringe images or an empty image if nothing could be found</returns>
		private static FlatImage FindVirtualScannerPreExistingImages(string virtualScannerDirectoryKey, List<string> filenames, (uint imageWidth, uint imageHeight, uint imageStride, uint subSamplingX, uint subSamplingY, uint binning) imageParameter)
		{
			(uint imageWidth, uint imageHeight, uint imageStride, uint subSamplingX, uint subSamplingY, uint binning) ip = imageParameter;

			uint imageWidth = ip.imageWidth;
			uint imageHeight = ip.imageHeight;
			uint imageStride = ip.imageStride;
			uint subSamplingX = ip.subSamplingX;
			uint subSamplingY = ip.subSamplingY;
			uint binning = ip.binning;

			// If the subfolder node is absent, the result is a zero-filled image with one plane
			// per requested file name rather than an exception.
			if (GetVirtualScannerNodeValue("VirtualScanner/" + virtualScannerDirectoryKey) == null)
			{
				logger.Info("Missing VirtualScanner/" + virtualScannerDirectoryKey);
				return new FlatImage(imageWidth, imageHeight, imageStride, subSamplingX, subSamplingY, binning, (uint)filenames.Count);
			}

			try
			{
				// sort all matching image source directories by resolution
				List<string> sortedFringeImageSourceDirectories = VirtualScannerDirectoriesSortedByResolutionMatch((int)imageWidth, (int)imageHeight, virtualScannerDirectoryKey);

				// remove all image source directories that do not contain the images we want to load
				sortedFringeImageSourceDirectories = sortedFringeImageSourceDirectories.Where(dir => File.Exists(Path.Combine(dir, filenames[0]))).ToList();

				// Each pixel is one byte, so a 640x480 image takes 307200 bytes per plane. Planes
				// are packed by width times height, not by stride.
				var singleImageSizeInDataPointsPayload = (int)imageWidth * (int)imageHeight;

				if (sortedFringeImageSourceDirectories.Any())
				{
					logger.Info("Loading images starting with " + filenames[0]);
					var offset = 0;

					var flatImage = new FlatImage(imageWidth, imageHeight, imageStride, subSamplingX, subSamplingY, binning, (uint)filenames.Count);
					foreach (var filename in filenames)
					{
						var imagePath = Path.Combine(sortedFringeImageSourceDirectories.First(), filename);
						var bitmap = (Bitmap)Image.FromFile(imagePath);

						// Only 8-bit indexed bitmaps fit the one-byte-per-pixel layout assumed
						// here.
						Trace.Assert(bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

						var buffer = ImageUtils.BitmapToByteBuffer(bitmap, false);
						// This clamps the copy to the smaller of the bitmap data and one plane, so
						// a larger bitmap is truncated.
						int numberBytesToCopy = Math.Min(singleImageSizeInDataPointsPayload, buffer.Length);

						// When the widths match, the rows are already laid out as the target
						// expects and can be copied in one block.
						if (bitmap.Width == imageWidth)
						{
							Array.Copy(buffer, 0, flatImage.m_imageDataPtr, offset, numberBytesToCopy);
						}
						else
						{
							var lineLength = Math.Min((int)imageWidth, bitmap.Width); // copy the actual image resolution
							var lineCount = Math.Min((int)imageHeight, bitmap.Height);
							for (var l = 0; l < lineCount; ++l)
							{
								// Rows keep the target width even when the bitmap is narrower. For
								// example, with a target width of 640 and a bitmap width of 600,
								// row 2 lands at offset+1280 and the last 40 bytes of each row
								// stay zero.
								var loopOffset = offset + (int)imageWidth * l;  // put it into a buffer with the desired width
								Array.Copy(buffer, bitmap.Width * l, flatImage.m_imageDataPtr, loopOffset, lineLength);// copy a single line
							}
						}

						bitmap.Dispose();
						offset += singleImageSizeInDataPointsPayload;
					}

					return flatImage;
				}

				// This also falls through to the empty image at the end.
				logger.Warn($"Couldn't find pre-existing images starting with {filenames[0]} for {imageWidth}x{imageHeight} at {subSamplingY};{binning} binning");
			}
			catch (Exception exception)
			{
				logger.Error(exception, $"While trying to find pre-existing images starting with {filenames[0]} for {imageWidth}x{imageHeight} at {subSamplingY};{binning} binning");
			}

			return new FlatImage(imageWidth, imageHeight, imageStride, subSamplingX, subSamplingY, binning, (uint)filenames.Count);
		}

		/// <summary>
		/// Fetches single nodes from the virtual scanner XML
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		private static string GetVirtualScannerNodeValue(string node)
		{
			// The file is reloaded from disk on every lookup, so edits take effect without a
			// restart. The load throws if the file is absent.
			var virtualScannerXml = new XmlDocument();
			virtualScannerXml.Load(m_virtualScannerFilePath);
			return virtualScannerXml.SelectSingleNode(node)?.InnerText;
		}

		/// <summary>
		/// Fetches a list of all matching image source directories sorted by resolution
		/// </summary>
		private static List<string> VirtualScannerDirectoriesSortedByResolutionMatch(int width, int height, string nodeName)
		{
			string scanBaseDirectory = GetVirtualScannerNodeValue("VirtualScanner/ScanBaseDirectory");
			string subdirectory = GetVirtualScannerNodeValue("VirtualScanner/" + nodeName);

			var sortedFringeImageSourceDirectories = new List<string>(Directory.GetDirectories(Path.Combine(scanBaseDirectory, subdirectory)));

			(int, int) toRes(string s)
			{
				// Names that do not parse as two integers separated by 'x' count as resolution 0x0
				// and sort by their distance from that.
				var resSplit = Path.GetFileName(s).Split('x');
				if (resSplit.Length != 2
					|| !int.TryParse(resSplit[0], out int resWidth)
					|| !int.TryParse(resSplit[1], out int resHeight))
				{
					return (0, 0);
				}
				return (resWidth, resHeight);
			}

			int distanceToTarget((int width, int height) res)
			{
				// This is the sum of the width and height gaps. For a 1280x1024 target, a 1280x960
				// folder scores 64 and a 640x480 folder scores 1184.
				return Math.Abs(res.width - width) + Math.Abs(res.height - height);
			}

			// Closest resolution comes first. List.Sort gives no defined order among folders with
			// equal distance.
			sortedFringeImageSourceDirectories.Sort((a, b) => distanceToTarget(toRes(a)).CompareTo(distanceToTarget(toRes(b))));

			return sortedFringeImageSourceDirectories;
		}

		/// <summary>
		/// Virtual Scanner: Replaces actual MotorControllerCard with a local copy
		/// </summary>
		public static MotorControllerCard CreateFakeMotorControllerCard()
		{
			var firmwareVersion = GetVirtualScannerNodeValue("VirtualScanner/FirmwareVersionNumber");
			// Scanner properties are set from the configured firmware number before the card
			// object exists.
			DeviceInfo.Current.setScannerPropertiesAccordingToFirmware(firmwareVersion, ActivityRegKey.sScannerMode);

			return new MotorControllerCard();
		}

		public static bool ReadVirtualScannerEnabledFlag()
		{
			if (!ValidateVirtualScannerXmlFile(m_virtualScannerFilePath))
			{
				return false;
			}

			logger.Info("Found valid VirtualScanner.xml: '" + m_virtualScannerFilePath + "'.");
			// The comparison is case-insensitive, so "True" and "TRUE" also enable the scanner.
			var virtualScannerEnabled = GetVirtualScannerNodeValue("VirtualScanner/Enabled").ToLowerInvariant().Equals("true");
			logger.Info($"Virtual Scanner enabled flag is '{virtualScannerEnabled}'.");
			return virtualScannerEnabled;
		}

		public static bool VirtualScannerValidateFringeImagesEnabled()
		{
			// A missing Validate node counts as false.
			return GetVirtualScannerNodeValue("VirtualScanner/ImageSets/FringeImages/Validate")?.ToLowerInvariant()?.Equals("true") ?? false;
		}

		/// <summary>
		/// Takes the target file path and tries to find an equivalent pre-existing PCM file in the
		/// virtual scanner directories
		/// The most important Pcm properties, that must match:
		/// * dentitionType
		/// * Jaw Type (Upper, Lower, Bite, ...)
		/// * Fringe Pattern Sequence
		/// Fringe Pitch
		/// * dentalAppRegKeyVersion
		/// </summary>
		/// <param name="targetPcmFilePath">The targeted file path containing the name, strategy and pcm properties as suffix</param>
		/// <returns>A path to an equivalent pre-existing PCM file - may return an invalid path in case of failure</returns>
		public static string FindPreExistingPcmFile(PcmFilePath targetPcmFilePath)
		{
			var virtualScannerBaseDir = GetVirtualScannerNodeValue("VirtualScanner/ScanBaseDirectory");
			var targetFilename = targetPcmFilePath.FilenameWithoutExtension;
			logger.Debug("Find pre-existing PCM file for '{0}'", targetFilename);

			string serviceDir = Tools.GetFullPathNameWrapper.GetFullPathWrapped(ActivityRegKey.sServiceDir);

			// handle service images
			if (Tools.GetFullPathNameWrapper.GetFullPathWrapped(targetPcmFilePath.Path).StartsWith(serviceDir))
			{
				var serviceImagePath = Tools.GetFullPathNameWrapper.GetFullPathWrapped(targetPcmFilePath.Path);
				var serviceVirtualPath = Path.Combine("Service",
													  serviceImagePath.Replace(serviceDir, "").TrimStart('\\', '/'));
				var fullServiceVirtualPath = Path.Combine(virtualScannerBaseDir, serviceVirtualPath);

				if (File.Exists(fullServiceVirtualPath))
				{
					return fullServiceVirtualPath;
				}

				throw new FileNotFoundException($"Virtual Scanner: Found no file for target file name '{serviceVirtualPath}' " +
												$"when searching in '{virtualScannerBaseDir}'");
			}

			// handle rescans
			if (targetFilename.Contains("_#R"))
			{
				// Every rescan is served by one fixed file.
				return Path.Combine(virtualScannerBaseDir, "RESCAN.PCM");
			}

			// handle default image: split in two parts, strategy and pcm properties
			string[] nameAndStrategyToSplit = targetFilename.Split(new string[] { "_#A" }, StringSplitOptions.None);
			// The name must contain exactly one "_#A" marker. The part before it is the name and
			// scan number, and the part after it is the strategy and properties.
			Trace.Assert(nameAndStrategyToSplit.Length == 2);
			var nameWithScanNumber = nameAndStrategyToSplit[0];
			var strategyWithPcmProperties = nameAndStrategyToSplit[1];

			// The pattern skips a date followed by either "_digits-digits" or "-" plus six digits,
			// and group 1 captures the rest. The separator class also accepts '|'.
			var nameWithScanNumberRegex = new Regex(@"\d{4}-\d{2}-\d{2}(?:(?:_\d+-\d+)|-\d{6})[-|_](.*)");
			var targetName = nameWithScanNumberRegex.Match(nameWithScanNumber).Groups[1];

			// The pattern skips twelve digits and an underscore, and group 1 captures the PCM
			// properties.
			var strategyWithPcmPropertiesRegex = new Regex(@"\d{12}_(.*)");
			var targetPcmProperties = strategyWithPcmPropertiesRegex.Match(strategyWithPcmProperties).Groups[1];

			logger.Info("Searching for a file with name = '{0}' and PCM properties = '{1}'.", targetName, targetPcmProperties);

			// search strategy-specific archive subfolder if available
			var strategyFolder = new Regex(@"(.*)_w\d").Match(targetPcmProperties.Value).Groups[1].Value;
			var directoriesWithArchives = new List<string>();
			if (Directory.Exists(Path.Combine(virtualScannerBaseDir, strategyFolder)))
			{
				logger.Info("Found strategy-specific subfolder " + strategyFolder);
				directoriesWithArchives.Add(Path.Combine(virtualScannerBaseDir, strategyFolder));
			}

			// search main directory also
			directoriesWithArchives.Add(virtualScannerBaseDir);


			// go through all archive folders until the first matching archive is found
			var potentialPcmArchiveFiles = new List<string>();
			// The properties are escaped but targetName is inserted as pattern text. The match
			// runs against full file paths and ends with PCM in either case.
			var fileSearchRegex = new Regex(".*?" + @targetName + ".*?" + Regex.Escape(targetPcmProperties.ToString()) + ".*(PCM|pcm)");
			foreach (var directory in directoriesWithArchives)
			{
				logger.Debug("Searching " + directory);
				// The strategy folder is searched before the base directory. The first folder with
				// any match wins, and later folders are not searched.
				potentialPcmArchiveFiles = Directory.GetFiles(directory).Where(file => fileSearchRegex.IsMatch(file)).ToList();
				if (potentialPcmArchiveFiles.Any())
				{
					break;
				}
			}

			foreach (var file in potentialPcmArchiveFiles)
			{
				logger.Debug("Found '{0}'.", file);
			}

			if (!potentialPcmArchiveFiles.Any())
			{
				throw new FileNotFoundException($"Virtual Scanner: Found no equivalent file for target file name '{targetPcmFilePath.Filename}' " +
												$"when searching with regex '{fileSearchRegex}' in '{string.Join(", ", directoriesWithArchives)}'");
			}

			if (potentialPcmArchiveFiles.Count() > 1)
			{
				logger.Warn("Found more than one equivalent file for '{0}'. Taking the first one: '{1}'",
							  targetFilename, potentialPcmArchiveFiles.First());
			}

			// Directory.GetFiles does not guarantee an order, so "first" depends on the file
			// system.
			return potentialPcmArchiveFiles.First();
		}

		/// <summary>
		/// Validates the XML file path and hands the call over to the actual validation method
		/// </summary>
		/// <param name="virtualScannerXmlFilePath">The exact file path to the VirtualScanner.xml</param>
		/// <returns></returns>
		private static bool ValidateVirtualScannerXmlFile(string virtualScannerXmlFilePath)
		{
			if (!File.Exists(virtualScannerXmlFilePath))
			{
				logger.Info(virtualScannerXmlFilePath + " not found. Virtual Scanner won't be enabled. " +
							  "Detailed information about how to use the virtual scanner can be found in the README.md file.");
				return false;
			}

			// A broken embedded schema throws here instead of counting as an invalid file.
			var schema = XmlSchema.Read(new StringReader(Resources.VirtualScannerSchema), (o, e) => { throw new FormatException("XML Schema error: " + e.Message); });
			var schemaSet = new XmlSchemaSet();
			schemaSet.Add(schema);

			var xmlDocument = XDocument.Load(virtualScannerXmlFilePath, LoadOptions.SetLineInfo);

			var validationSuccesful = true;
			// Every validation error is logged before false is returned, so one run reports all
			// problems.
			xmlDocument.Validate(schemaSet, (o, e) =>
			{
				logger.Warn("Invalid VirtualScanner.xml. Detailed information about how to use the virtual scanner " +
							  "can be found in the README.md file. Validation error: " + e.Message);
				validationSuccesful = false;
			});

			return validationSuccesful;
		}
	}

	#endregion
}
