/*
 * Builds deferred steps of a point cloud pipeline. Most public methods return functions that, when
 * invoked, copy, save, cut, filter or register point cloud files and return their names; the
 * wrapping ones call their inner function first, so steps nest. Multi-die cutting first folds the
 * given transform into the file's stored transform matrix, then either cuts the whole cloud to a
 * half-space or cuts it into one cylinder per slot marked for scanning. Two direct helpers read
 * the measurement ID from scan file names and merge crops of one measurement point by point.
 */
using ActivityCommon;
using PCMInterface;
using ScanModeling;
using ScanModeling.Objects;
using AlneVik;
using BelvoVex;
using RaltaTor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using PcmStorage;
using Tools;

namespace ScanDataProcessing
{
    public class PcmProcessing
    {
        static Logger log = Logger.GetLogger("ScanDataProcessing");

        public static Func<string> CopyPcmFile(string source, string target)
        {
            return () =>
            {
                // File.Copy without an overwrite flag throws when the target already exists, so
                // this step fails rather than replacing the file.
                File.Copy(source, target);
                return target;
            };
        }

        public static Func<string> SavePcmFile(string filename, GenericFloatMap xyz, float[] trafo, GenericFloatMap conf, GenericUCharMap pmtErrorCodes, GenericUIntMap color, float scaleFactor)
        {
            return () =>
            {
                bool result = MeasurementInterface.SavePcm(filename, xyz, trafo, conf, pmtErrorCodes, color, scaleFactor);
                if (!result)
                {
                    throw new Exception("Error saving " + filename);
                }

                // A true result alone is not taken as success; the file must also exist
                // afterwards.
                if (!File.Exists(filename))
                {
                    throw new Exception("Error saving " + filename);
                }
                return filename;
            };
        }

        /// <summary>
        /// The date-time ID that a scan file's name carries after "_#A" or "_#R" (the scanner
        /// names its measurements so); files of one measurement share it. Empty when the name has
        /// none.
        /// </summary>
        public static string GetTimeStampFromFile(string fileName)
        {
            Match match = Regex.Match(Path.GetFileName(fileName), @"_#[AR](\d{12})");
            return match.Success ? match.Groups[1].Value : string.Empty;
        }

        /// <summary>
        /// Puts crops of one measurement back together into one file: each point comes from the
        /// first crop in which it is valid. The crops must share the measurement's grid.
        /// </summary>
        public static void CombinePcmFiles(string[] fileNames, string targetFileName)
        {
            PcmFile combined = PcmFile.Read(fileNames[0]);
            foreach (string fileName in fileNames.Skip(1))
            {
                PcmFile crop = PcmFile.Read(fileName);
                if (crop.Width != combined.Width || crop.Height != combined.Height)
                {
                    throw new InvalidDataException("\"" + fileName + "\" is no crop of the measurement of \"" + fileNames[0] + "\"");
                }
                // Classification has one entry per point and Xyz holds three floats per point, so
                // point i's coordinates start at index 3 * i.
                for (int i = 0; i < crop.Classification.Length; i++)
                {
                    // A point already valid in the combined cloud keeps its earlier value, which
                    // is what makes the first valid crop win; invalid points of this crop are
                    // ignored.
                    if (combined.IsValid(i) || !crop.IsValid(i))
                    {
                        continue;
                    }
                    Array.Copy(crop.Xyz, 3 * i, combined.Xyz, 3 * i, 3);
                    combined.Confidence[i] = crop.Confidence[i];
                    combined.Classification[i] = crop.Classification[i];
                    // Colors are copied only when both files carry them; otherwise the combined
                    // cloud keeps its own color array, or has none.
                    if (combined.Color != null && crop.Color != null)
                    {
                        combined.Color[i] = crop.Color[i];
                    }
                }
            }
            combined.Write(targetFileName);
        }

        #region Normal Processing Methods
        /// <summary>
        /// Cuts the created file into one output per bounding volume and target name and returns
        /// the cutter's result. When alwaysDeleteInput is set, the input is deleted in finally, so
        /// it is removed even when cutting throws.
        /// </summary>
        public static Func<string[]> Cutting(Func<string> createPcmFunc, List<BoundingVolume> boundingVolumes, List<string> targetFilenames, float lowerCutOff, bool alwaysDeleteInput)
        {
            return () =>
            {
                string createdPcmFile = createPcmFunc();
                try
                {
                    return SO_MultiAreaFilter.CutPCMtoSeveralBoundingVolumes(new FilePath(createdPcmFile), boundingVolumes, targetFilenames, 5000, lowerCutOff);
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    if (alwaysDeleteInput)
                    {
                        File.Delete(createdPcmFile);
                    }
                }
            };
        }
        #endregion


