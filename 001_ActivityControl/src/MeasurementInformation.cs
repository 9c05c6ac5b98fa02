/*
 * Describes one target pose for a measurement, together with its strategy and teeth of interest,
 * and provides the helpers that merge nearby poses. normalize wraps each angle once toward the 0
 * to 360 range. Distance sums the per-axis differences, but returns the 99999 sentinel as soon as
 * any axis exceeds its registry limit. Combine normalizes both inputs and refuses when either one
 * forbids merging; otherwise it builds a new pose from circular averages of spin and wedge.
 * MeasurementInformationList calls Distance and Combine to fold similar measurements together.
 */
using System;
using MotorControl;
using SO_ScanPlanning;
using Tools;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    public class StrategyInformation
    {
        public string Name;
        public StrategyInformation(string _name)
        {
            Name = _name;
        }
        /// <summary>
        /// Case-sensitive substring match on Name, so any name containing either text qualifies; a
        /// null Name throws.
        /// </summary>
        public bool isTripleTrayOrBalticDentureStrategy()
        {
            return Name.Contains("TripleTray") || Name.Contains("BalticDenture");
        }
    }

    public class MeasurementInformation
    {
        public AxesInformation Target;
        public StrategyInformation StrategyInfo;
        public ToothPresentationGroup TeethOfInterest;
        /// <summary>
        /// When false on either side, Combine returns null instead of merging.
        /// </summary>
        public bool AllowStrategyMerging;
        /// <summary>When set, the axes are not moved to the target; their positions are only set to it.</summary>
        public bool SimulateAxisMovement;

        public MeasurementInformation(AxesInformation _a, StrategyInformation _si, bool allowMerging)
        {
            Target = _a;
            StrategyInfo = _si;
            AllowStrategyMerging = allowMerging;
            TeethOfInterest = new ToothPresentationGroup(0);
        }

        /// <summary>
        /// Same as the three-argument constructor, with merging allowed.
        /// </summary>
        public MeasurementInformation(AxesInformation _a, StrategyInformation _si)
        {
            Target = _a;
            StrategyInfo = _si;
            AllowStrategyMerging = true;
            TeethOfInterest = new ToothPresentationGroup(0);
        }

        /// <summary>
        /// Adds or subtracts 360 at most once per value, so only inputs in (-360, 720) end up in
        /// [0, 360): -30 becomes 330 and 370 becomes 10, but -400 stays at -40. Target is changed
        /// in place.
        /// </summary>
        public void normalize()
        {
            for (var i = 0; i < 4; i++)
            {
                if (Target.Axis[i] < 0.0)
                {
                    Target.Axis[i] += 360.0;
                }
                if (Target.Axis[i] >= 360.0)
                {
                    Target.Axis[i] -= 360.0;
                }
            }

            if (Target.spin < 0.0)
            {
                Target.spin += 360.0;
            }
            if (Target.spin >= 360.0)
            {
                Target.spin -= 360.0;
            }

            if (Target.wedge < 0.0)
            {
                Target.wedge += 360.0;
            }
            if (Target.wedge >= 360.0)
            {
                Target.wedge -= 360.0;
            }

            if (Target.p0 < 0.0)
            {
                Target.p0 += 360.0;
            }
            if (Target.p0 >= 360.0)
            {
                Target.p0 -= 360.0;
            }

            if (Target.p1 < 0.0)
            {
                Target.p1 += 360.0;
            }
            if (Target.p1 >= 360.0)
            {
                Target.p1 -= 360.0;
            }
        }

        /// <summary>
        /// Adds the absolute differences of the four axes without wrapping, so 350 and 10 differ by
        /// 340. Each axis limit is divided by factor: with a limit of 20 and a factor of 2, a
        /// difference of 12 returns 99999 at once.
        /// </summary>
        public static double Distance(MeasurementInformation mi1, MeasurementInformation mi2, int factor)
        {
            double sum = 0.0;
            for (var i = 0; i < 4; ++i)
            {
                var temp = Math.Abs(mi1.Target.Axis[i] - mi2.Target.Axis[i]);
                switch(i)
                {
                    case 0:
                        if (temp > ActivityRegKey.dCarrierMaxCombiningDistance / factor) // carrier
                        {
                            return 99999;
                        }
                        break;
                    case 1:
                        if (temp > ActivityRegKey.dExcenterMaxCombiningDistance / factor)// excenter
                        {
                            return 99999;
                        }
                        break;
                    case 2:
                        if (temp > ActivityRegKey.dSpinMaxCombiningDistance / factor) // spin
                        {
                            return 99999;
                        }
                        break;
                    case 3:
                        if (temp > ActivityRegKey.dWedgeMaxCombiningDistance / factor) //wedge
                        {
                            return 99999;
                        }
                        break;

                }
                sum += temp;
            }
            return sum;
        }

        public static MeasurementInformation Combine(MeasurementInformation mi1, MeasurementInformation mi2)
        {
            // Both inputs are normalized in place before the merge check, so they stay changed
            // even when null is returned.
            mi1.normalize();
            mi2.normalize();

            if(!mi1.AllowStrategyMerging || !mi2.AllowStrategyMerging)
            {
                return null;
            }
                
            // Averages spin and wedge axes only; carrier and excenter of the merged pose are set
            // to 0. Spin and wedge are averaged the shorter way round the circle, so 350 and 10
            // give 0, not 180.
            double s = (mi1.Target.Axis[2] + Math.IEEERemainder(mi2.Target.Axis[2] - mi1.Target.Axis[2], 360.0) / 2.0 + 360.0) % 360.0;
            double w = (mi1.Target.Axis[3] + Math.IEEERemainder(mi2.Target.Axis[3] - mi1.Target.Axis[3], 360.0) / 2.0 + 360.0) % 360.0;

            // The merged pose keeps mi1's strategy and allows merging, so it can be combined again
            // in a later step.
            var mi = new MeasurementInformation(new AxesInformation(new AxesPosition(0.0, 0.0, s, w)), mi1.StrategyInfo, true);
            // The separate spin and wedge fields get the same shortest-way average as Axis[2] and
            // Axis[3]. p0 and p1 below use a plain mean, so for them 350 and 10 give 180.
            mi.Target.spin = (mi1.Target.spin + Math.IEEERemainder(mi2.Target.spin - mi1.Target.spin, 360.0) / 2.0 + 360.0) % 360.0;
            mi.Target.wedge = (mi1.Target.wedge + Math.IEEERemainder(mi2.Target.wedge - mi1.Target.wedge, 360.0) / 2.0 + 360.0) % 360.0;
            mi.Target.p0 = (mi1.Target.p0 + mi2.Target.p0) / 2.0;
            mi.Target.p1 = (mi1.Target.p1 + mi2.Target.p1) / 2.0;

            // The result's teeth of interest come from merging both inputs' groups into the fresh
            // group created by the constructor.
            mi.TeethOfInterest.mergeWith(mi1.TeethOfInterest);
            mi.TeethOfInterest.mergeWith(mi2.TeethOfInterest);

            var log1 = string.Format("Combine measurements! S: {0} and {1} -> {2}  |   ", mi1.Target.Axis[2], mi2.Target.Axis[2], mi.Target.Axis[2]);
            var log2 = string.Format("W:   {0} and {1} ->  {2}", mi1.Target.Axis[3], mi2.Target.Axis[3], mi.Target.Axis[3]);
            log.Debug("{0}{1}", log1, log2);

            return mi;
        }

        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static Logger log = Logger.GetLogger("Measurement");
    }
}
