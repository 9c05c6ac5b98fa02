/*
 * Installs and refreshes software and image resources on the touchscreen through its file-write
 * and shell-command calls. Application and system updates write files to the device and run its
 * update scripts, then restart the application and poll until the device answers a version query,
 * returning the application version. UpdateImagesOnTouchscreen hashes local image resources,
 * recolouring SVGs first, and checks them on the device with md5sum -c. Only groups that fail the
 * check are uploaded, and user-selectable images without a custom replacement are deleted where
 * they exist. A busy screen shows progress: 0 to 0.1 for folders, up to 0.95 for uploads and up to
 * 1.0 for deletions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using SO.ApplicationSettings.Runtime;
using SO.Logging;
using SO.Touchscreen;
using MelbeRix;
using Tools;
using static Tools.ResourceDirectories;
using Logger = SO.Logging.Logger;

namespace ActivityControl.UserInterfaceDevices.ComplexTouchscreen
{
	/// <summary>
	/// This file contains information about the software/firmware of the touchscreen device.
	/// Exposed are the function to actually change the firmware and information on
	/// which firmware version is embedded in this ActivityControl assembly.
	/// </summary>
	public static class UpdateComplexTouchscreen
	{
		private static readonly Logger log = Logger.GetClassLogger();

		public static Boolean IsTouchscreenHardwareVersionSupported(Version hardwareVersion)
		{
			// Only the major number counts; with the list {1}, hardware 1.4 is supported and 2.0
			// is not.
			return SO_TouchscreenApplicationUpdateFile.CompatibleHardwareMajors.Contains((byte) hardwareVersion.Major);
		}

		public static Version WaitForTouchscreenApplication(Touchscreen touchscreen, TimeSpan waitTime)
		{
			var ok = false;
			// Initial tuple only fixes the type of the out variable; a successful query overwrites
			// it.
			var version = (component: "", application: new Version(0, 0), image: new Version(0, 0), hardware: new Version(0, 0), serialNumber: "");
			var stopwatch = new Stopwatch();
			stopwatch.Start();
			// Each attempt may take up to 500 ms plus a 500 ms sleep after failure, and elapsed
			// time is checked only before an attempt, so the total can overrun waitTime; a zero
			// waitTime throws without any query.
			while (stopwatch.Elapsed < waitTime)
			{
				if (touchscreen.GetVersionNoThrow(out version, TimeSpan.FromMilliseconds(500)))
				{
					ok = true;
					break;
				}

				Thread.Sleep(500);
			}

			if (ok)
			{
				// Only the application component of the reported versions is returned.
				return version.application;
			}

			throw new TimeoutException("Waiting for touchscreen failed");
		}

		public static Version RestartTouchscreenApplication(Touchscreen touchscreen)
		{
			touchscreen.Restart();
			return WaitForTouchscreenApplication(touchscreen, TimeSpan.FromSeconds(5));
		}

		public static Version UpdateApplicationSoftware(Touchscreen touchscreen, Byte[] rawContent)
		{
			// Raw bytes are written, unlike the overload below, which passes Base64 text together
			// with the expected hash.
			touchscreen.WriteFile("/mnt/app/SO_TouchscreenApplication", rawContent, true);
			return RestartTouchscreenApplication(touchscreen);
		}

		public static Version UpdateApplicationSoftware(Touchscreen touchscreen)
		{
			// The embedded resource is read as text and passed unchanged, together with
			// RawContentHash.
			touchscreen.WriteFile(
				"/mnt/app/SO_TouchscreenApplication",
				GetEmbeddedBase64EncodedTouchscreenSoftware(),
				true,
				SO_TouchscreenApplicationUpdateFile.RawContentHash);
			return RestartTouchscreenApplication(touchscreen);
		}

		public static Version UpdateSystemSoftware(Touchscreen touchscreen, Byte[] image, Byte[] md5Hash)
		{
			// The image and its checksum file must both be in place before the update script runs.
			touchscreen.WriteFile("/mnt/data/update/touchscreenimage.tar.gz", image, true);
			touchscreen.WriteFile("/mnt/data/update/touchscreenimage.md5", md5Hash, true);
			touchscreen.ExecuteShellCommand("/usr/bin/update-system.sh", true, TimeSpan.FromSeconds(120));
			// The reboot is not waited on; the 5 s pause keeps the following version poll from
			// being answered before the device goes down.
			touchscreen.ExecuteShellCommand("reboot", false, TimeSpan.FromSeconds(5));
			Thread.Sleep(5000);
			WaitForTouchscreenApplication(touchscreen, TimeSpan.FromSeconds(120));
			// The success script runs only after the device answered within 120 s; otherwise
			// WaitForTouchscreenApplication throws first.
			touchscreen.ExecuteShellCommand("/usr/bin/update-successful.sh", true, TimeSpan.FromSeconds(120));
			return RestartTouchscreenApplication(touchscreen);
		}

		// Images of the display: 

		public static Boolean UpdateImagesOnTouchscreen(
			Touchscreen touchscreen,
			IList<string> availableThemes)
		{
			var toUpload = new List<(String directory, String fileName, Byte[] rawContent, String md5Hash)>();

			var toDelete = new List<(String directory, String fileName)>();

			// Each source directory is checked as its own group, so a single mismatching file
			// causes its whole group to be uploaded.
			var sources = new[]
			{
				ImageSourceDirectory.Touchscreen,
				ImageSourceDirectory.Images,
				ImageSourceDirectory.Icons,
				ImageSourceDirectory.UserSelectable,
				ImageSourceDirectory.Themed
			};

			foreach (var source in sources)
			{
				var hashes = new List<(string directory, string fileName, byte[] rawContent, string md5Hash)>();
				// Files under ResourcesDir.Path are mapped to the same relative paths below
				// /mnt/data/app/resources on the device.
				HashImageFilesRecursively(
					ResourcesDir.Path,
					"/mnt/data/app/resources",
					ResourceDirectories.GetResourcesSubFolder(source),
					RuntimeSettings.Instance.ThemeColorReplacements,
					ref hashes);
				if (!Md5SumsOnTouchscreenMatch(touchscreen, hashes))
				{
					// need to update this resource
					toUpload.AddRange(hashes);
					log.Info($"different md5sums for {source} => uploading files");
				}
			}

			// User selectable images

			var userSelectableImagesToUpload = new List<(string directory, string fileName, byte[] rawContent, string md5Hash)>();
			var userSelectableImagesToDelete = new List<(string directory, string fileName)>();
			{
				var imageTypes = new[]
				{
					CustomerSelectableImagesContainer.ImageType.ComplexTouchscreenLogo,
					CustomerSelectableImagesContainer.ImageType.ComplexTouchscreenBackground
				};

				foreach (var imageType in imageTypes)
				{
					var defaultPath = CustomerSelectableImagesContainer.Instance.DefaultImagePath(imageType);
					// Both image types must have a default path, since that path sets the target
					// file name and folder.
					Trace.Assert(defaultPath.HasValue);

					// The image can be in multiple theme-specific folders and
					// not-theme-specific folders at the same time.
					// Add all these paths for file copying and deletion
					var relevantDirectories = new List<string>
					{
						ToUnixPath("/mnt/data/app/user_resources/" + ResourceDirectories.GetResourcesSubFolder(ImageSourceDirectory.UserSelectable) + "/" + Path.GetDirectoryName(defaultPath.Value.relativePath))
					};

					// Adds one folder per theme to the non-themed folder; with two themes, the
					// same file name is handled in three folders.
					relevantDirectories.AddRange(
						availableThemes.Select(
							themeName => ToUnixPath("/mnt/data/app/user_resources/" + ResourceDirectories.GetResourcesSubFolder(ImageSourceDirectory.Themed) +
													"/" + themeName + "/" + ResourceDirectories.GetResourcesSubFolder(ImageSourceDirectory.UserSelectable) +
													"/" + Path.GetDirectoryName(defaultPath.Value.relativePath))));

					var fileName = Path.GetFileName(defaultPath.Value.relativePath);
					foreach (var directory in relevantDirectories)
					{
						// With a custom image present, it is uploaded to every folder; without
						// one, every folder becomes a deletion candidate.
						if (CustomerSelectableImagesContainer.Instance.HasCustomImage(imageType) && CustomerSelectableImagesContainer.Instance.ImagePath(imageType).FileExists())
						{
							var (_, rawContent, md5Hash) = LoadAndHash(CustomerSelectableImagesContainer.Instance.ImagePath(imageType).Path,
								RuntimeSettings.Instance.ThemeColorReplacements);
							userSelectableImagesToUpload.Add((directory, fileName, rawContent, md5Hash));
						}
						else
						{
							userSelectableImagesToDelete.Add((directory, fileName));
						}
					}
				}

				// The user images form one group; an empty upload list counts as matching.
				// Afterwards only deletion candidates for which test -f exits 0 on the device, one
				// 2 s shell call each, go into toDelete.
				if (!Md5SumsOnTouchscreenMatch(touchscreen, userSelectableImagesToUpload))
				{
					toUpload.AddRange(userSelectableImagesToUpload);
					log.Info("different md5sums for user-selectable files => uploading files");
				}

				// Figure out what to delete do be deleting the files that exist on the device and also should be delpeted
				toDelete.AddRange(userSelectableImagesToDelete.Where(path => touchscreen.ExecuteShellCommand($"test -f {QuoteShellArgument(path.directory + "/" + path.fileName)}", false, TimeSpan.FromSeconds(2)).errorCode == 0));
			}

			// Images & user-defined images taken together:
			if (toUpload.Count == 0 && toDelete.Count == 0)
			{
				// already all up-to-date
				return false;
			}

			// Reached only when something must change; the false returned above means the device
			// was left untouched.
			touchscreen.ShowBusyScreen(0f);

			// Create missing folders

			var directoriesToCreate = toUpload.Select(a => a.directory).Distinct().ToList();
			// Each distinct target folder is created once; mkdir -p does not fail when the folder
			// already exists.
			log.Info($"Creating {directoriesToCreate.Count} folders");
			var counter = 0;
			foreach (var directory in directoriesToCreate)
			{
				var command = $"mkdir -p {QuoteShellArgument(directory)} 2>&1";
				touchscreen.ExecuteShellCommand(command, true, TimeSpan.FromSeconds(5));
				// Folders take the first tenth of the bar; with 4 folders it shows 0.025, 0.05,
				// 0.075 and 0.1.
				touchscreen.ShowBusyScreen(0.1f * (++counter) / directoriesToCreate.Count);
			}

			// upload all files
			log.Info($"Uploading {toUpload.Count} files");
			counter = 0;
			foreach (var (directory, fileName, rawContent, md5Hash) in toUpload)
			{
				var encodedRawContent = Convert.ToBase64String(rawContent);

				// rawContent is converted to Base64 just above and sent with its md5 hash, as in
				// the embedded application upload.
				touchscreen.WriteFile($"{directory}/{fileName}", encodedRawContent, false, md5Hash);
				// Uploads fill 0.1 to 0.95; with 10 files the first shows 0.185 and the last 0.95.
				touchscreen.ShowBusyScreen(0.1f + (++counter) * 0.85f / toUpload.Count);
			}

			// remove all orphaned files
			log.Info($"Removing {toDelete.Count} files");
			counter = 0;
			foreach (var (directory, fileName) in toDelete)
			{
				touchscreen.ExecuteShellCommand("rm " + QuoteShellArgument(directory + "/" + fileName), true, TimeSpan.FromSeconds(5));
				// Deletions fill the last 0.05; with 2 files it shows 0.975, then 1.0.
				touchscreen.ShowBusyScreen(0.95f + (++counter) * 0.05f / toDelete.Count);
			}

			touchscreen.ShowBusyScreen(-1f);
			return true;
		}

		private static bool Md5SumsOnTouchscreenMatch(
			Touchscreen touchscreen,
			List<(String directory, String fileName, Byte[] rawContent, String md5Hash)> hashes)
		{
			// An empty group matches without any device access.
			if (hashes.Count == 0)
			{
				return true;
			}

			// create a file containing md5 checksums and check them
			touchscreen.WriteFile("/tmp/resources.md5", Encoding.UTF8.GetBytes(String.Join("\n", hashes.Select(a => a.md5Hash + "  " + a.directory + "/" + a.fileName).ToArray())), false);

			var res = touchscreen.ExecuteShellCommand("md5sum -c /tmp/resources.md5 2>&1", false, TimeSpan.FromSeconds(5));

			return res.errorCode == 0;
		}

		private static string QuoteShellArgument(string value)
		{
			// Wraps the value in single quotes and turns each embedded quote into close, escaped
			// quote, reopen: it's becomes 'it'\''s'.
			return "'" + value.Replace("'", "'\\''") + "'";
		}

		/// <summary>
		/// Appends the files of one folder with device folder unixRoot/relativePath, then recurses
		/// into each subfolder with both roots moved down one level; Touchscreen/Icons locally maps
		/// to /mnt/data/app/resources/Touchscreen/Icons.
		/// </summary>
		private static void HashImageFilesRecursively(
			string pcRoot,
			string unixRoot,
			string relativePath,
			Dictionary<System.Drawing.Color, System.Drawing.Color> recoloring,
			ref List<(string directory, string fileName, Byte[] rawContent, string md5Hash)> output)
		{
			var relativeUnixPath = ToUnixPath(relativePath);

			foreach (var file in Directory.EnumerateFiles(Path.Combine(pcRoot, relativePath)))
			{
				var (fileName, rawContent, md5Hash) = LoadAndHash(file, recoloring);

				output.Add(( unixRoot + "/" + relativeUnixPath, Path.GetFileName(file), rawContent, md5Hash));
			}

			foreach (var directory in Directory.EnumerateDirectories(Path.Combine(pcRoot, relativePath)))
			{
				var dirName = new DirectoryInfo(directory).Name;
				HashImageFilesRecursively(Path.Combine(pcRoot, relativePath), unixRoot + "/" + relativeUnixPath, dirName, recoloring, ref output);
			}
		}

		private static (string fileName, Byte[] rawContent, String md5Hash) LoadAndHash(string file, Dictionary<System.Drawing.Color, System.Drawing.Color> recoloring)
		{
			byte[] rawContent;
			// The SVG check ignores case, so .SVG files are recoloured too; the hash below covers
			// the recoloured bytes that get uploaded, so device checks compare the same content.
			if (String.Equals(Path.GetExtension(file), ".svg", StringComparison.InvariantCultureIgnoreCase))
			{
				using (var stream = File.Open(file, FileMode.Open, FileAccess.Read))
				{
					rawContent = ImageUtils.ReplaceColorInSvg(stream, recoloring).ToArray();
				}
			}
			else
			{
				// Load content
				rawContent = File.ReadAllBytes(file);
			}

			// Hash
			using (var md5 = MD5.Create())
			{
				// Lowercase hex with no dashes, 32 characters, the same form md5sum prints and
				// checks.
				var md5Hash = BitConverter.ToString(md5.ComputeHash(rawContent)).Replace("-", "").ToLowerInvariant();

				return (Path.GetFileName(file), rawContent, md5Hash);
			}
		}
		/// <summary>
		/// Collapses doubled separators, switches to '/' and strips trailing slashes;
		/// Images\\Icons\ becomes Images/Icons.
		/// </summary>
		private static String ToUnixPath(string path)
		{
			// Perform some replacements so a potentially Windows-specific path is made Unix-like
			var p1 = path.Replace(Path.DirectorySeparatorChar + "" + Path.DirectorySeparatorChar, Path.DirectorySeparatorChar + "");
			var p2 = p1.Replace(Path.DirectorySeparatorChar, '/');

			while (p2.EndsWith("/"))
			{
				p2 = p2.Remove(p2.Length - 1);
			}

			return p2;
		}

		private static string GetEmbeddedBase64EncodedTouchscreenSoftware()
		{
			// The resource holds Base64 text, so it is returned as a string and not decoded here.
			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ActivityControl.Properties.Resources.SO_TouchscreenApplication.base64.bin"))
			{
				Trace.Assert(stream != null);
				using (var sr = new StreamReader(stream))
				{
					return sr.ReadToEnd();
				}
			}
		}
	}
}
