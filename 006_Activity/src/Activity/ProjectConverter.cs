/*
 * Migrates the scan files of a project folder saved by an older software version into the layout
 * newer code expects. Convert checks the major version against two thresholds and runs each
 * matching step in order. A major version below 14 gets both steps: first the multi-die marker is
 * stripped from PCM file names, then the slot multi-case PCM files are merged.
 */
using System;
using System.IO;
using System.Linq;
using BelvoVex;
using SO.Version;
using ScanDataProcessing;

namespace Activity
{
	internal class ProjectConverter
	{
		public static void Convert(SoftwareVersion version, FilePath projectFile)
		{
			if (version.Major < 14)
			{
				SearchAndRenameOldMultiDieFilenames(projectFile);
			}

			if (version.Major < 23)
			{
				SearchOldSlotMultiCaseFilesAndCombineToRawMultiCaseFiles(projectFile);
			}
		}
		
		private static void SearchAndRenameOldMultiDieFilenames(FilePath projectFile)
		{
			var upperMask = projectFile.FilenameWithoutExtension + "-upperjaw_multiDie_*.pcm";
			foreach (var file in Directory.GetFiles(projectFile.Directory.Path, upperMask))
			{
				// Removes "_multiDie_" plus the one character after it, so
				// "p-upperjaw_multiDie_3.pcm" becomes "p-upperjaw.pcm".
				var newFilename = file.Remove(file.LastIndexOf("_multiDie_"), 11);
				File.Move(file, newFilename);
			}
			var lowerMask = projectFile.FilenameWithoutExtension + "-lowerjaw_multiDie_*.pcm";
			foreach (var file in Directory.GetFiles(projectFile.Directory.Path, lowerMask))
			{
				var newFilename = file.Remove(file.LastIndexOf("_multiDie_"), 11);
				File.Move(file, newFilename);
			}
		}

		/// <summary>
		/// Old multi-case projects only contain slot multi-case files. They are grouped by their time stamp,
		/// combined into one raw multi-case file per group and deleted afterwards.
		/// </summary>
		private static void SearchOldSlotMultiCaseFilesAndCombineToRawMultiCaseFiles(FilePath projectFile)
		{
			var multiCaseFiles = projectFile.Directory.FindAll(projectFile.FilenameWithoutExtension + "*_multiCase*.pcm").ToArray();
			if (multiCaseFiles.Length == 0)
			{
				return;
			}

			// Any match whose name lacks "Slot" aborts the whole migration before anything is
			// combined or deleted.
			if (multiCaseFiles.Where(file => !file.Contains("Slot")).ToList().Count != 0)
			{
				throw new InvalidDataException("Found raw PCM files in an old multicase project that should not contain them. Please contact support.");
			}

			foreach (var multiCaseFilesBelongingTogether in multiCaseFiles.GroupBy(file => PcmProcessing.GetTimeStampFromFile(file)))
			{
				var multiCaseFilesToCombine = multiCaseFilesBelongingTogether.ToList();
				// The combined file is named after the group's first file with "_Slot" and the two
				// characters after it removed.
				var combinedRawFileName = multiCaseFilesToCombine[0].Remove(multiCaseFilesToCombine[0].LastIndexOf("_Slot"), 7);
				PcmProcessing.CombinePcmFiles(multiCaseFilesToCombine.ToArray(), combinedRawFileName);
				// The sources are deleted only after CombinePcmFiles returns, so if it throws, the
				// originals stay on disk.
				foreach (var file in multiCaseFilesToCombine)
				{
					File.Delete(file);
				}
			}
		}
	}
}
