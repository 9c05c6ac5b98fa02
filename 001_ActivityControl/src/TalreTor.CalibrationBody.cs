/*
 * Locates a calibration body in one scan. A point set is loaded from a PCM measurement or from a
 * PLY/STL mesh and binned into a coarse depth grid of 100 coordinate units per cell. The grid is
 * searched first for a raised flat disc, taken as the cylinder, and then for two spheres on a ring
 * around it. FindPositionOfCylinderAndSpheres keeps its grids local and returns results only
 * through its ref parameters. When GlobalMembers.DebugOutput is set, it also writes a PNG image of
 * each stage to a fixed service folder. The rest of this class part declares static loggers,
 * connection, thread and abort-signal state, and two small holder classes for fringe-image
 * analysis settings and results.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Windows.Forms;
using Tools;
using AxesModul;
using MotorControlModul;
using static Tools.CallbackWithBreakHelpers;
using PCMInterface;
using DentInfoModul;
using static SO.Resources.ResourceManager;
using System.Xml.Serialization;
using SO.StereoCali;
using static ActivityControl.GlobalMembers;
using SO.CameraWrapper;
using static Tools.CameraSettingProfileValues;
using static SO.PmtWrapper.PmtInterface;
using ActivityCommon;
using SO_Cali;
using SO.StereoSensorFacade;
using Tools.Athlon;
using SO_Debugging;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using SO.DentalAppModel;
using RaltaTor;
using static SO.General.Timing;

namespace ActivityControl
{
    public partial class TalreTor : IDisposable
    {
        /// <summary>
        /// Should generally be called via <c>ResourceManager.Instance</c> rather than directly.
        /// </summary>
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        /// <summary>
        /// Readable from outside, but only this class can change it; it starts as false.
        /// </summary>
        public static bool VirtualScannerEnabled { get; private set; } = false;

        /// <summary>
        /// Separate category loggers: log carries the step-by-step trace of the search below,
        /// logcal reports its sphere failure, and logcam uses the camera category.
        /// </summary>
        private static Logger log = Logger.GetLogger("Scanning");
        static Logger logcal = Logger.GetLogger("Calibration");
        static Logger logcam = Logger.GetLogger("Camera");

        /// <summary>
        /// Returns false if no cylinder centre is found or if two sphere clusters are not found.
        /// The cylinder outputs are written before the sphere search, so after a sphere failure
        /// they hold values while px1..pz2 keep the caller's values. Grid cells map back to
        /// coordinates as x = column*100+minx and y = maxy-row*100.
        /// </summary>
        private unsafe bool FindPositionOfCylinderAndSpheres(string filename, int measurementNumber, ref float cylMidx, ref float cylMidy, ref float cylMidz, ref double px1, ref double py1, ref double pz1, ref double px2, ref double py2, ref double pz2)
        {
            bool result = true;
            // filetype is used only in debug image filenames. It stays empty for names that are
            // neither PCM nor mesh, and then no points are read at all.
            bool filename_is_pcm = Tools.Files.IsPCMFilename(filename);
            string filetype = string.Empty;
            if (filename_is_pcm)
            {
                filetype = "PCM";
            }
            else if (Tools.Files.IsMeshFilename(filename))
            {
                filetype = "STL";
            }

            log.Debug("Cylinder search in {0}", filename);

            // The bounds start at opposite extremes so that the first valid point replaces them.
            // If no valid point exists, they stay inverted.
            float minx = float.MaxValue;
            float maxx = float.MinValue;
            float miny = float.MaxValue;
            float maxy = float.MinValue;
            float minz = float.MaxValue;
            float maxz = float.MinValue;

            // read in PCM or STL file from disk
            GenericFloatMap theGenericFloatMap = new GenericFloatMap();
            AlneVik.SO_PointCloud o3DProcessing = null;
            if (filename_is_pcm)
            {
                MeasurementInterface theMeasurement = new PCMInterface.MeasurementInterface();
                theMeasurement.Load(filename);
                theGenericFloatMap.update((uint)theMeasurement.GetWidth(), (uint)theMeasurement.GetHeight(), 3);
                theMeasurement.CopyXYZTo(theGenericFloatMap);
                // Steps by three because each pixel stores x, y and z in a row.
                for (int i = 0; i < theGenericFloatMap.m_width * theGenericFloatMap.m_height * 3; i += 3)
                {
                    // A -1 in x, y or z marks a pixel without a measurement. Such pixels are left
                    // out of both the bounds and the grid.
                    if (theGenericFloatMap.m_mapPtr[i] != -1 && theGenericFloatMap.m_mapPtr[i + 1] != -1 && theGenericFloatMap.m_mapPtr[i + 2] != -1)
                    {
                        float depth = theGenericFloatMap.m_mapPtr[i + 2];
                        float ix = theGenericFloatMap.m_mapPtr[i];
                        float iy = theGenericFloatMap.m_mapPtr[i + 1];
                        maxx = Math.Max(maxx, ix);
                        minx = Math.Min(minx, ix);
                        maxy = Math.Max(maxy, iy);
                        miny = Math.Min(miny, iy);
                        maxz = Math.Max(maxz, depth);
                        minz = Math.Min(minz, depth);
                    }
                }
                // From here on the point data lives only in theGenericFloatMap.
                theMeasurement = null;
            }
            else if (Tools.Files.IsMeshFilename(filename))
            {
                // Any occurrence of ".ply" in the path selects the PLY reader; all other mesh
                // names go to the STL reader.
                if (filename.Contains(".ply"))
                {
                    o3DProcessing = new AlneVik.PlyMeshFile(new BelvoVex.FilePath(filename)).getTriangleCentersAsPointCloud();
                }
                else
                {
                    o3DProcessing = new AlneVik.StlMeshFile(new BelvoVex.FilePath(filename)).getTriangleCentersAsPointCloud();
                }
                // Every coordinate (three per point) is scaled by 1000 before CalculateValues
                // computes the bounds, so the bounds and the grid use the scaled units.
                for (int i = 0; i < o3DProcessing.myNumberOfPoints * 3; i++)
                {
                    o3DProcessing.myPoints[i] *= 1000; // m to mm
                }
                o3DProcessing.CalculateValues();
                minx = o3DProcessing.minX;
                maxx = o3DProcessing.maxX;
                miny = o3DProcessing.minY;
                maxy = o3DProcessing.maxY;
                minz = o3DProcessing.minZ;
                maxz = o3DProcessing.maxZ;
            }

            // The column count is the x extent divided by 100 and truncated, then increased by its
            // remainder modulo 4. For example, an extent of 12345 gives 123, and 123 % 4 = 3 makes
            // 126 columns.
            int widthmm = (int)(Math.Abs(maxx - minx) / 100f);
            widthmm += widthmm % 4; //Fix allinement
            int heightmm = (int)(Math.Abs(maxy - miny) / 100f) + 1; // in case that widthmm and heightmm are small we add one to have at least one element in the array

            log.Debug("minX: {0} minY: {1} minZ: {2} )", minx, miny, minz);
            log.Debug("maxX: {0} maxY: {1} maxZ: {2} )", maxx, maxy, maxz);

            // Both grids are zero-initialised, so 0 marks an empty cell in rawDepthMap and in
            // dataCoordinates; the later tests rely on that.
            float[] rawDepthMap = new float[(int)(widthmm * heightmm)];
            float[] dataCoordinates = new float[(int)(widthmm * heightmm) * 3];

            // write xyz-data mm map into one array
            Span<float> thedata = null;
            int num_of_elements_in_thedata = 0;
            if (filename_is_pcm)
            {

                // For PCM data the span covers the float map. For meshes it wraps the
                // triangle-centre point buffer by pointer, without copying it.
                thedata = theGenericFloatMap.m_mapPtr.AsSpan();
                num_of_elements_in_thedata = (int)(theGenericFloatMap.m_width * theGenericFloatMap.m_height);
            }
            else if (Tools.Files.IsMeshFilename(filename))
            {
                // A mesh contributes one triangle centre per point, each stored as three floats.
                num_of_elements_in_thedata = o3DProcessing.myNumberOfPoints;
                thedata = new Span<float>((void*)o3DProcessing.myPoints, num_of_elements_in_thedata * 3);
            }

            for (int i = 0; i < num_of_elements_in_thedata * 3; i += 3)
            {
                if (thedata[i] != -1 && thedata[i + 1] != -1 && thedata[i + 2] != -1)
                {
                    // The column counts from minx and the row counts down from maxy, so row 0
                    // holds the highest y, as in an image. When several points fall into one cell,
                    // the last one written wins.
                    int I = (int)(Math.Abs(thedata[i] - minx) / 100f); // Added abs in case the difference is below 0, this happened in some pcms
                    int J = (int)(Math.Abs((maxy - thedata[i + 1]) / 100f));

                    // A point exactly at the upper x edge can map to index widthmm and is then
                    // dropped here. For example, an extent of 12400 gives 124 columns, and x =
                    // maxx maps to column 124.
                    if (I >= 0 && J >= 0 && I < widthmm && J < heightmm)
                    {
                        int id = I + J * widthmm;
                        rawDepthMap[id] = thedata[i + 2];
                        dataCoordinates[id * 3] = thedata[i];
                        dataCoordinates[id * 3 + 1] = thedata[i + 1];
                        dataCoordinates[id * 3 + 2] = thedata[i + 2];
                    }
                }
            }

            // Created whatever the value of DebugOutput, because the sphere overlay later draws
            // onto this same image.
            Bitmap depthtest = new Bitmap((int)widthmm, (int)heightmm);

            if (GlobalMembers.DebugOutput)
            {
                byte grey = 0;
                for (int j = 0; j < heightmm; j++)
                {
                    for (int i = 0; i < widthmm; i++)
                    {
                        int id = i + j * widthmm;
                        grey = 0;
                        if (rawDepthMap[id] > 0)
                        {
                            // Brightness grows with distance below maxz, at 100 units per grey
                            // level and capped at 255; empty cells stay black.
                            grey = (byte)(Math.Min((maxz - rawDepthMap[id]) / 100.0, 255));
                        }
                        depthtest.SetPixel(i, j, Color.FromArgb(255, grey, grey, grey));
                    }
                }

                string debugfilename = string.Format(@"C:\ProgramData\3D-Scanner\DeviceCharacteristics\Service\Z_DepthMap_{0}_{1}.png", measurementNumber, filetype);
                File.Delete(debugfilename);
                // File.Delete does nothing when the file is absent, so each run replaces the
                // previous image.
                depthtest.Save(debugfilename, ImageFormat.Png);
            }

            /*************************************
            * Search best match with cylinder  ***
            **************************************/

            // Sobel-Filter
            float[] deltaDepthMap = new float[(int)(widthmm * heightmm)];
            // Despite its name this holds the smallest mean score, because each valid score passes
            // through Math.Min.
            float maxDelta = float.MaxValue;
            {


                for (int j = 0; j < heightmm; j++)
                {
                    for (int i = 0; i < widthmm; i++)
                    {
                        Mean deltaSum = new Mean(0, 0);

                        int id = i + j * widthmm;

                        if (rawDepthMap[id] > 0)
                        {
                            // Each sample is compared with the depth of the centre cell.
                            float sobelInner = rawDepthMap[id];

                            // Samples a 28×28 lattice of offsets from -70 to 65 cells in steps of
                            // 5. Offsets with squared length below 48² form an inner disc scored
                            // by |dz|. Offsets between 52² and 70² form an outer ring scored by
                            // ||dz|-10000|, and the band in between is ignored. A cell scores low
                            // when it centres a flat disc about 50 cells in radius whose
                            // surroundings differ in depth by about 10000.
                            for (int m = -70; m < 70; m = m + 5)
                            {
                                for (int n = -70; n < 70; n = n + 5)
                                {
                                    if (i + n >= 0 && i + n < widthmm && j + m >= 0 && j + m < heightmm)
                                    {
                                        // id is overwritten for the neighbour lookups, which is
                                        // why the score below is stored at i + j*widthmm instead
                                        // of at id.
                                        id = i + n + (j + m) * widthmm;

                                        if (rawDepthMap[id] > 0)
                                        {

                                            int tempDist = n * n + m * m;

                                            if (tempDist < 48 * 48) // inner sobel window
                                            {
                                                deltaSum.Add(Math.Abs(sobelInner - rawDepthMap[id]));
                                            }
                                            else if (tempDist > 52 * 52 && tempDist < 70 * 70) // outer sobel window
                                            {
                                                deltaSum.Add(Math.Abs((Math.Abs(sobelInner - rawDepthMap[id])) - 10000));
                                            }

                                        }
                                    }
                                }
                            }
                        }


                        // Scores from fewer than 290 samples are discarded and leave the cell at
                        // 0, so cells next to empty regions or the border cannot win.
                        if (deltaSum.Count() > 17 * 17)
                        {
                            float delta = (float)deltaSum.Value();
                            deltaDepthMap[i + j * widthmm] = delta;
                            maxDelta = Math.Min(delta, maxDelta);
                        }
                    }
                }

            }

            // Find center of circle
            Mean cirumferenceX = new Mean(0, 0);
            Mean cirumferenceY = new Mean(0, 0);
            for (int j = 0; j < heightmm; j++)
            {
                for (int i = 0; i < widthmm; i++)
                {
                    int id = i + j * widthmm;
                    // A cell qualifies when its score is within about 11% of the minimum. With a
                    // minimum of 200, the ratio test accepts scores below 222.2. The centre is the
                    // mean column and row of all qualifying cells.
                    if (deltaDepthMap[id] > 0 && maxDelta / deltaDepthMap[id] > 0.9)
                    {
                        cirumferenceX.Add(i);
                        cirumferenceY.Add(j);
                    }
                }
            }

            // No qualifying cell means no cylinder was found, and the method returns before any
            // ref output is written.
            if (!cirumferenceX.IsValid())
            {
                return false;
            }

            // The mean position is truncated to whole cells.
            int midx = (int)cirumferenceX.Value();
            int midy = (int)cirumferenceY.Value();

            if (GlobalMembers.DebugOutput)
            {
                using (Bitmap sobeltestCirc = new Bitmap((int)widthmm, (int)heightmm))
                {
                    byte grey = 0;
                    for (int j = 0; j < heightmm; j++)
                    {
                        for (int i = 0; i < widthmm; i++)
                        {
                            int id = i + j * widthmm;
                            grey = 0;
                            if (deltaDepthMap[id] > 0)
                            {
                                // The best-scoring cells are drawn white and weaker ones darker.
                                grey = (byte)(Math.Min(255.0 * maxDelta / deltaDepthMap[id], 255));
                            }
                            sobeltestCirc.SetPixel(i, j, Color.FromArgb(255, grey, grey, grey));
                        }
                    }
                    sobeltestCirc.SetPixel(midx, midy, Color.Red);

                    // Marks a circle of 50-cell radius around the centre, which matches the scale
                    // of the disc window.
                    for (int i = 0; i < 360; i++)
                    {
                        int cx = (int)(midx + (Math.Cos((Math.PI * i) / 180.0) * 50));
                        int cy = (int)(midy + (Math.Sin((Math.PI * i) / 180.0) * 50));
                        if (cx >= 0 && cy >= 0 && cx < widthmm && cy < heightmm)
                        {
                            sobeltestCirc.SetPixel(cx, cy, Color.Red);
                        }
                    }

                    string debugfilename = string.Format(@"C:\ProgramData\3D-Scanner\DeviceCharacteristics\Service\Z_CylinderFitDelta_{0}_{1}.png", measurementNumber, filetype);
                    File.Delete(debugfilename);
                    sobeltestCirc.Save(debugfilename, ImageFormat.Png);
                }
            }


            int tempCylindermidId = midx + midy * (int)widthmm;
            // Example: column 60 with minx -3000 gives x = 3000, and row 20 with maxy 5000 gives y
            // = 3000.
            cylMidx = (float)(midx * 100 + minx);
            cylMidy = (float)(maxy + midy * (-100));
            cylMidz = rawDepthMap[tempCylindermidId];

            //in cause of a rounding error from float to int the z is sometimes zero.
            //To prevent failure the z-axist is calculated by an average of valid pixels near the cylinder midpoint
            if (cylMidz == 0)
            {
                // Averages the nonzero cells of the 3×3 neighbourhood that lie inside the grid. If
                // all of them are empty, the depth stays 0.
                Mean mid = new Mean(0, 0);
                for (int i = -1; i < 2; i++)
                {
                    if (midy + i >= 0 && midy + i < heightmm)
                    {
                        for (int j = -1; j < 2; j++)
                        {
                            if (midx + j >= 0 && midx + j < widthmm)
                            {
                                float temp = rawDepthMap[midx + j + (midy + i) * (int)widthmm];
                                if (temp != 0)
                                {
                                    mid.Add(temp);
                                }
                            }
                        }
                    }
                }
                cylMidz = (float)mid.ValueOr(0);
            }

            log.Debug("Position Cylinder: ( {0}; {1} ).", midx, midy);
            log.Debug("Position Cylinder in PCM/STL: ( {0}; {1}; {2} )", cylMidx, cylMidy, cylMidz);

            /**************************************
            * Search Positions of spheres       ***
            ***************************************/
            log.Debug("Ball search in {0}", filename);

            Point2D cylinderPosition = new Point2D(cylMidx, cylMidy);
            Point2D ball1 = null;
            Point2D ball2 = null;

            Mean meanBall1X = new Mean(0, 0);
            Mean meanBall1Y = new Mean(0, 0);

            Mean meanBall2X = new Mean(0, 0);
            Mean meanBall2Y = new Mean(0, 0);

            // PCM scans use random sampling with a sphere fit; meshes use the full grid scan for
            // depth steps in the else branch.
            if (!Tools.Files.IsMeshFilename(filename)) //Using random does not work with STLs. This is somehow deprecated, because we only use STLs while calibration since 2017 or so.
            {
                // random search for the balls
                int numberOfFoundBall = 0;

                Random randomGen = new Random();
                // Stops after 10000 draws or once 1000 draws have landed at the expected distance
                // from the cylinder, whichever comes first.
                for (int counterRandomSet = 0;
                 counterRandomSet < 10000 && numberOfFoundBall < 1000;
                 counterRandomSet++)
                {
                    // The 15-cell margin keeps the 30×30 fit window inside the grid, covering rows
                    // J-14..J+15 and columns I-15..I+14. Random.Next throws if the grid is
                    // narrower than 30 cells in either direction.
                    int I = randomGen.Next(15, (int)widthmm - 15);
                    int J = randomGen.Next(15, (int)heightmm - 15);
                    int id = (J * (int)widthmm + I) * 3;

                    Point2D tempPos = new Point2D(dataCoordinates[id], dataCoordinates[id + 1]);

                    // A cell becomes a candidate only when isValueSimilar accepts its xy distance
                    // from the cylinder centre against 30000 with tolerance 3000.
                    if (isValueSimilar(cylinderPosition.DistanceTo(tempPos), 30000, 3000))
                    {
                        numberOfFoundBall++;

                        // A zero x coordinate means the cell was never filled, so no fit is
                        // attempted.
                        if (0 != dataCoordinates[id])
                        {
                            Kugel kugelFit = new Kugel();

                            //center of window
                            for (int k = -15; k < 15; k++)
                            {
                                for (int j = -15; j < 15; j++)
                                {
                                    int tempId2 = (((J - j) * (int)widthmm + I + k)) * 3;

                                    kugelFit.addPoint(dataCoordinates[tempId2], dataCoordinates[tempId2 + 1], dataCoordinates[tempId2 + 2]);
                                }
                            }

                            // The fit is accepted only with a radius between 4000 and 6000 and a
                            // sigma below 20.
                            kugelFit.CalcKugelfitValues();

                            //Find Radius of ball
                            if (kugelFit.radius < 6000 && kugelFit.radius > 4000 && kugelFit.sigma < 20)
                            {
                                // The first accepted point seeds sphere 1, and later points within
                                // 20000 of that seed join sphere 1. The first point outside it
                                // seeds sphere 2, and points outside both are dropped. The means
                                // collect grid indices, not coordinates.
                                if (ReferenceEquals(ball1, null))
                                {
                                    ball1 = tempPos;
                                }

                                if (isValueSimilar(tempPos.DistanceTo(ball1), 0, 20000))
                                {
                                    meanBall1X.Add(I);
                                    meanBall1Y.Add(J);
                                }
                                else
                                {
                                    if (ReferenceEquals(ball2, null))
                                    {
                                        ball2 = tempPos;
                                    }

                                    if (isValueSimilar(tempPos.DistanceTo(ball2), 0, 20000))
                                    {
                                        meanBall2X.Add(I);
                                        meanBall2Y.Add(J);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else //method for stl files
            {
                // A cell is a candidate when its depth is near cylMidz-1000 (tolerance 3000) and
                // its position lies at the same ring distance used for PCM data.
                for (int j = 0; j < heightmm; j++)
                {
                    for (int i = 0; i < widthmm; i++)
                    {
                        int id = i + j * (int)widthmm;

                        if (isValueSimilar(rawDepthMap[id], cylMidz - 1000, 3000))
                        {
                            Point2D tempPos = new Point2D(i * 100.0F + minx, -1 * j * 100.0F + maxy);

                            if (isValueSimilar(cylinderPosition.DistanceTo(tempPos), 30000, 3000))
                            {
                                //search an area around the ball vertical
                                bool hasSimilarTopBorder = false;
                                bool hasSimilarBottomBorder = false;
                                bool fitsToTop = false;
                                bool fitsToBottom = false;
                                // Looks 46 to 54 cells to the left in the flat array for a cell
                                // about 4200 lower in depth (tolerance 500). The next three loops
                                // do the same to the right, and upward and downward by stepping
                                // whole rows. Because the indices are flat, the left and right
                                // searches can reach into the neighbouring row.
                                for (int i1 = id - 46; i1 >= id - 54 && i1 > 0; i1--)
                                {
                                    if (isValueSimilar(rawDepthMap[id], rawDepthMap[i1] + 4200, 500)) //4200 is the distance from left ball center to bottom border
                                    {
                                        hasSimilarTopBorder = true;
                                        break;
                                    }
                                }
                                for (int i1 = id + 46; i1 <= id + 54 && i1 < heightmm*widthmm - 1; i1++)
                                {
                                    if (isValueSimilar(rawDepthMap[id], rawDepthMap[i1] + 4200, 500)) //4200 is the distance from left ball center to bottom border
                                    {
                                        hasSimilarBottomBorder = true;
                                        break;
                                    }
                                }
                                for (int j1 = id - 46*widthmm; j1 >= id - 54 * widthmm && j1 > widthmm; j1 -= (int)widthmm)
                                {
                                    if (isValueSimilar(rawDepthMap[id], rawDepthMap[j1] + 4200, 500)) //4200 is the distance from left ball center to bottom border
                                    {
                                        fitsToTop = true;
                                        break;
                                    }
                                }
                                for (int j1 = id + 46 * widthmm; j1 <= id + 54 * widthmm && j1 < heightmm * widthmm - widthmm; j1 += (int)widthmm)
                                {
                                    if (isValueSimilar(rawDepthMap[id], rawDepthMap[j1] + 4200, 500)) //4200 is the distance from left ball center to bottom border
                                    {
                                        fitsToBottom = true;
                                        break;
                                    }
                                }
                                // A cell counts only when all four directions show the step. It is
                                // then grouped into sphere 1 or 2 by the same rule as in the PCM
                                // branch.
                                if (hasSimilarTopBorder && hasSimilarBottomBorder && fitsToTop && fitsToBottom)
                                {
                                    if (ReferenceEquals(ball1, null))
                                    {
                                        ball1 = tempPos;
                                    }
                                    if (isValueSimilar(tempPos.DistanceTo(ball1), 0, 20000))
                                    {
                                        meanBall1X.Add(i);
                                        meanBall1Y.Add(j);
                                    }
                                    else
                                    {
                                        if (ReferenceEquals(ball2, null))
                                        {
                                            ball2 = tempPos;
                                        }
                                        if (isValueSimilar(tempPos.DistanceTo(ball2), 0, 20000))
                                        {
                                            meanBall2X.Add(i);
                                            meanBall2Y.Add(j);
                                        }
                                    }


                                }
                            }
                        }
                    }
                }
            }


            // Both clusters must have collected samples; otherwise the search fails.
            if (meanBall1X.IsValid() && meanBall2X.IsValid())
            {
                int meanBallX1 = (int)meanBall1X.Value();
                int meanBallY1 = (int)meanBall1Y.Value();
                int meanBallX2 = (int)meanBall2X.Value();
                int meanBallY2 = (int)meanBall2Y.Value();

                int tempBall1Id = meanBallX1 + meanBallY1 * (int)widthmm;
                float ix1 = (float)(meanBallX1 * 100 + minx);
                float iy1 = (float)(-1 * meanBallY1 * 100 + maxy);
                // The depth comes from the single cell at the mean index with no neighbourhood
                // fallback, so an empty cell yields 0.
                float iz1 = rawDepthMap[tempBall1Id];

                int tempBall2Id = meanBallX2 + meanBallY2 * (int)widthmm;
                float ix2 = (float)(meanBallX2 * 100 + minx);
                float iy2 = (float)(-1 * meanBallY2 * 100 + maxy);
                float iz2 = rawDepthMap[tempBall2Id];

                // The sphere outputs are written only on this path.
                px1 = ix1; py1 = iy1; pz1 = iz1;
                px2 = ix2; py2 = iy2; pz2 = iz2;

                log.Debug("Position of sphere 1: ( {0}; {1}; {2} )", ix1, iy1, iz1);
                log.Debug("Position of sphere 2: ( {0}; {1}; {2} )", ix2, iy2, iz2);
                if (GlobalMembers.DebugOutput)
                {
                    // write border into picture
                    for (int i = 0; i < 360; i++)
                    {
                        //--------- Ball 1 -------------
                        int tempX = (int)(Math.Abs((ix1 + (Math.Cos((Math.PI * i) / 180.0) * 4800)) - minx) / 100.0);
                        int tempY = (int)(Math.Abs(maxy - iy1 + (Math.Sin((Math.PI * i) / 180.0) * 4800)) / 100.0);

                        if (tempX >= 0 && tempX < widthmm &&
                            tempY >= 0 && tempY < heightmm)
                        {
                            depthtest.SetPixel(tempX, tempY, Color.FromArgb(255, 255, 0, 0));
                        }

                        //--------- Ball 2 -------------
                        tempX = (int)(Math.Abs((ix2 + (Math.Cos((Math.PI * i) / 180.0) * 4800)) - minx) / 100.0);
                        tempY = (int)(Math.Abs(maxy - iy2 + (Math.Sin((Math.PI * i) / 180.0) * 4800)) / 100.0);

                        if (tempX >= 0 && tempX < widthmm &&
                            tempY >= 0 && tempY < heightmm)
                        {
                            depthtest.SetPixel(tempX, tempY, Color.FromArgb(255, 255, 0, 0));
                        }
                    }
                    string debugfilename = $@"C:\ProgramData\3D-Scanner\DeviceCharacteristics\Service\Z_SphereDetection_{measurementNumber}_{filetype}.png";
                    File.Delete(debugfilename);
                    depthtest.Save(debugfilename, ImageFormat.Png);

                }
            }
            else
            {
                logcal.Error("At least one sphere could not be found!");
                // The cylinder outputs were already written; only the sphere values are missing.
                result = false;
            }
            return result;
        }

        public static double dLastMeasuredZMeshDistance = 0; //Needed to determine if the scan went to the table by distance
        public static double dLastMeasuredBallDistance = 0; //Distance to the ball in mm.


        /// <summary>
        /// Static, so connection state is shared by every TalreTor instance in the process.
        /// </summary>
        private static int m_ConnectionStatus = 0;
        private static bool m_scannerConnected = false;
        // Variablen für den Kalibriermodus


        private static bool s_ActivityKalibrationMode = false;

        private static int iStatusWorking = 0;

        private static string ourProcessorExeFilename = "SO_Proc.exe";
        private static sMotorAngle m_Angle = null;

        // Lock for setting/reading the signal to abort 3D data processing
        private static readonly object s_process3DDataAbortSignalLock = new object();
        // Flag for signalling to abort 3D data processing.
        private static bool s_handleAbortInProcessingThread = false;

        private static MessageStatus s_messageStatus = null;

        private static SO_CardControl.SerialCOMInterface ourComInterface = null;

        private static SO_ScanPlanning.ToothPresentationGroup ourTeethToBeScanned = new SO_ScanPlanning.ToothPresentationGroup(0);
        private static RenmeTix.FeatureList ourAvailableFeatures = null;
        private static RenmeTix.AccessDeterminationParameters ourAccessDeterminationParams = null;
        private static Thread s_ourAccessDeterminationThread = null;
        private static Exception ourAccessDeterminationException = null;
        /// <summary>
        /// Validation counters and switches are static, so their values carry over from one scan to
        /// the next within the process.
        /// </summary>
        private static int ourFringeImageValidationFailureCounter = 0;
        private static bool ourFringeImageValidationDynamicallySwitchedOff = false;
        private static int ourFringeImageValidationDetectingLowContrastFailureCounter = 0;
        private static bool ourFringeImageValidationDetectingLowContrastDoRestart = true;

        // Thread für die Messwert-Kommunikation mit SO_Proc (ohne Abbruch-Mechanismus)
        private static Thread ourScanningThread = null;
        // Thread für die Messwert-Analyse/Registrierung/Dataset-Manipulation (mit Abbruch-Mechanismus)
        private static Thread ourMeasuringThread = null;

        private static Thread ourMoveToServiceThread = null;

        #region Fringe Image Analysis
        /// <summary>
        /// Four independent flags chosen by the caller. The fields stay public and writable after
        /// construction.
        /// </summary>
        public class AnalyzeFringeImagePostProcessingSettings
        {
            public bool ApplySensorFactors;
            public bool ApplyCameraAlignment;
            public bool ApplyZOffset;
            public bool UsePencilSharpening;

            public AnalyzeFringeImagePostProcessingSettings(bool applySensorFactors, bool applyCameraAlignment,
                                                            bool applyZOffset, bool usePencilSharpening)
            {
                ApplySensorFactors = applySensorFactors;
                ApplyCameraAlignment = applyCameraAlignment;
                ApplyZOffset = applyZOffset;
                UsePencilSharpening = usePencilSharpening;
            }
        }

        /// <summary>
        /// Pairs a computed xyz map with a PMT error code map, keeping both exactly as passed.
        /// </summary>
        private class AnalyzeFringeImagesResult
        {
            public ActivityCommon.GenericFloatMap XyzData;
            public GenericUCharMap PmtErrorCodes;

            public AnalyzeFringeImagesResult(ActivityCommon.GenericFloatMap xyzData, GenericUCharMap pmtErrorCodes)
            {
                XyzData = xyzData;
                PmtErrorCodes = pmtErrorCodes;
            }
        }

        #endregion Fringe Image Analysis
    }
}
