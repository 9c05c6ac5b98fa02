/*
 * Wraps file-producing functions in deferred functions that pair each resulting point cloud file
 * with a display color, and optionally with a measurement context and rescan group. Nothing runs
 * until the returned function is invoked. At that point it calls the wrapped function first and
 * then decorates its output, so these wrappers nest, e.g. AddContext(MultiDieColoring(...), ...).
 */
using ScanModeling;
using ScanModeling.Objects;
using AlneVik;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Tools;

namespace ScanDataProcessing
{
    public class DataColoring
    {
        #region Multi Die Processing Methods

        /// <summary>
        /// When colorizeBySlotIndex is set, cuttedFiles is read by slot index, so it needs at least
        /// SlotCount entries. Slots not marked for scanning, or whose entry is empty, are left out,
        /// and each kept file is also registered as a measurement on its slot. Otherwise every file
        /// is kept with the viewer's default color and no slot is touched.
        /// </summary>
        public static Func<Tuple<string, Color>[]> MultiDieColoring(Func<string[]> multiDieCuttingFunc, bool colorizeBySlotIndex, MultiDieHolder holder)
        {
            return () =>
            {
                string[] cuttedFiles = multiDieCuttingFunc();

                List<Tuple<string, Color>> col = new List<Tuple<string, Color>>();

                // The holder's lock is held while slots are read and measurements added; the
                // cutting code takes the same lock while building volumes from the holder.
                lock (holder)
                {
                    if (colorizeBySlotIndex == true)
                    {
                        for (int i = 0; i < holder.SlotCount; i++)
                        {
                            if (holder.GetSlot(i).IsToBeScanned == true && !cuttedFiles[i].Equals(""))
                            {
                                holder.GetSlot(i).AddMeasurement(new PcmFilePath(cuttedFiles[i]));
                                col.Add(Tuple.Create(cuttedFiles[i], holder.GetSlot(i).DisplayColor));
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < cuttedFiles.Length; i++)
                        {
                            col.Add(Tuple.Create(cuttedFiles[i], Settings.ViewerObjectColor));
                        }
                    }
                }



                return col.ToArray();
            };
        }
        #endregion

        #region Single Die Processing Methods

        public static Func<Tuple<string, Color>[]> AttachColor(Func<string[]> pcmCreationFunc, Color color)
        {
            return () =>
            {
                string[] newPcmFiles = pcmCreationFunc();
                List<Tuple<string, Color>> col = new List<Tuple<string, Color>>();
                foreach (string filename in newPcmFiles)
                {
                    col.Add(Tuple.Create(filename, color));
                }
                return col.ToArray();
            };
        }

        public static Func<Tuple<string, Color>[]> AttachColor(Func<string> pcmCreationFunc, Color color)
        {
            return () =>
            {
                string newPcmFile = pcmCreationFunc();
                Tuple<string, Color>[] input = { Tuple.Create(newPcmFile, color) };
                return input;
            };
        }
        #endregion

        /// <summary>
        /// Copies the same context and rescan group onto every colored file, keeping the input
        /// order; an empty input gives an empty array.
        /// </summary>
        public static Func<Tuple<string, MeasurementContext, Color, int>[]> AddContext(Func<Tuple<string, Color>[]> coloredDataFunc, MeasurementContext context, int rescanGroup)
        {
            return () =>
            {
                Tuple<string, Color>[] newPcmFilesColored = coloredDataFunc();

                List<Tuple<string, MeasurementContext, Color, int>> col = new List<Tuple<string, MeasurementContext, Color, int>>();
                foreach (Tuple<string, Color> tuple in newPcmFilesColored)
                {
                    col.Add(Tuple.Create(tuple.Item1, context, tuple.Item2, rescanGroup));
                }
                return col.ToArray();
            };
        }
    }
}
