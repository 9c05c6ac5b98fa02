/*
 * Keeps an ordered list of measurement poses, reorders it to cut motion time, and merges poses
 * that lie close together. Optimize fills the static BewegungsPlaner.motiontime table with the
 * pairwise motion times and takes an order from find_best_permutation. It then tries that order
 * and its reverse by placing each in the perm field. While perm is set, the indexer reads through
 * it, so GetMotionTime sees the candidate order without the list being copied. The cheaper
 * candidate is applied through Permutation, which rebuilds the list and clears perm.
 * CombineSimilarMeasurements replaces close pairs with their merged pose.
 */
using System;
using System.Collections.Generic;
using MotorControl;
using Tools;

namespace ActivityControl
{
    public class MeasurementInformationList
    {
        /// <summary>
        /// Temporary candidate order read by the indexer while Optimize compares orders; null means
        /// plain list order.
        /// </summary>
        private sbyte[] perm = null;

        private List<MeasurementInformation> list = null;

        private SO.Logging.Logger log = SO.Logging.Logger.GetLogger("Measurement");

        private bool bDoOptimizeOrderOfMeasurement;

        public MeasurementInformationList()
        {
            list = new List<MeasurementInformation>();
            bDoOptimizeOrderOfMeasurement = true;
        }

        public MeasurementInformationList(bool _bDoOptimizeOrderOfMeasurement)
        {
            list = new List<MeasurementInformation>();
            bDoOptimizeOrderOfMeasurement = _bDoOptimizeOrderOfMeasurement;
        }

        public void Add(MeasurementInformation mi)
        {
            list.Add(mi);
        }

        public int Count
        {
            get
            {
                if (list == null)
                {
                    return 0;
                }
                return list.Count;
            }
        }

        public MeasurementInformation this[int i]
        {
            get
            {
                if (list == null)
                {
                    return null;
                }
                // Positions past perm's length fall back to the stored order.
                if (perm != null && i < perm.Length)
                {
                    return list[perm[i]];
                }
                else
                {
                    return list[i];
                }
            }
        }

        public bool IsToOptimizeOrder
        {
            get
            {
                return bDoOptimizeOrderOfMeasurement;
            }
            set
            {
                bDoOptimizeOrderOfMeasurement = value;
            }
        }

        /// <summary>
        /// Returns the motion time of the current indexer order, adding the moves from start to the
        /// first pose and from the last pose to stop when these are given. If either endpoint is
        /// given, it treats the order as a cycle and tries cutting each link (i-1, i). The cost is
        /// the cycle minus that link, plus start to i, plus i-1 to stop. Cutting the last-to-first
        /// link gives the plain path, which seeds best_path. This case needs perm to be set and
        /// Count to be at least 1.
        /// </summary>
        private double GetMotionTime(AxesPosition start, AxesPosition stop)
        {
            double best_path = 0.0;
            if (start != null)
            {
                best_path += (Scanner.Instance.GetMotionTime(start.Axis, this[0].Target.Axis));
            }

            double presentation = 0.0;
            for (var i = 0; i < this.Count - 1; ++i)
            {
                presentation += (Scanner.Instance.GetMotionTime(this[i].Target.Axis, this[i + 1].Target.Axis));
            }
            best_path += presentation;

            if (stop != null)
            {
                best_path += (Scanner.Instance.GetMotionTime(this[Count - 1].Target.Axis, stop.Axis));
            }

            if (start == null && stop == null)
            {
                return best_path;
            }

            #region Quasi-zyklische Version
            var cyclic_presentation = presentation + (Scanner.Instance.GetMotionTime(this[Count - 1].Target.Axis, this[0].Target.Axis));
            var j = 0;
            for (var i = 1; i < this.Count; ++i)
            {
                var currPath = cyclic_presentation;
                currPath -= Scanner.Instance.GetMotionTime(this[i - 1].Target.Axis, this[i].Target.Axis);
                if (start != null)
                {
                    currPath += Scanner.Instance.GetMotionTime(start.Axis, this[i].Target.Axis);
                }

                if (stop != null)
                {
                    currPath += Scanner.Instance.GetMotionTime(this[i - 1].Target.Axis, stop.Axis);
                }
                if (currPath < best_path)
                {
                    best_path = currPath;
                    j = i;
                }
            }

            // Rotates perm in place so the best cut comes first: with n = 4 and j = 2, [a,b,c,d]
            // becomes [c,d,a,b]. The caller's array is changed.
            var n = perm.Length;
            var test = new sbyte[n];

            for (var i = 0; i < n; i++)
            {
                test[i] = perm[(i + j) % n];
            }
            for (var i = 0; i < n; i++)
            {
                perm[i] = test[i];
            }
            #endregion

            return best_path;
        }

