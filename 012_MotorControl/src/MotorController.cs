using System;
using Tools;

namespace MotorControl {
    using static SO.ScannerInfo.DeviceInfo;
    /// <summary>
    /// Holds the logical target of the four axes in m_MotorInfo's current position and converts it
    /// to hardware targets for the control card. Axis indices are carrier 0, excenter 1, spin 2 and
    /// wedge 3. Logical values are hardware values minus the null position.
    /// </summary>
    public class MotorController {

        #region Attributes

        /// <summary>
        /// Turn-key logging mechanism for this class 
        /// </summary>
        private static readonly Tools.Logger log = Tools.Logger.GetLogger("MotorControl");        

        /// <summary>
        /// Access to Control Card.
        /// </summary>
        private MotorControllerCard m_soControlCard;

        /// <summary>
        /// represents the axes positions (carrier,wedge,exzenter, spin) of 
        /// the most recent command given to the control card.
        /// </summary>
        public double[] LastMoveToAxesPosition;

        /// <summary>
        /// Extracted Motorinfo structure containing position information
        /// </summary>
        public MotorInfoDat m_MotorInfo;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Standard constructor.
        /// Expects the full name of the Xml used by devicemanager.
        /// </summary>
        /// <param name="xmlName"></param>
        public MotorController(string xmlName) {
            m_MotorInfo = new MotorInfoDat(xmlName);

            LastMoveToAxesPosition = new double[4];
        }

