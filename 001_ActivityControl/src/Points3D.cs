/*
 * Holds a point cloud as an interleaved xyz array with optional per-point confidence and normal
 * arrays, and derives calibration geometry from it. The static height-map routines treat the cloud
 * as a SensorInfo.Current width-by-height grid and build each pixel's normal from triangles to its
 * eight neighbours. CalcHeightMapNormals fills nrm from them. HeightMapNormalFilter rejects pixels
 * whose normal leaves a cosine band. CalcHeight and GetBall each narrow a private confidence copy
 * step by step, fit planes to the survivors with Ebene, and write results into a CalibrationData
 * when one is given. Filter copies surviving points into a new owning Points3D, which GetBall
 * hands to a Ball fit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Tools;
using UnitsNet.Units;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    public class Points3D : IDisposable
    {
        #region Non-inherent static methods
        /// <summary>
        /// Invalidates each interior grid pixel whose summed neighbour normal falls outside
        /// [mincosangle, maxcosangle] when dotted with the normalized (dirx, diry, dirz). Example:
        /// direction (0, 0, 1), mincosangle 0.94 and maxcosangle 1 drop pixels tilted more than
        /// about 20° from +z. Pixels that pass are left untouched, so a supplied filter must
        /// already be initialized by the caller. conf must be non-null in both modes because it is
        /// read to skip pixels. Every border pixel is invalidated afterwards regardless of its
        /// normal.
        /// </summary>
        public static void HeightMapNormalFilter(bool[] filter, float[] xyz, float[] conf, float dirx, float diry, float dirz, float mincosangle, float maxcosangle)
        {
            // Adding nLeft moves one grid row back and adding nRight one row forward. stride is
            // the row length in points, so xyz must hold 3 * stride * height floats.
            int nLeft = -SensorInfo.Current.getWidth();
            int nRight = SensorInfo.Current.getWidth();
            int stride = SensorInfo.Current.getWidth();

            var height = SensorInfo.Current.getHeight();

            // Normalized so that the dot product below is a cosine against the pixel normal.
            var dirP = new COnePoint(dirx, diry, dirz);
            dirP.Normalize();

            // n1 and n are created once and reused for every pixel. n sums the eight triangle
            // normals and is reset per pixel.
            var n1 = new COnePoint();
            var n = new COnePoint();
            // Rows and columns start at 1 and stop one short of the edge because the neighbour
            // indices reach one row and one column in each direction. The edges are handled by the
            // loops after the scan.
            for (int j = 1; j < height - 1; j++)
            {
                for (int i = 1; i < stride - 1; i++)
                {
                    int m = j * stride + i;
                    // Pixels with zero or negative confidence are skipped and keep their current
                    // filter or conf value.
                    if (conf[m] > 0)
                    {
                        // The span views the three floats of point m at offset 3 * m in xyz.
                        var p = new COnePoint(new ReadOnlySpan<float>(xyz, 3 * m, 3));
                        if (p.IsHeightMapPoint())
                        {
                            n.Clear();
                            // The eight triangles fan around m through its neighbours in ring
                            // order: previous row, previous row left, left, next row left, next
                            // row, next row right, right, previous row right. Each triangle shares
                            // an edge with the next, and their sum is normalized afterwards.
                            n1.CalcTriOrthogonal(xyz, conf, m, m + nLeft,        m + nLeft - 1);    n.Add(n1);
                            n1.CalcTriOrthogonal(xyz, conf, m, m + nLeft - 1,    m - 1);            n.Add(n1);
                            n1.CalcTriOrthogonal(xyz, conf, m, m - 1,            m + nRight - 1);   n.Add(n1);
                            n1.CalcTriOrthogonal(xyz, conf, m, m + nRight - 1,   m + nRight);       n.Add(n1);
                            n1.CalcTriOrthogonal(xyz, conf, m, m + nRight,       m + nRight + 1);   n.Add(n1);
                            n1.CalcTriOrthogonal(xyz, conf, m, m + nRight + 1,   m + 1);            n.Add(n1);
                            n1.CalcTriOrthogonal(xyz, conf, m, m + 1,            m + nLeft + 1);    n.Add(n1);
                            n1.CalcTriOrthogonal(xyz, conf, m, m + nLeft + 1,    m + nLeft);        n.Add(n1);
                            n.Normalize();
                            // Cosine of the angle between the pixel normal and the reference
                            // direction, since both were normalized.
                            var scalar = COnePoint.Scalar(n, dirP);
                            if (scalar < mincosangle || scalar > maxcosangle)
                            {
                                // With a filter array the result goes there and conf is left
                                // intact. Without one, the pixel is invalidated by zeroing its
                                // confidence.
                                if (filter != null) filter[m] = false;
                                else conf[m] = 0;
                            }
                        }
                    }
                }
            }
            // Clears the first and last rows outright. Example: stride 640 and height 480 clear
            // indices 0..639 and 306560..307199.
            if (filter != null)
            {
                for (int i = 0; i < stride; i++) filter[i] = filter[(height - 1) * stride + i] = false;
            }
            else
            {
                for (int i = 0; i < stride; i++) conf[i] = conf[(height - 1) * stride + i] = 0;
            }
            if (filter != null)
            {
                // j * stride is the first point of row j and (j + 1) * stride - 1 its last, which
                // clears the left and right columns.
                for (int j = 0; j < height; j++) filter[j * stride] = filter[(j + 1) * stride - 1] = false;
            }
            else
            {
                for (int j = 0; j < height; j++) conf[j * stride] = conf[(j + 1) * stride - 1] = 0;
            }
        }

        /// <summary>
        /// Writes a normal for every grid point into nrm, three floats per point. Points with
        /// positive confidence that pass IsHeightMapPoint get the normalized sum of those triangle
        /// normals whose neighbours lie inside the grid; all others get the reset accumulator.
        /// Unlike HeightMapNormalFilter this covers border pixels by dropping triangles that would
        /// leave the grid: an edge point uses four triangles and a corner point two. Any exception
        /// is logged and swallowed, which leaves nrm partly written.
        /// </summary>
        public static void CalcHeightMapNormals(float[] nrm, float[] xyz, float[] conf)
        {
            int nLeft = -SensorInfo.Current.getWidth();
            int nRight = SensorInfo.Current.getWidth();
            int stride = SensorInfo.Current.getWidth();

            var height = SensorInfo.Current.getHeight();

            try
            {
                var n1 = new COnePoint();
                var n = new COnePoint();
                for (int j = 0; j < height; j++)
                {
                    for (int i = 0; i < stride; i++)
                    {
                        int m = j * stride + i;
                        // Reset per point so a rejected point does not inherit the previous
                        // point's normal.
                        n.Clear();
                        // This tests the coordinates in xyz before nrm is
                        // overwritten.
                        var p = new COnePoint(new ReadOnlySpan<float>(xyz, 3 * m, 3));
                        if (conf[m] > 0 && p.IsHeightMapPoint())
                        {
                            // Triangles using column i - 1 need i > 0. Those using the previous
                            // row also need j > 0, and those using the next row need j < height -
                            // 1. These checks keep m + nLeft and m + nRight inside the array.
                            if (i > 0)
                            {
                                if (j > 0)
                                {
                                    n1.CalcTriOrthogonal(xyz, conf, m, m + nLeft, m + nLeft - 1); n.Add(n1);
                                    n1.CalcTriOrthogonal(xyz, conf, m, m + nLeft - 1, m - 1); n.Add(n1);
                                }
                                if (j < height - 1)
                                {
                                    n1.CalcTriOrthogonal(xyz, conf, m, m - 1, m + nRight - 1); n.Add(n1);
                                    n1.CalcTriOrthogonal(xyz, conf, m, m + nRight - 1, m + nRight); n.Add(n1);
                                }
                            }
                            // Triangles using column i + 1 need i < stride - 1, otherwise m + 1
                            // would wrap to the first point of the next row.
                            if (i < stride - 1)
                            {
                                if (j < height - 1)
                                {
                                    n1.CalcTriOrthogonal(xyz, conf, m, m + nRight, m + nRight + 1); n.Add(n1);
                                    n1.CalcTriOrthogonal(xyz, conf, m, m + nRight + 1, m + 1); n.Add(n1);
                                }
                                if (j > 0)
                                {
                                    n1.CalcTriOrthogonal(xyz, conf, m, m + 1, m + nLeft + 1); n.Add(n1);
                                    n1.CalcTriOrthogonal(xyz, conf, m, m + nLeft + 1, m + nLeft); n.Add(n1);
                                }
                            }
                            n.Normalize();
                        }
                        // Written for every point, including rejected ones.
                        nrm[3 * m + 0] = n.m_fCX;
                        nrm[3 * m + 1] = n.m_fCY;
                        nrm[3 * m + 2] = n.m_fCZ;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.GetLogger("Data").Error(e, "CalcHeightMapNormals");
            }

        }
        #endregion
        #region Constructors and destructor
        /// <summary>
        /// Allocates xyz for _size points (three floats each) and, when requested, conf (one float
        /// per point) and nrm (three per point); arrays not requested stay null. getConfidence and
        /// Filter check for null, but CalcHeight indexes nrm directly and needs it. ownsMemory
        /// decides whether Dispose drops the arrays.
        /// </summary>
        public Points3D(int _size, bool bConf, bool bNrm, bool ownsMemory)
        {
            size = _size;
            xyz = new float[3 * size];
            conf = bConf ? new float[size] : null;
            nrm = bNrm ? new float[3 * size] : null;
            bMemoryControl = ownsMemory;
        }

        /// <summary>
        ///
        /// we can't include a finaliser, because it may call complex .net C# class destructors, which will then be called twice.
        /// therefore we need a dispose pattern - .NET equivalent of destructor
        ///
        /// </summary>
        public virtual void Dispose()
        {
            // Only an owning instance releases its arrays. Clearing the flag makes a second
            // Dispose skip this block and its log line.
            if (bMemoryControl)
            {
                bMemoryControl = false;
                xyz = null;
                conf = null;
                nrm = null;
                Logger.GetLogger("Data").Debug("deleted memory (xyz, confidence, normals) in destructor of Points3D. size was = {0}", size);
            }
            // size is reset either way, so getSize and every loop over size see zero points
            // afterwards, even when the arrays are still referenced.
            size = 0;
        }
        #endregion

        #region Methods
        public int getSize() { return size; }


        /// <summary>
        /// Makes two passes with the same test: the first counts points to size the result, the
        /// second copies them in order. A point survives when getConfidence is positive and, if w
        /// is given, w[i] &gt; 0; w then needs at least size entries. Example: confidences 1, 0, 1,
        /// 1 with w 0, 1, 1, 0 keep only point 2, giving a one-point result. Returns null rather
        /// than an empty cloud when nothing survives.
        /// </summary>
        public Points3D Filter(float[] w)
        {
            int n_valid = 0;
            for (int i = 0; i < size; i++)
            {
                if (getConfidence(i) > 0)
                {
                    if (w == null || w[i] > 0)
                    {
                        n_valid++;
                    }
                }
            }
            if (n_valid == 0)
            {
                return null;
            }
            // The copy owns its arrays and carries conf and nrm only when this instance has them.
            var points = new Points3D(n_valid, conf != null, nrm != null, true);
            int dest = 0;
            for (int src = 0; src < size; src++)
            {
                if (getConfidence(src) > 0)
                {
                    if (w == null || w[src] > 0)
                    {
                        points.xyz[3 * dest + 0] = xyz[3 * src + 0];
                        points.xyz[3 * dest + 1] = xyz[3 * src + 1];
                        points.xyz[3 * dest + 2] = xyz[3 * src + 2];
                        // Copies the raw confidence. Without conf the copy has none, and its
                        // getConfidence returns 1 for any point that is not all -1.
                        if (conf != null) points.conf[dest] = conf[src];
                        if (nrm != null)
                        {
                            points.nrm[3 * dest + 0] = nrm[3 * src + 0];
                            points.nrm[3 * dest + 1] = nrm[3 * src + 1];
                            points.nrm[3 * dest + 2] = nrm[3 * src + 2];
                        }
                        dest++;
                    }
                }
            }
            return points;
        }
        /// <summary>
        /// Measures a cylinder ceiling and the floor around it in µm. Returns 0 on success, or 1
        /// when any step throws, the point-count checks included. From the caller's (cx, cy) it
        /// keeps near-horizontal points and takes the top height band from a 1000 µm histogram. It
        /// fits the ceiling plane twice with a refined centre in between, then fits the floor on a
        /// ring 10000 µm below along the ceiling normal. cz is only logged, and
        /// counterNumberOfAttempts only decides the upper cut. Debug PNGs 01 to 07 follow the
        /// processing order.
        /// </summary>
        public int CalcHeight(float cx, float cy, float cz, CalibrationData cd, int counterNumberOfAttempts, int measurementNumber, bool createDebugImages)
        {
            var logger = Logger.GetLogger("Data");

            logger.Debug("Beginning Height calculation...");
            // algorithm in mm, points in µm

            logger.Debug("Initial center: ( {0}, {1}, {2} )", cx, cy, cz);

            // cos 20° ≈ 0.9397. With unit normals, a z component above this means the normal leans
            // less than 20° from +z.
            float maxAngleToPlane = (float)Math.Cos(20 /*degrees*/ * Math.PI / 180);

            // Working confidence copy. The steps below narrow this array instead of conf.
            var iConf = new float[size];

            // calculate height histogram
            float maxz = 0.0f, minz = 1e6f;
            // Z range over all points whose z is not -1. It scales the debug colouring and is the
            // histogram origin. Because of the starting values 0 and 1e6, maxz never ends below 0.
            for (int i = 0; i < size; i++)
            {
                float z = xyz[3 * i + 2];
                if (z != -1)
                {
                    maxz = Math.Max(z, maxz);
                    minz = Math.Min(z, minz);
                }
            }

            const int numColors = 253;
            const int zColor = 254;
            // Colour units per µm that map the z range onto 240 colours. Example: a 24000 µm range
            // gives 0.01.
            float colorStep = 240f / (maxz - minz);

            // Keeps the confidence only of points whose normal is within 20° of +z, so steep
            // surfaces drop out of every later step.
            for (int i = 0; i < size; i++)
            {
                if (nrm[3 * i + 2] > maxAngleToPlane)
                {
                    iConf[i] = getConfidence(i);
                }
                else
                {
                    iConf[i] = 0;
                }
            }

            if (createDebugImages)
            {
                var savefile = Path.Combine(ActivityRegKey.sServiceDir, string.Format("CylinderHeightCalc_{0}_01.png", measurementNumber));
                var data = Calibrate3DDebugOutput.CreateZColoredColorIndices(xyz, iConf, size, minz, colorStep);

                GlobalMembers.SaveIndexedBitmapAsPNG(
                    savefile, GlobalMembers.highlightingColorTable(),
                    (uint)SensorInfo.Current.getWidth(),
                    (uint)SensorInfo.Current.getHeight(),
                    data);
            }

            // calculate first preliminary cylinder ceiling center (mean of all points in a radius of 11000um around smoothed cylinder center,
            // that appear in a height of maximal 5000 um after start of height histogram
            int retVal = 0;
            try
            {
                // Radii in µm: 11000 bounds the first circular cut around (cx, cy), and 500 only
                // goes to the debug colouring.
                const float radiusMaximumCenterDeviation = 11000;
                const float debugImageRadius = 500;
                const int minimumPointNumber = 30;

                // cos 5° ≈ 0.9962, the stricter normal alignment used once a plane is known.
                float cos5deg = (float)Math.Cos(5 /*degrees*/ * Math.PI / 180);

                GlobalMembers.InvalidateConfidenceOutsideOfCircle(xyz, iConf, (uint)size, cx, cy, radiusMaximumCenterDeviation);

                if (createDebugImages)
                {
                    var savefile = Path.Combine(ActivityRegKey.sServiceDir, string.Format("CylinderHeightCalc_{0}_02.png", measurementNumber));
                    var data = Calibrate3DDebugOutput.CreateZColoredRadiusCutOutColorIndices(xyz, iConf, size, cx, cy,
                        debugImageRadius, numColors - 1,
                        minz, colorStep);

                    GlobalMembers.SaveIndexedBitmapAsPNG(
                        savefile, GlobalMembers.highlightingColorTable(),
                        (uint)SensorInfo.Current.getWidth(),
                        (uint)SensorInfo.Current.getHeight(),
                        data);
                }

                // 200 bins of 1000 µm counted from minz. A point 3500 µm above minz lands in bin
                // 3, and anything 199000 µm or more above is clamped into bin 199. minColor and
                // maxColor track the lowest and highest occupied bins.
                var pointsPerColor = new float[200];
                int minColor = 199;
                int maxColor = 0;
                for (int i = 0; i < size; i++)
                {
                    if (iConf[i] > 0)
                    {
                        int colorIndex = (int)((xyz[3 * i + 2] - minz) / 1000);

                        colorIndex = Math.Max(Math.Min(colorIndex, 199), 0);

                        pointsPerColor[colorIndex]++;
                        minColor = Math.Min(colorIndex, minColor);
                        maxColor = Math.Max(colorIndex, maxColor);
                    }
                }

                for (int i = minColor; i < maxColor; i++)
                {
                    logger.Debug("Histogram: {0}:{1}", i, minz + pointsPerColor[i] * 1000);
                }

                const int minimumLevelPointNumber = 100;
                int pointsCollected = 0;
                // Walks down from the highest occupied bin, summing counts until at least 100
                // points are gathered; ind ends one below the last bin added. Example: bin 12
                // holding 60 points and bin 11 holding 50 stop at 110 points with ind 10, so level
                // is minz + 10000.
                int ind = maxColor;
                while ((ind >= 0) && (pointsCollected < minimumLevelPointNumber))
                {
                    pointsCollected += (int)pointsPerColor[ind--];
                }
                const float decksZOffset = 5000;         // correction for sensor noise: most of the points seem to be actually lower

                float level = minz + ind * 1000;

                logger.Debug("Level: {0}", level);
                // The threshold handed on is level - decksZOffset. Example: 5000 µm under a level
                // of minz + 10000.
                GlobalMembers.InvalidatePointsBelow(xyz, iConf, (uint)size, level - decksZOffset);

                if (counterNumberOfAttempts == 1)
                {
                    // this might fail the second time around, if exaggerating distortion
                    // appear in z-axis when the calibration ball has been removed and we scan the cylinder directly

                    GlobalMembers.InvalidatePointsAbove(xyz, iConf, (uint)size, level);
                }

                if (createDebugImages)
                {
                    var savefile = Path.Combine(ActivityRegKey.sServiceDir, string.Format("CylinderHeightCalc_{0}_03.png", measurementNumber));
                    var data = Calibrate3DDebugOutput.CreateZColoredRadiusCutOutColorIndices(xyz, iConf, size, cx, cy,
                        debugImageRadius, numColors - 1,
                        minz, colorStep);

                    GlobalMembers.SaveIndexedBitmapAsPNG(
                        savefile, GlobalMembers.highlightingColorTable(),
                        (uint)SensorInfo.Current.getWidth(),
                        (uint)SensorInfo.Current.getHeight(),
                        data);
                }

                // First ceiling fit, in a 3000 µm circle around (cx, cy). More than
                // minimumPointNumber (30) points are required; otherwise the exception ends the
                // method with result 1.
                const float maximalSpotFitCeilingRadiusSatelliteSmall = 3000;
                var ebene1 = new Ebene();
                ebene1.ReserveData(size);
                GlobalMembers.AddValidPointsInXYCircle(ebene1, xyz, iConf, (uint)size, cx, cy, maximalSpotFitCeilingRadiusSatelliteSmall);
                logger.Debug("Cylinder spot fit:  Radius: {0}um ... Count: {1}",
                    maximalSpotFitCeilingRadiusSatelliteSmall, ebene1.m_numPoints);
                if (createDebugImages)
                {
                    var savefile = Path.Combine(ActivityRegKey.sServiceDir, string.Format("CylinderHeightCalc_{0}_04.png", measurementNumber));
                    var data = Calibrate3DDebugOutput.CreateZColoredDoubleRadiusCutOutColorIndices(xyz, iConf, size, cx, cy,
                        debugImageRadius, numColors - 2,
                        maximalSpotFitCeilingRadiusSatelliteSmall, zColor,
                        minz, colorStep);

                    GlobalMembers.SaveIndexedBitmapAsPNG(
                        savefile, GlobalMembers.highlightingColorTable(),
                        (uint)SensorInfo.Current.getWidth(),
                        (uint)SensorInfo.Current.getHeight(),
                        data);
                }
                if (ebene1.m_numPoints <= minimumPointNumber) throw new Exception("Not enough (small) spot points found!");

                ebene1.CalcEbenenfitValues2();
                if (ebene1.m_coeff == null) throw new Exception("No (small) spot fit points found!");
                logger.Debug("n = ( {0}, {1}, {2} )", ebene1.m_coeff[0], ebene1.m_coeff[1], ebene1.m_coeff[2]);
                logger.Debug("d:{0}, err:{1}", ebene1.m_d, ebene1.m_res);
                logger.Debug("resmin:{0} resmax:{1}", ebene1.m_resmin, ebene1.m_resmax);

                float xcm, ycm, zcm, ax, ay, az, d;
                xcm = ycm = zcm = 0;
                // The fitted normal is flipped when its z component is negative. d is flipped with
                // it, so the plane a·p = d is unchanged while points on the +z side get a positive
                // signed distance below.
                float sf = ebene1.m_coeff[2] < 0 ? -1.0f : 1.0f;
                ax = ((float)ebene1.m_coeff[0]) * sf;
                ay = ((float)ebene1.m_coeff[1]) * sf;
                az = ((float)ebene1.m_coeff[2]) * sf;
                d = ((float)ebene1.m_d) * sf;
                int n = 0;
                // A point stays in iConf only if it lies within 500 µm of the ceiling plane and
                // its own normal is within 5° of the plane normal. The survivors are averaged into
                // the refined centre (xcm, ycm, zcm).
                for (int i = 0; i < size; i++)
                {
                    if (iConf[i] > 0)
                    {
                        float pointX = xyz[3 * i + 0], pointY = xyz[3 * i + 1], pointZ = xyz[3 * i + 2];

                        float fDistance = ax * pointX + ay * pointY + az * pointZ - d;
                        float fAlignmentx = ax * nrm[3 * i + 0] + ay * nrm[3 * i + 1] + az * nrm[3 * i + 2];
                        if ((fDistance < -500 || fDistance > 500) || fAlignmentx < cos5deg)
                        {
                            iConf[i] = 0;
                        }
                        else
                        {
                            xcm += pointX;
                            ycm += pointY;
                            zcm += pointZ;
                            n++;
                        }
                    }
                }
                ebene1 = null;

                // n counts the survivors. zcm is replaced later by the plane height at (xcm, ycm).
                xcm /= n; ycm /= n; zcm /= n;
                logger.Debug("Determined more accurate center from {0} points: ( {1}, {2}, {3} )",
                    n, xcm, ycm, zcm);
                // Narrows iConf to a 4000 µm circle around the refined centre before the second
                // ceiling fit.
                GlobalMembers.InvalidateConfidenceOutsideOfCircle(xyz, iConf, (uint)size, xcm, ycm, 4000);

                // fit small (satellite) cylinder ceiling
                const float radiusCylinderCeilingSatelliteSmall = 3000;
                // The second fit takes points from the already narrowed iConf within 3000 µm of
                // (cx, cy) and needs more than 30 of them.
                const int minimumCylinderCeilingSpotFitPoints = 30;
                var ebene2 = new Ebene();
                ebene2.ReserveData(size);
                GlobalMembers.AddValidPointsInXYCircle(ebene2, xyz, iConf, (uint)size, cx, cy, radiusCylinderCeilingSatelliteSmall);
                logger.Debug("Cylinder spot fit: ({0}um), count:{1} ",
                    radiusCylinderCeilingSatelliteSmall, ebene2.m_numPoints);
                if (ebene2.m_numPoints <= minimumCylinderCeilingSpotFitPoints) throw new Exception("Not enough points for spot fit"); 
                
                ebene2.CalcEbenenfitValues2();
                if (ebene2.m_coeff == null) throw new Exception("No spot fit result!");
                logger.Debug("n = ( {0}, {1}, {2} )", ebene2.m_coeff[0], ebene2.m_coeff[1], ebene2.m_coeff[2]);
                logger.Debug("d:{0}, err:{1}", ebene2.m_d, ebene2.m_res);
                logger.Debug("resmin:{0} resmax:{1}", ebene2.m_resmin, ebene2.m_resmax);

                sf = ebene2.m_coeff[2] < 0 ? -1.0f : 1.0f;
                ax = ((float)ebene2.m_coeff[0]) * sf;
                ay = ((float)ebene2.m_coeff[1]) * sf;
                az = ((float)ebene2.m_coeff[2]) * sf;
                d = ((float)ebene2.m_d) * sf;
                ebene2 = null;

                // Solves ax·x + ay·y + az·z = d for z at the refined centre. Example: normal (0,
                // 0, 1) with d 20000 gives zcm 20000 whatever xcm and ycm are.
                zcm = (d - ax * xcm - ay * ycm) / az;
                logger.Debug("Cylinder ceiling center: ( {0}, {1}, {2} )", xcm, ycm, zcm);

                if (createDebugImages)
                {
                    var savefile = Path.Combine(ActivityRegKey.sServiceDir, string.Format("CylinderHeightCalc_{0}_05.png", measurementNumber));
                    var data = Calibrate3DDebugOutput.CreateCylinderColoredColorIndices(xyz, iConf, size, xcm, ycm,
                        debugImageRadius, numColors - 2,
                        zColor, zcm, 4800, 1000,
                        minz, colorStep);

                    GlobalMembers.SaveIndexedBitmapAsPNG(
                        savefile, GlobalMembers.highlightingColorTable(),
                        (uint)SensorInfo.Current.getWidth(),
                        (uint)SensorInfo.Current.getHeight(),
                        data);
                }

                // Calculation of reference floor
                for (int i = 0; i < size; i++)
                {
                    // Rebuilds iConf from conf with only the 20° normal test, discarding every
                    // ceiling cut. The floor search therefore starts again from all
                    // near-horizontal points.
                    iConf[i] = nrm[3 * i + 2] > maxAngleToPlane ? getConfidence(i) : 0;
                }

                if (createDebugImages)
                {
                    var savefile = Path.Combine(ActivityRegKey.sServiceDir, string.Format("CylinderHeightCalc_{0}_06.png", measurementNumber));
                    var data = Calibrate3DDebugOutput.CreateZColoredColorIndices(xyz, iConf, size, minz, colorStep);

                    GlobalMembers.SaveIndexedBitmapAsPNG(
                        savefile, GlobalMembers.highlightingColorTable(),
                        (uint)SensorInfo.Current.getWidth(),
                        (uint)SensorInfo.Current.getHeight(),
                        data);
                }

                const float minimumFittingRadius = 7000;
                const float maximumFittingRadius = 11000;

                var ebene3 = new Ebene();
                ebene3.ReserveData(size);

                const float floorCenterDistance = 10000;
                // Estimated floor centre: the ceiling centre moved 10000 µm against the ceiling
                // normal. Example: centre (0, 0, 20000) with normal (0, 0, 1) gives (0, 0, 10000).
                float centerX = xcm - floorCenterDistance * ax,
                    centerY = ycm - floorCenterDistance * ay,
                    centerZ = zcm - floorCenterDistance * az;

                logger.Debug("Estimated floor point: ( {0}, {1}, {2} )",
                    centerX, centerY, centerZ);
                // Passes the estimated floor centre together with the ring limits (7000 to 11000
                // µm), the band of signed ceiling-plane distance from -10500 to -9500 µm and the
                // 5° alignment. Debug image 07 receives the same values.
                GlobalMembers.AddValidPointsInXYPlanarCircle(ebene3, xyz, iConf, nrm, (uint)size,
                    centerX, centerY, centerZ,
                    minimumFittingRadius, maximumFittingRadius,
                    ax, ay, az, d, -floorCenterDistance - 500, -floorCenterDistance + 500,
                    cos5deg);

                if (createDebugImages)
                {
                    var savefile = Path.Combine(ActivityRegKey.sServiceDir, string.Format("CylinderHeightCalc_{0}_07.png", measurementNumber));
                    var data = Calibrate3DDebugOutput.CreatePlaneColoredColorIndices(xyz, iConf, nrm, size,
                        centerX, centerY, centerZ, 500,
                        numColors - 2,
                        ax, ay, az, d, -floorCenterDistance - 500,
                        -floorCenterDistance + 500,
                        minimumFittingRadius, maximumFittingRadius,
                        cos5deg,
                        zColor,
                        minz, colorStep);

                    GlobalMembers.SaveIndexedBitmapAsPNG(
                        savefile, GlobalMembers.highlightingColorTable(),
                        (uint)SensorInfo.Current.getWidth(),
                        (uint)SensorInfo.Current.getHeight(),
                        data);
                }

                int pointsForFloorFitCalculationRingFit = ebene3.m_numPoints;
                logger.Debug("Floor Ring Fit: (a={0}um, b={1}), count:{2} ",
                    minimumFittingRadius, maximumFittingRadius, pointsForFloorFitCalculationRingFit);
                // The floor fit reuses the 30-point minimum of the ceiling fits.
                if (pointsForFloorFitCalculationRingFit <= minimumCylinderCeilingSpotFitPoints)
                    throw new Exception("No ring fit points");

                ebene3.CalcEbenenfitValues2();
                if (ebene3.m_coeff == null) throw new Exception("NO ring fit result");

                // report floor area size
                logger.Debug("n = ( {0}, {1}, {2} )", ebene3.m_coeff[0], ebene3.m_coeff[1], ebene3.m_coeff[2]);
                logger.Debug("d:{0}, err:{1}", ebene3.m_d, ebene3.m_res);
                logger.Debug("resmin:{0} resmax:{1}", ebene3.m_resmin, ebene3.m_resmax);

                float lax, lay, laz, ld, fzd;

                // The floor plane gets the same sign convention as the ceiling plane. fzd is the
                // floor height directly under the estimated centre.
                sf = ebene3.m_coeff[2] < 0 ? -1.0f : 1.0f;
                lax = ((float)ebene3.m_coeff[0]) * sf;
                lay = ((float)ebene3.m_coeff[1]) * sf;
                laz = ((float)ebene3.m_coeff[2]) * sf;
                ld = ((float)ebene3.m_d) * sf;
                ebene3 = null;
                fzd = (ld - lax * centerX - lay * centerY) / laz;

                logger.Debug("Floor point: ( {0}, {1}, {2} )", centerX, centerY, fzd);
                // Both logged distances are plane-equation values, the floor point against the
                // ceiling plane and the ceiling centre against the floor plane. They are only
                // logged; the stored height is distmid.
                logger.Debug("Distance to the cylinder ceiling: {0}um",
                    Math.Abs(ax * centerX + ay * centerY + az * fzd - d));
                logger.Debug("Distance center cylinder ceiling to floor: {0}um",
                    Math.Abs(lax * xcm + lay * ycm + laz * zcm - ld));

                var planeMid = new COnePoint(xcm, ycm, zcm);
                // GetPlaneDistance is given the ceiling centre and both planes, and its result is
                // stored as height10.
                var distmid = planeMid.GetPlaneDistance(ax, ay, az, d, lax, lay, laz, ld);
                logger.Debug("Distance: {0}um", distmid);
                // cd receives the ceiling centre (z*), the ceiling plane (qe*), the floor point
                // (b*), the floor plane (be*) and height10. This is reached only when every fit
                // succeeded, so a failed call leaves cd as it was.
                if (cd != null)
                {
                    cd.zx = xcm; cd.zy = ycm; cd.zz = zcm;
                    cd.qex = ax; cd.qey = ay; cd.qez = az; cd.qed = d;
                    cd.bx = centerX; cd.by = centerY; cd.bz = fzd;
                    cd.bex = lax; cd.bey = lay; cd.bez = laz; cd.bed = ld;
                    cd.height10 = distmid;
                }
            }
            catch (Exception e)
            {
                retVal = 1;
                logger.Error(e, "CalcHeight exception");
            }

            iConf = null;

            return retVal;
        }

        /// <summary>
        /// Finds the top of an object within 7000 µm of (cx, cy) and averages it into a preliminary
        /// centre. Then fits the floor on a ring around that centre and keeps points at least 500
        /// µm above the floor within 10000 µm of the centre. These points go to a Ball fit. Returns
        /// the ball, or null when 30 or fewer points remain or anything throws. cd gets the ball
        /// centre and the floor plane only on success; cz is only logged.
        /// </summary>
        public Ball GetBall(float cx, float cy, float cz, CalibrationData cd)
        {
            Scanner.logdata.Debug("BallCalculation: ( {0}, {1}, {2} )", cx, cy, cz);
            // very similar to CalcHeight, except that center distortion wouldn't appear

            var iConf = new float[size];

            // iConf starts as the per-point confidence, with all -1 points at 0.
            for (int i = 0; i < size; i++)
            {
                iConf[i] = getConfidence(i);
            }
            try
            {
                // 200 bins of 1000 µm offset by 100, so bin (int)(z / 1000) + 100 spans roughly
                // -100000 to 100000 µm. Truncation goes toward zero, so z 500 and z -500 both land
                // in bin 100, and z -2500 lands in bin 98. Points outside the 7000 µm circle are
                // removed from iConf here.
                var pointsPerColor = new float[200];
                for (int i = 0; i < 200; i++) pointsPerColor[i] = 0;

                for (int i = 0; i < size; i++)
                {
                    if (iConf[i] > 0)
                    {
                        float pointX = xyz[3 * i + 0], pointY = xyz[3 * i + 1], pointZ = xyz[3 * i + 2];

                        if ((pointX - cx) * (pointX - cx) + (pointY - cy) * (pointY - cy) < 7000 * 7000)
                        {
                            pointsPerColor[(int)(pointZ / 1000) + 100]++;
                        }
                        else
                            iConf[i] = 0;
                    }
                }

                // j and maxColor are the lowest and highest occupied bins, used to limit the
                // histogram log.
                int j = 0;
                while (pointsPerColor[j] == 0) j++;
                int maxColor = 199;
                while (pointsPerColor[maxColor] == 0) maxColor--;

                for (int i = j; i <= maxColor; i++) Scanner.logdata.Debug("Level: {0}:{1}, ", i - 100, pointsPerColor[i]);
                int ptscol = 0;
                // Same top-down accumulation as in CalcHeight: k stops one below the bin that
                // brought the count to 100. ufl turns k back into µm. Example: k 112 gives ufl
                // 12000.
                int k = maxColor;
                while ((k >= 0) && (ptscol < 100))
                {
                    ptscol += (int)pointsPerColor[k--];
                }
                float ufl = (k - 100) * 1000;

                Scanner.logdata.Debug("Level: {0}", ufl);
                // Points more than 1000 µm below ufl are dropped. The rest inside the circle are
                // averaged into the preliminary centre.
                for (int i = 0; i < size; i++)
                {
                    if (iConf[i] > 0 && xyz[3 * i + 2] < ufl - 1000)
                    {
                        iConf[i] = 0;
                    }
                }
                float xcm = 0, ycm = 0, zcm = 0;
                int nk = 0;
                for (int i = 0; i < size; i++)
                {
                    if (iConf[i] > 0)
                    {
                        float pointX = xyz[3 * i + 0], pointY = xyz[3 * i + 1], pointZ = xyz[3 * i + 2];
                        xcm += pointX; ycm += pointY; zcm += pointZ;
                        nk++;
                    }
                }
                xcm /= nk; ycm /= nk; zcm /= nk;
                Scanner.logdata.Debug("Use: {0} values for center calculation", nk);
                Scanner.logdata.Debug("Preliminary center Object: ( {0}, {1}, {2} )", xcm, ycm, zcm);

                // Resets iConf to the full confidence, so the floor search is limited by neither
                // the top cut nor the 7000 µm circle.
                for (int i = 0; i < size; i++)
                {
                    iConf[i] = getConfidence(i);
                }
                var ebene = new Ebene();
                // cebene is the same object as ebene, so the ring points added through it are the
                // ones read back through ebene.
                var cebene = ebene;
                ebene.ReserveData(size);
                for (int i = 0; i < size; i++)
                {
                    if (iConf[i] > 0)
                    {
                        float pointX = xyz[3 * i + 0], pointY = xyz[3 * i + 1], pointZ = xyz[3 * i + 2];

                        float fr = (pointX - xcm) * (pointX - xcm) + (pointY - ycm) * (pointY - ycm);
                        // Floor ring: 8000 to 10000 µm horizontally from the preliminary centre,
                        // compared as squared distances, and above zcm - 12000.
                        if (pointZ > zcm - 12000 && (fr > 8000 * 8000) && (fr < 10000 * 10000))
                        {
                            cebene.AddPoint(pointX, pointY, pointZ, iConf[i]);
                        }
                    }
                }

                Scanner.logdata.Debug("Floor Ring Fit: (a={0}um, b={1}), count:{2} ",
                    8000.0f, 10000.0f, cebene.m_numPoints);

                float fax, fay, faz, fd;
                // The plane fit runs only with more than 30 ring points.
                if (cebene.m_numPoints > 30)
                {
                    cebene.CalcEbenenfitValues2();

                    // report floor area size
                    Scanner.logdata.Debug("n = ( {0}, {1}, {2} )", cebene.m_coeff[0], cebene.m_coeff[1], cebene.m_coeff[2]);
                    Scanner.logdata.Debug("d:{0}, err:{1}", cebene.m_d, cebene.m_res);
                    Scanner.logdata.Debug("resmin:{0} resmax:{1}", cebene.m_resmin, cebene.m_resmax);

                }
                // Floor plane as a·p = d. Its normal sign is not adjusted here, and the height
                // formula below does not depend on it.
                fax = (float)ebene.m_coeff[0];
                fay = (float)ebene.m_coeff[1];
                faz = (float)ebene.m_coeff[2];
                fd = (float)ebene.m_d;

                ebene.ClearData();
                for (int i = 0; i < size; i++)
                {
                    iConf[i] = getConfidence(i);
                }
                for (int i = 0; i < size; i++)
                {
                    if (iConf[i] > 0)
                    {
                        float pointX = xyz[3 * i + 0], pointY = xyz[3 * i + 1], pointZ = xyz[3 * i + 2];

                        float fr = (pointX - xcm) * (pointX - xcm) + (pointY - ycm) * (pointY - ycm);
                        // Drops points less than 500 µm above the floor, where (fd - fax·x -
                        // fay·y) / faz is the floor height under the point. Also drops points
                        // beyond 10000 µm horizontally. Example: with the floor at z 0, a point at
                        // z 400 is dropped and one at z 800 kept.
                        if (pointZ - (fd - fax * pointX - fay * pointY) / faz < 500 || fr > 10000.0f * 10000.0f)
                        {
                            iConf[i] = 0;

                        }
                    }
                }
                // Copies the survivors into a new owning Points3D, or yields null when none
                // remain.
                var points = Filter(iConf);
                Scanner.logdata.Debug("Ball points: {0}", points != null ? points.size : 0);

                iConf = null;
                iConf = null;
                // More than 30 points are needed for the ball fit; a smaller copy is disposed
                // before null is returned.
                if (points != null && points.size > 30)
                {
                    var ball = new Ball();
                    ball.SetPoints(points, true);
                    ball.Fit();
                    Scanner.logdata.Debug("Ball fit done!");

                    if (cd != null)
                    {
                        cd.zx = (float)ball.xm; cd.zy = (float)ball.ym; cd.zz = (float)ball.zm;
                        cd.bex = fax; cd.bey = fay; cd.bez = faz; cd.bed = fd;
                    }
                    return ball;
                }
                else points?.Dispose();
            }
            catch (Exception e)
            {
                iConf = null;
                Scanner.logdata.Error(e, "GetBall exception");
            }
            return null;
        }

        /// <summary>
        /// Runs the grid normal calculation on this instance's own arrays, so conf and nrm must be
        /// non-null and size must equal the sensor width times height.
        /// </summary>
        public void CalcHeightMapNormals()
        {
            CalcHeightMapNormals(nrm, xyz, conf);
        }
        /// <summary>
        /// A point whose x, y and z are all -1 has confidence 0. Otherwise the stored value is
        /// returned, or 1 when there is no conf array.
        /// </summary>
        public float getConfidence(int i)
        {
            if (X(i) == -1 && Y(i) == -1 && Z(i) == -1) return 0; else return (conf == null ? 1 : conf[i]);
        }
        /// <summary>
        /// Ignored when the instance has no conf array.
        /// </summary>
        public void setConfidence(int i, float v)
        {
            if (conf != null) conf[i] = v;
        }
        /// <summary>
        /// Point i occupies xyz[3 * i] to xyz[3 * i + 2]; the setters below write the same slots.
        /// </summary>
        public float X(int i) { return xyz[3 * i]; }
        public float Y(int i) { return xyz[3 * i + 1]; }
        public float Z(int i) { return xyz[3 * i + 2]; }
        public void X(int i, float v) { xyz[3 * i] = v; }
        public void Y(int i, float v) { xyz[3 * i + 1] = v; }
        public void Z(int i, float v) { xyz[3 * i + 2] = v; }
        #endregion

        #region Data Variables
        /// <summary>
        /// Interleaved coordinates, three floats per point, treated as µm by CalcHeight.
        /// </summary>
        public float[] xyz;
        /// <summary>
        /// Per-point confidence, or null when the instance was built without it.
        /// </summary>
        public float[] conf;
        /// <summary>
        /// Per-point normals, three floats each, or null. CalcHeight and CalcHeightMapNormals need
        /// it.
        /// </summary>
        public float[] nrm;
        #endregion

        /// <summary>
        /// Taken from ownsMemory; decides whether Dispose drops the arrays.
        /// </summary>
        private bool bMemoryControl = false;
        /// <summary>
        /// Point count that every loop uses instead of the array lengths; Dispose sets it to 0.
        /// </summary>
        private int size;
    }
}