        /// <summary>
        /// Rebuilds the list so that new position i holds old list[p[i]], and clears perm. Returns
        /// false when the lengths differ. p is not checked to hold each index once, so a repeated
        /// index duplicates one measurement and drops another.
        /// </summary>
        public bool Permutation(sbyte[] p)
        {
            if (p.Length != list.Count)
            {
                return false;
            }

            perm = null;

            var tmp = new List<MeasurementInformation>();

            for (var i = 0; i < list.Count; ++i)
                tmp.Add(list[p[i]]);
            list = tmp;
            return true;
        }

        public bool Optimize(AxesPosition act, AxesPosition stop = null)
        {
            // Indices are stored as sbyte, so ordering covers at most 127 measurements. The local
            // perm shadows the field, which is reached as this.perm.
            sbyte n = (sbyte)Count;
            var perm = new sbyte[n];
            var err_code = 0;
            try
            {
                //compute motiontimes bewteen all positions
                BewegungsPlaner.motiontime = new float[n * n];
                for (var i = 0; i < n; ++i)
                    BewegungsPlaner.motiontime[i * n + i] = 0;

                for (var i = 0; i < n; i++)
                {
                    for (var j = 0; j < i; j++)
                    {
                        BewegungsPlaner.motiontime[i * n + j] = (float)Scanner.Instance.GetMotionTime(this[i].Target.Axis, this[j].Target.Axis);
                        BewegungsPlaner.motiontime[j * n + i] = (float)Scanner.Instance.GetMotionTime(this[j].Target.Axis, this[i].Target.Axis);
                    }
                }

                err_code = BewegungsPlaner.find_best_permutation(n, ref perm);
            }
            catch (Exception e1)
            {
                // Any exception leaves the list unchanged and makes the method return false, as
                // does a nonzero planner code.
                err_code = 100;
                log.Error(e1, "MeasurementInformationList::Optimize() exception");
            }

            if (err_code == 0)
            {
                var p1 = new sbyte[Count];
                var p2 = new sbyte[Count];
                int i1;
                for (i1 = 0; i1 < Count; i1++)
                {
                    p1[i1] = perm[i1];
                }

                int i2;
                for (i2 = 0; i2 < Count; i2++)
                {
                    // p2 is the planner's order reversed: [2,0,1] gives [1,0,2].
                    p2[i2] = perm[Count - 1 - i2];
                }

                this.perm = p1;
                // Each call may rotate p1 or p2 in place, so the rotated winner is what
                // Permutation applies.
                var p1Time = GetMotionTime(act, stop);
                this.perm = p2;
                var p2Time = GetMotionTime(act, stop);
                this.perm = null;
                var bHasToInvert = p2Time < p1Time;

                Permutation(bHasToInvert ? p2 : p1);
            }

            perm = null;
            return (err_code == 0);
        }

        public bool CombineSimilarMeasurements(int angleReductionFactorForNextIteration)
        {
            // A registry value of -1 turns merging off.
            if (-1.0 == Tools.ActivityRegKey.dMaxCombiningDistance)
            {
                return false;
            }

            bool ret = false;
            for (var i = 0; i < list.Count; ++i)
            {
                // The i < list.Count test stops the inner loop once removals shrink the list below
                // i.
                for (var j = 0; j < list.Count && i < list.Count; ++j)
                {
                    // The reference check skips the same object listed twice.
                    if (i != j && list[i] != list[j])
                    {
                        var m1 = list[i];
                        var m2 = list[j];
                        // The summed distance must also stay under the overall limit divided by
                        // the factor: with a limit of 30 and a factor of 2, under 15.
                        if (MeasurementInformation.Distance(m1, m2, angleReductionFactorForNextIteration) < Tools.ActivityRegKey.dMaxCombiningDistance / angleReductionFactorForNextIteration)
                        {
                            var m2r = MeasurementInformation.Combine(m1, m2);
                            if (m2r != null)
                            {
                                // The merged pose goes to the end, so later steps of this pass can
                                // merge it again. The originals are removed larger index first, so
                                // the smaller index still points at the right element. The
                                // counters keep running, so afterwards they refer to shifted
                                // elements.
                                list.Add(m2r);
                                if (i > j)
                                {
                                    list.RemoveAt(i);
                                    list.RemoveAt(j);
                                }
                                else
                                {
                                    list.RemoveAt(j);
                                    list.RemoveAt(i);
                                }
                                ret = true;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        public override string ToString()
        {
            return "MeasurementInformationList";
        }
    }
}