        /// <summary>
        /// Wraps an angle into [0, 360) by whole turns. For example, 450 becomes 90 and -10 becomes
        /// 350. The loops run once per turn, so a very large input takes many iterations.
        /// </summary>
        public static double NormalizeAxis(double axis) {

            while (360 <= axis) {
                axis -= 360;
            }

            while (0 > axis) {
                axis += 360;
            }

            return axis;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Must be called before AxesHaveBeenReferenced or MoveNonNullpositionCorrected, which use
        /// the card without a null check. MoveToPosition and MoveElevatorToPosition instead skip
        /// the card while it is null.
        /// </summary>
        public void Init(MotorControllerCard controllerCard) {
            m_soControlCard = controllerCard;
        }

        //------------------------------------------------------------------------------
        /// <summary>
		///  Returns the current position; see GetHardwareAxesPositionTarget,
        ///  to see the reverse transformation
		/// </summary>
        /// <param name="wt"></param>
        /// <param name="we"></param>
        /// <param name="wh"></param>
        /// <param name="ww"></param>
		//------------------------------------------------------------------------------
		public void GetCurrentPosition( out double wt, out double we, out double wh, out double ww ) {
            wt = m_MotorInfo.getCurrentPos().WT;
            we = m_MotorInfo.getCurrentPos().WE;
            wh = m_MotorInfo.getCurrentPos().WH;
            ww = m_MotorInfo.getCurrentPos().WW;
		}

        public MotorInfoDat MotorInfo => m_MotorInfo;

        public AxesPosition GetCurrentPosition() {
            GetCurrentPosition(out double wt, out double we, out double wh, out double ww);
            return new AxesPosition(wt, we, wh, ww);
        }

        public bool AxesHaveBeenReferenced() {
            // Referencing counts as done only when the card reports a position that is not
            // undefined.
            AxesPosition pos = m_soControlCard.GetAxesPosition();
            if ( (null != pos) && !pos.IsUndefined() ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only stores the logical target and never drives the axes. A later MoveToPosition() sends
        /// it.
        /// </summary>
        public bool SetPositionCESW( double carrier, double excenter, double spin, double wedge) {
            m_MotorInfo.getCurrentPos().WT = carrier;
            m_MotorInfo.getCurrentPos().WE = excenter;
            m_MotorInfo.getCurrentPos().WH = spin;
            m_MotorInfo.getCurrentPos().WW = wedge;
            return true;
        }

        public bool MoveToPositionCESW(double carrier, double excenter, double spin, double wedge) {
            m_MotorInfo.getCurrentPos().WT = carrier;
            m_MotorInfo.getCurrentPos().WE = excenter;
            m_MotorInfo.getCurrentPos().WH = spin;
            m_MotorInfo.getCurrentPos().WW = wedge;
            return MoveToPosition();
        }

        public void MoveNonNullpositionCorrected(int axis, double target) {
            // Only axes 0 and 2 are wrapped into [0, 360). The other axes are passed through
            // unchanged. No limit clamping or null offset is applied here, so the target goes to
            // the card as given.
            if ((0 == axis) || (2 == axis)) {
                target = NormalizeAxis(target);
            }

            // A refused move is reported by an exception, not a return value.
            if ( ! m_soControlCard.MoveToPosition((byte)axis, target) ) {
                throw new Exception($"Failed to move axis {axis} to position {target}");
            }
        }

		/// <summary>
        /// Target values 
        /// </summary>
        /// <returns></returns>
		public bool MoveToPositionXYWV(double x, double y, double w, double v) {
            // The return value is always true, whatever MoveToPosition reports.
            m_MotorInfo.getCurrentPos().SetPositionXYW(x, y, w);
            m_MotorInfo.getCurrentPos().WW = v;
            MoveToPosition();

            return true;
        }

        /// <summary>
        /// Target values 
        /// </summary>
        /// <returns></returns>
        public bool MoveToPositionXYW(double x, double y, double w) {

            // SetPositionXYW fills the axis angles from x, y and w. MoveToPosition then clamps
            // them and writes the clamped values back.
            m_MotorInfo.getCurrentPos().SetPositionXYW(x, y, w);

            // will set the m_MotorInfo.getCurrentPos().WT...WW correctly 
            return MoveToPosition();
        }        

        /// <summary>
        /// Like MoveToPositionXYWV, this ignores the move result and returns true.
        /// </summary>
        public bool MoveToPositionTEH(double wt, double we, double wh) {
            m_MotorInfo.getCurrentPos().SetPositionTEH(wt, we, wh);
            MoveToPosition();

            return true;
        }


        public bool SetPositionDH() {
            m_MotorInfo.getCurrentPos().SetPositionDH();

            return true;
        }

        public void SetWippe(double w) {
            m_MotorInfo.getCurrentPos().WW = w;            
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Target values 
        /// </summary>
        //------------------------------------------------------------------------------
        public bool MoveToPositionHW(double wh, double ww) {
            m_MotorInfo.getCurrentPos().SetPositionHW(wh, ww);
            MoveToPosition();
            return true;
        }

        public bool MoveToPosition(string name) {

            bool result = false;

            // These stay 0 if GetPosition does not assign them for the given name.
            double x = 0;
            double y = 0;
           double w = 0;

            log.Debug("MoveToPosition {0}", name);

            m_MotorInfo.GetPosition(name, ref x, ref y, ref w);

            // A named position outside the allowed radius is not driven to, and the method returns
            // false without logging an error of its own. IsXYCorrect logs the radius.
            if (IsXYCorrect(x, y)) {
                result = MoveToPositionXYW(x, y, w);
                if (!result) {
                    log.Error("MoveToPosition({0})", name);
                }
            }

            return result;
        }

        public bool MoveToPrescanIndex(int inx) {
            // An out-of-range index returns false before any lookup or move.
            if ((inx < 0) || (inx >= m_MotorInfo.GetPrescanPosCount())) {
                return false;
            }
            var posName = m_MotorInfo.GetPrescanPosName(inx);
            log.Debug("MoveToPrescanIndex pos name for pos {0}: {1}", inx, posName);
            bool result = this.MoveToPosition(m_MotorInfo.GetPrescanPosName(inx));
            if (!result) {
                log.Error("MoveToPrescanIndex Position {0} ", posName);
            }
            return result;
        }

        //------------------------------------------------------------------------------
        /// <summary>        
        /// Corrects the positions so that 
        /// a) The null position - null coordinates are 0,0,0,0
        /// bias and an offset (Nebenstelle) are taken into account</br>
        /// b) positions become normalized : carrier and spin deliver always
        ///  positive angles, between 0 and 360;counting is not allowed
        /// </params>
        /// <param name="wt"></param>
        /// <param name="we"></param>
        /// <param name="wh"></param>
        /// <param name="ww"></param>
        /// <returns>the corrected positions. Sequence is : wt, we, wh, ww</returns>
        //------------------------------------------------------------------------------
        public AxesPosition CorrectedAxesPositions( double wt, double we, double wh, double ww ) {

            // This is the first wrap, so that the clamp in AchsenwinkelBegrenzen compares angles
            // in [0, 360).
            wt = NormalizeAxis(wt);
            wh = NormalizeAxis(wh);

            // The clamp runs on logical values, before the null offset is added.
            this.AchsenwinkelBegrenzen(ref wt, ref we, ref wh, ref ww);

            // we head to HW-Positions, where null is taken care 
            wt += m_MotorInfo.getNullPos().WT;
            // This adds the null offset to get hardware values.
            we += m_MotorInfo.getNullPos().WE;
            wh += m_MotorInfo.getNullPos().WH;
            ww += m_MotorInfo.getNullPos().WW;

            // Carrier and spin are wrapped a second time because adding the offset can leave [0,
            // 360). Subtracting the offset again can then give a negative logical value. For
            // example, wt 350 with null WT 20 gives 370, which wraps to 10 and then becomes -10.
            wt = NormalizeAxis(wt);
            wh = NormalizeAxis(wh);

            //convert from Hardware to 'our' coordinates
            wt -= m_MotorInfo.getNullPos().WT;
            we -= m_MotorInfo.getNullPos().WE;
            wh -= m_MotorInfo.getNullPos().WH;
            ww -= m_MotorInfo.getNullPos().WW;

            return new AxesPosition(wt, we, wh, ww);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Reverse method to CorrectAxesPositions - axes position 
        //  in Hardware raw data
        /// </params>
        /// <returns>
        // an array, with corrected positions.Sequence is : wt, we, wh, ww
        /// </returns>
        //------------------------------------------------------------------------------
        public double[] GetHardwareAxesPositionTarget( ) {
            
            // Get target position
            double wt = m_MotorInfo.getCurrentPos().WT;
            double we = m_MotorInfo.getCurrentPos().WE;
            double wh = m_MotorInfo.getCurrentPos().WH;
            double ww = m_MotorInfo.getCurrentPos().WW;

            // This follows the same steps as CorrectedAxesPositions but stops after the second
            // wrap, so the result stays in hardware coordinates.
            wt = NormalizeAxis(wt);
            wh = NormalizeAxis(wh);

            this.AchsenwinkelBegrenzen(ref wt, ref we, ref wh, ref ww);

            // For example, with a null WE of 5, a logical excenter of 12 becomes hardware 17.
            // Excenter and wedge are never wrapped.
            wt += m_MotorInfo.getNullPos().WT;
            we += m_MotorInfo.getNullPos().WE;
            wh += m_MotorInfo.getNullPos().WH;
            ww += m_MotorInfo.getNullPos().WW;

            wt = NormalizeAxis(wt);
            wh = NormalizeAxis(wh);
            
            return new double[] { wt, we, wh, ww };
        }

        //------------------------------------------------------------------------------
        ///<summary>
        /// Gives the axis target positions to the driving card; before doing so,
        /// they are converted to hardware target positions.
        ///<summary>
        //------------------------------------------------------------------------------
        public bool MoveToPosition( bool bDoMove ) {

            //convert calculated target positions to hardware coordinates;
            //a bit tricky because null positions are considered too.
            double[] resultVector = GetHardwareAxesPositionTarget();

            // from hardware HW
            m_MotorInfo.getCurrentPos().WT = resultVector[0] - m_MotorInfo.getNullPos().WT;
            m_MotorInfo.getCurrentPos().WE = resultVector[1] - m_MotorInfo.getNullPos().WE;
            m_MotorInfo.getCurrentPos().WH = resultVector[2] - m_MotorInfo.getNullPos().WH;
            m_MotorInfo.getCurrentPos().WW = resultVector[3] - m_MotorInfo.getNullPos().WW;

            // what are the axes position we will drive to now?
            // this is a double array, but later, it must be converted 
            // to an int (increment) array
            this.LastMoveToAxesPosition[0] = resultVector[0];
            // This array keeps the hardware values, not the logical ones.
            this.LastMoveToAxesPosition[1] = resultVector[1];
            this.LastMoveToAxesPosition[2] = resultVector[2];
            this.LastMoveToAxesPosition[3] = resultVector[3];

            // With bDoMove false, no command is sent and the method returns false even though the
            // targets were updated.
            if (false == bDoMove) {
                return false;
            }

            // compose the message: it should look like:
            // A0: 345.5 A1: -2345.5 A2:  -55 A3: -55
            string pos10 = String.Format("A0: {0,6} A1: {1,6}",
                (int)(this.LastMoveToAxesPosition[0] * 10) / 10d,
                (int)(this.LastMoveToAxesPosition[1] * 10) / 10d
                );

            // The logged values are cut to one decimal toward zero. For example, 345.57 logs as
            // 345.5 and -2345.57 logs as -2345.5. The values sent to the card are not rounded.
            string message = String.Format("{0} A2: {1,6} A3: {2,6}",
                    pos10,
                    (int)(this.LastMoveToAxesPosition[2] * 10) / 10d,
                    (int)(this.LastMoveToAxesPosition[3] * 10) / 10d
                    );

            log.Debug(message);            

            bool success = false;
            // Without a card from Init, nothing is sent and the result is false.
            if ( null != m_soControlCard) {
                success = m_soControlCard.moveTo(LastMoveToAxesPosition);

                if (!success) {
                    log.Error("MoveToPosition()");
                }
            }        
            return success;
        }

        /// <summary>
        /// These cast the null offsets to float, which may lose precision against the double values
        /// used in the movement math.
        /// </summary>
        public float GetPos0_WH() {
            return (float)m_MotorInfo.getNullPos().WH;
        }

        public float GetPos0_WE() {
            return (float)m_MotorInfo.getNullPos().WE;
        }

        public float GetPos0_WT() {
            return (float)m_MotorInfo.getNullPos().WT;
        }

        public float GetPos0_WW() {
            return (float)m_MotorInfo.getNullPos().WW;
        }

        public bool MoveToPosition() {
            return this.MoveToPosition(true);
        }        

        /// <summary>
        /// Moves the elevator to the absolute position given in millimeters.
        /// </summary>
        public int MoveElevatorToPosition( double milimetersToMove ) {

            if ( null != m_soControlCard ) {
                // Without a card this returns 0 instead of the card's result.
                return m_soControlCard.MoveElevatorToAbsolutePosition( milimetersToMove );
            }
            
            return 0;
        }

        /// <summary>
        /// This function returns the min and max allowed absolute axes positions
        /// </summary>
        /// <seealso cref="MotorController::AchsenwinkelBegrenzen"></seealso>
        /// <returns></returns>
        public (double, double)[] GetMinMaxAxesPositions() {
            // Axes that are not motorized keep (0, 0) in the result. AchsenwinkelBegrenzen skips
            // them, so that value is never applied.
            double[] minAxisValue = new double[]{0, 0, 0, 0 };
            double[] maxAxisValue = new double[]{0, 0, 0, 0 };
            double[] minTarget    = new double[] { 0, 0, 0, 0 };
            double[] maxTarget    = new double[] { 0, 0, 0, 0 };

            double[] nullKorrPos = new double[] { 0, 0, 0, 0 };

            maxTarget[0] = SO.ScannerInfo.DeviceInfo.Current.getMaxCarrierAngleWithRespectToLightBarrier();
            minTarget[0] = SO.ScannerInfo.DeviceInfo.Current.getMinCarrierAngleWithRespectToLightBarrier();
            maxAxisValue[0] = SO.ScannerInfo.DeviceInfo.Current.getMaxCarrierAngleWithRespectToNullPos();
            minAxisValue[0] = SO.ScannerInfo.DeviceInfo.Current.getMinCarrierAngleWithRespectToNullPos();
            nullKorrPos[0] = GetPos0_WT();

            maxTarget[1] = SO.ScannerInfo.DeviceInfo.Current.getMaxExcenterAngleWithRespectToLightBarrier();
            minTarget[1] = SO.ScannerInfo.DeviceInfo.Current.getMinExcenterAngleWithRespectToLightBarrier();
            maxAxisValue[1] = SO.ScannerInfo.DeviceInfo.Current.getMaxExcenterAngleWithRespectToNullPos();
            minAxisValue[1] = SO.ScannerInfo.DeviceInfo.Current.getMinExcenterAngleWithRespectToNullPos();
            nullKorrPos[1] = GetPos0_WE();

            maxTarget[2] = SO.ScannerInfo.DeviceInfo.Current.getMaxSpinAngleWithRespectToLightBarrier();
            minTarget[2] = SO.ScannerInfo.DeviceInfo.Current.getMinSpinAngleWithRespectToLightBarrier();
            maxAxisValue[2] = SO.ScannerInfo.DeviceInfo.Current.getMaxSpinAngleWithRespectToNullPos();
            minAxisValue[2] = SO.ScannerInfo.DeviceInfo.Current.getMinSpinAngleWithRespectToNullPos();
            nullKorrPos[2] = GetPos0_WH();

            maxTarget[3] = SO.ScannerInfo.DeviceInfo.Current.getMaxWedgeAngleWithRespectToLightBarrier();
            minTarget[3] = SO.ScannerInfo.DeviceInfo.Current.getMinWedgeAngleWithRespectToLightBarrier();
            maxAxisValue[3] = SO.ScannerInfo.DeviceInfo.Current.getMaxWedgeAngleWithRespectToNullPos();
            minAxisValue[3] = SO.ScannerInfo.DeviceInfo.Current.getMinWedgeAngleWithRespectToNullPos();
            nullKorrPos[3] = GetPos0_WW();

            (double, double)[] result = new (double, double)[4];

            // Item1 of each pair is the lower limit and Item2 the upper. Each comes from the
            // light-barrier value if it is >= 0, shifted into logical coordinates by the null
            // offset. Otherwise it comes from the null-position value.
            for (int axisIndex = 0; axisIndex < 4; axisIndex ++) {
                if (true == SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(axisIndex) ) {
                    double minTargVal = maxAxisValue[axisIndex];
                    double maxTargVal = minAxisValue[axisIndex];

                    // If anyone of the min targets has been set to -1, the other value is used
                    if (-1 == maxTarget[axisIndex]) {
                        minTargVal = maxAxisValue[axisIndex];
                    }
                    else if (0 <= maxTarget[axisIndex]) {
                        // For example, a light-barrier maximum of 300 with null offset 20 gives an
                        // upper limit of 280.
                        minTargVal = maxTarget[axisIndex] - nullKorrPos[axisIndex];
                    }

                    // The value -1 selects the null-position limit. Any other negative value also
                    // leaves the null-position limit in place, because it was the initial value.
                    if (-1 == minTarget[axisIndex]) {
                        maxTargVal = minAxisValue[axisIndex];
                    }
                    else if (0 <= minTarget[axisIndex]) {
                        maxTargVal = minTarget[axisIndex] - nullKorrPos[axisIndex];
                    }                    
                    result[axisIndex] = (maxTargVal, minTargVal);
                }
            } // for axis ...           
            return result;
        }
        
        //------------------------------------------------------------------------------
        /// <summary>
        ///  Moves the carrier, excenter, wedge and spin axes to a position that is 
        ///  valid i.e. is inside the calibration range and is allowed. Therefore, the
        ///  input values are corrected, if necessary, so that the coordinates of the 
        ///  system, where the axes stand at the resulting positions, are inside the 
        ///  calibration range.
        ///  
        ///  In the comments are the axis: carrier(0), excenter(1), spin(2), wedge(3) ;
        ///  called alpha, beta, gamma, delta 
        /// </summary>
        ///  <remarks> 
        /// we have to take in account : 
        ///             -) alpha and gamma are rotating axes : values like 450, are in fact
        ///                w450 = w90, if 450 > 360 : w40 if w<0, then
        ///                w350 = w-10, if w = -10
        ///            -) -2147483648 to 2147483648 are 360° ; we have to watch out,
        ///            to avoid cumulated roundoff errors !
        ///            
        /// <see href="system/corebuild/doc/html/3044.htm">System Software Handbook</see>
        ///  </remarks>
      
        //------------------------------------------------------------------------------
        /// <param name="wt">Also called 'alpha'; wt is German and means turning angle </param>
        /// <param name="we">Also called 'beta'; we is German and means exzenter angle</param>
        /// <param name="wh">Also called 'gamma'; h is German and means Spindelwinkel</param>
        /// <param name="ww">Also called 'delta'; w is German and means Keilwinkel</param>
        //------------------------------------------------------------------------------
        public void AchsenwinkelBegrenzen(ref double wt, ref double we, ref double wh, ref double ww) {

            (double, double)[] axisLimits = GetMinMaxAxesPositions();               
            // The limits are read again from DeviceInfo on every call, so a calibration change
            // applies to the next move.
            double[] axisCoordinates = new double[] { wt, we, wh, ww };

            // The lower bound is applied before the upper bound. If the limits cross (Item1 >
            // Item2), the result is Item2.
            for (int axisIndex = 0; axisIndex < 4; axisIndex ++) {
                if (SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(axisIndex)) {
                    var targetAxialPos = axisCoordinates[axisIndex];
                    // Normalize ensures it is >= minimum
                    axisCoordinates[axisIndex] = Math.Max(
                            axisCoordinates[axisIndex],
                            axisLimits[axisIndex].Item1    //it0
                    );

                    //Normalize ensures it is <= maximum 
                    axisCoordinates[axisIndex] = Math.Min(
                        axisCoordinates[axisIndex],
                        axisLimits[axisIndex].Item2	//it1
                    );
                    // This logs the requested value, not the clamped one.
                    log.Trace("AchsenwinkelBegrenzen() Achse {0}: Ziel({1}), Min({2}), Max({3})",
                        axisIndex,
                        targetAxialPos,
                        axisLimits[axisIndex].Item1,
                        axisLimits[axisIndex].Item2);


                }
            }

            // Only motorized axes can change. The others are returned as passed in.
            wt = axisCoordinates[0];
            we = axisCoordinates[1];
            wh = axisCoordinates[2];
            ww = axisCoordinates[3];
        }        

        /// <summary>
        /// Check if the position of the scan is less than the allowed radius
        /// around the null position.
        /// </summary>
        public bool IsXYCorrect(double x, double y) {            
            // For example, with the null position at (0, 0), the point (3, 4) has radius 5.
            double radius = Math.Sqrt(
                Math.Pow(m_MotorInfo.getNullPos().X - x, 2) + 
                Math.Pow(m_MotorInfo.getNullPos().Y - y, 2));
            // A point exactly on the radius m_LE counts as out of range.
            if (radius >= m_MotorInfo.m_LE) {
                log.Error("MoveError. radius={0}; max={1}", radius, m_MotorInfo.m_LE);
            }
            return (radius < m_MotorInfo.m_LE);
        }

        public MotorInfoDat getMotorInfo() {
            return m_MotorInfo;
        }


#endregion Public Methods
    }
}