        #region Multi Die Processing Methods
        public static Func<string[]> MultiDieCutting(Func<string> createCombinedPcm, SimpleTrafo trafo, MultiDieHolder holder, bool doCylinderCutting, float lowerCutOff)
        {
            return () =>
            {
                string mpcm = createCombinedPcm();
                string[] res = multiDieScanDataProcessing(mpcm, trafo, holder, doCylinderCutting, lowerCutOff);
                // The combined file is deleted only after cylinder cutting, because without
                // cylinder cutting the returned array holds that same file.
                if(doCylinderCutting)
                {
                    log.Debug("MultiDieCutting(): Deleting file {0}", mpcm);
                    File.Delete(mpcm);
                }
                return res;
            };
        }

       

        #endregion

        public static Func<string[]> OnlyExistingFiles(Func<string[]> createFilesFunc)
        {
            return () =>
            {
                string[] filenames = createFilesFunc();
                List<string> existingFiles = new List<string>();
                foreach (string filename in filenames)
                {

                    // Drops null and empty names as well as names with no file on disk, keeping
                    // the input order.
                    if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
                    {
                        existingFiles.Add(filename);
                    }

                }
                return existingFiles.ToArray();
            };
        }

        #region ProcessingChain methods

        public static Func<string[]> AddToProcessingChain(Func<string[]> createFilesFunc, ProcessingChain processingChain)
        {
            return () =>
            {
                string[] files = createFilesFunc();
				// The lock serializes additions to the shared chain when several deferred steps
				// reach it at once; the file list is returned unchanged so this step can sit in
				// the middle of a chain.
				lock (processingChain)
				{
					foreach (string filename in files)
					{
						processingChain.add3DData(new PcmFilePath(filename));
					}
				}
                return files;
            };
        }
        public static Func<string> AddToProcessingChain(Func<string> createFilesFunc, ProcessingChain processingChain)
        {
            return () =>
            {
                string filename = createFilesFunc();
				lock (processingChain)
				{
					processingChain.add3DData(new PcmFilePath(filename));
				}
                return filename;
            };
        }

        #endregion

        #region PRIVATE TOOLS

        private static string[] multiDieScanDataProcessing(string pcmFile, SimpleTrafo trafo, MultiDieHolder holder, bool doCylinderCutting, float lowerCutOff)
        {
            // The file's stored transform matrix is combined with the given transform and written
            // back into the file before any cutting happens.
            float[] trafoMat = MeasurementInterface.LoadTrafoMatrix(pcmFile);

            Trace.Assert(trafoMat != null);

            SimpleTrafo simpleTrafo = new SimpleTrafo(trafoMat).getTransformed(trafo);

            MeasurementInterface.SaveTrafoMatrix(pcmFile, simpleTrafo.getAsFloatArray());

            // Without cylinder cutting the whole cloud stays in one file, and that same file is
            // returned; a NaN lowerCutOff also skips the half-space cut.
            if (!doCylinderCutting)
            {
                if (!float.IsNaN(lowerCutOff))
                    SO_MultiAreaFilter.CutPCMtoHalfSpace(new FilePath(pcmFile), 5000, lowerCutOff);

                return new string[] { pcmFile };
            }

            List<string> subDies = new List<string>();
            List<BoundingVolume> bvs = new List<BoundingVolume>();

            lock(holder)
            {
                // Adding one target name and one volume per slot keeps both lists aligned with
                // slot indices; slots not to be scanned get an empty name and an
                // OmegaBoundingVolume.
                for (int dieIndex = 0; dieIndex < holder.SlotCount; dieIndex++)
                {
                    if (holder.GetSlot(dieIndex).IsToBeScanned)
                    {
                        Point3D holderLocation = new Point3D(holder.GetSlot(dieIndex).Location);
                        subDies.Add(holder.GetSlot(dieIndex).Identifier);
                        // Slot location and cutting radius are multiplied by 1000, so a slot at X
                        // 0.05 with radius 0.02 gives a cylinder centered at X 50 with radius 20;
                        // the cylinder's height is infinite.
                        bvs.Add(new AxisAlignedBoundingCylinder(new Point3D(1000 * holderLocation.X, 1000 * holderLocation.Y, 1000 * holderLocation.Z), float.PositiveInfinity, 1000 * holder.GetSlot(dieIndex).RecommendedCuttingRadius));
                    }
                    else
                    {
                        subDies.Add("");
                        bvs.Add(new OmegaBoundingVolume());
                    }
                }
            }

            return SO_MultiAreaFilter.CutPCMtoSeveralBoundingVolumes(new FilePath(pcmFile), bvs, subDies, 5000, lowerCutOff);
        }

        #endregion
    }
}
