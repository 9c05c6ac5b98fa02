/*
 * Drives a serial-connected stepper motor controller card with up to five axes: it finds and opens
 * the card, sends motor and ramp parameter sets, references axes and moves them to target
 * positions. Most moves pass from moveTo or moveFromTo through Move and MoveToPosition into
 * MoveSingleAxis. MoveSingleAxis turns a position into a step count using the gear ratio,
 * steps-per-revolution and step-mode arrays, which are filled when a parameter set is sent, so a
 * set must be sent before real moves. myAxisPos holds the last known position per axis and is set
 * to InvalidPosition when a move or reference reports an error, which makes the next move of that
 * axis reference first. Without a port, moves only record their targets. A simulation flag lets
 * GetMotionTime run the same path to add up move times instead of commanding hardware.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using System.Diagnostics;
using SO.Resources;
using Tools;
using SO_CardControl;
using SO.ScannerInfo;
using soSOCCError = SO.Logging.soSOCCError;


namespace MotorControl
{
	/// <summary>
	/// Adds axis-level commands to SO_Card and uses the inherited myPort, RunCommand, Initialize
	/// and motor power state members; many methods first check myPort for null and then act as if
	/// the hardware succeeded.
	/// </summary>
	public class MotorControllerCard : SO_CardControl.SO_Card
	{
		/// <summary>
		/// Values are single bits, 1 &lt;&lt; axis number, so several axes can be combined into one
		/// byte mask for Referenzfahrt; AxisFromAxisNumber maps an index to its bit.
		/// </summary>
		public enum ESOC_Achsen
		{ 
			SOCA_ACHSE_0 = 1,
			SOCA_ACHSE_1 = 2,
			SOCA_ACHSE_2 = 4,
			SOCA_ACHSE_3 = 8,   // winkel
			SOCA_ACHSE_4 = 16   // elevator
		};

		#region declarations
		/// <summary>
		/// Serves two roles: in myAxisPos it means the position is unknown, and in target arrays
		/// passed to moveTo, Move or SimulateMove it means leave this axis where it is; comparisons
		/// against it are exact.
		/// </summary>
		public static double InvalidPosition = -1e30;
		/// <summary>
		/// Indexed by axis number 0-4; holds AxesPosition.InitialAxisPosition until an axis is
		/// referenced, 0.0 right after a successful reference, the target after a successful move,
		/// and InvalidPosition after a failure.
		/// </summary>
		private double[] myAxisPos = null;
		/// <summary>
		/// These three per-axis arrays are multiplied together in determineStepsToRun and are only
		/// filled by the parameter-set senders, so step counts depend on a parameter set having
		/// been sent.
		/// </summary>
		private double[] myGearRatio = null;
		private int[] myStepsPerRev=null;
		private int[] myStepParameters=null;

		/// <summary>
		/// Simulation state shared by GetMotionTime, Move and SimulateMove: while the flag is set,
		/// Move accumulates seconds into mySimulatedMotionTime and advances mySimulatedAxesPosition
		/// instead of sending commands.
		/// </summary>
		private bool myIsSimulatingMove;
		private double mySimulatedMotionTime;
		private double[] mySimulatedAxesPosition;
		static Logger log = Logger.GetLogger("MotorControl");
		static readonly ResourceManager s_resources = ResourceManager.Instance;

		/// <summary>
		/// Error codes compared against the result of GetErrorFor and RunCommand; ERROR_COVER_OPEN
		/// makes the move and reference loops repeat the command, and the busy and power-stage
		/// codes make IsMoveOK poll again.
		/// </summary>
		private const byte ERROR_MOVE_FAILED = 130;
		private const byte ERROR_DEVICE_BUSY = 135;
		private const byte ERROR_POWER_STAGE = 136;
		private const byte ERROR_COVER_OPEN = 138; // cover open or user reached into scanner during movement
		#endregion

		/// <summary>
		/// Static, so they are shared by every instance; setTimeouts raises them to the hardware
		/// values whenever a card with a port is constructed.
		/// </summary>
		private static int CommandAxisMoveTimeout = 20;
		private static int AxisMoveTimeout = 20;
		private static int AxisReferenceTimeout = 20;

		#region construct
		/// <summary>
		/// Tries the ports in the given order and returns the first card that opens and
		/// initializes; returns null for a null interface, a null or empty port list, or when no
		/// port works.
		/// </summary>
		public static MotorControllerCard findScannerCard(SO_CardControl.SerialCOMInterface comInterface, byte[] portsToCheck)
		{
			if (null == comInterface)
			{
				return null;
			}
			if (null == portsToCheck || 0 == portsToCheck.Length)
			{
				return null;
			}

			foreach (byte port in portsToCheck)
			{
				MotorControllerCard scanner = MotorControllerCard.create(comInterface, port);
				if (null != scanner) return scanner;
			}

			return null;
		}

		/// <summary>
		/// Any exception from Init, the constructor or Initialize is swallowed, so a failing port
		/// simply yields null and findScannerCard moves on to the next one.
		/// </summary>
		public static MotorControllerCard create(SO_CardControl.SerialCOMInterface comInterface, byte comPort)
		{
			MotorControllerCard scanner = null;
			try
			{
				comInterface.Init(comPort);
				scanner = new MotorControllerCard(comInterface);
				if (null == scanner) return null;

				if (scanner.Initialize())//versuche Scanner mit seiner Port zu öffnen 
					return scanner;
			}
			catch { }

			if (null != scanner)
				scanner = null;

			return null;
		}

		public MotorControllerCard() : base()
		{
			motorCardConstruct();
		}

		public MotorControllerCard(SO_CardControl.SerialCOMInterface comInterface) : base(comInterface)
		{
			motorCardConstruct();
		}

		/// <summary>
		/// Sizes every per-axis array to five entries; step parameters of axes 0-3 start at -1,
		/// which SendMotorParameterSet later treats as "never set", and all positions start at
		/// InitialAxisPosition so the first move references.
		/// </summary>
		private void motorCardConstruct()
		{
			setTimeouts();

			myStepParameters = new int[5];
			myStepsPerRev = new int[5];
			myGearRatio = new double[5];

			for (int intIndex = 0; intIndex < 4; intIndex++)
		   	 	myStepParameters[intIndex] = -1;

			myIsSimulatingMove = false;
			mySimulatedAxesPosition = new double[5];
			for (int i = 0; i < 4; i++)
				mySimulatedAxesPosition[i] = 0.0;

			myAxisPos = new double[5];
			for(int i=0;i<5;i++)
			   myAxisPos[i] = AxesPosition.InitialAxisPosition;
		}


		/// <summary>
		/// Leaves the small default timeouts in place when there is no port communicator; with one,
		/// axis commands wait 3000 and completion and reference polls wait 25000.
		/// </summary>
		private void setTimeouts()
		{
			if (null == this.getPortCommunicator()) return;

			CommandAxisMoveTimeout = 3000;
			AxisMoveTimeout = 25000;
			AxisReferenceTimeout = 25000;
		}


		#endregion


		/// <summary>
		/// Any exception while building the AxesPosition from myAxisPos is turned into a null
		/// result.
		/// </summary>
		public AxesPosition GetAxesPosition()
		{
			try { return (null == myAxisPos ? null : new AxesPosition(myAxisPos)); }
			catch (System.Exception) { return null; }
		}

		/// <summary>
		/// Per axis: connected while the card has a port, ready once the axis position is known
		/// (referenced and not invalid).
		/// </summary>
		public (bool connected, bool ready)[] GetAxesConnectionStatus()
		{
			// An axis counts as ready only when its position is neither InvalidPosition nor
			// InitialAxisPosition; the connected flag is the same for every axis because it
			// depends only on the port.
			var status = new (bool connected, bool ready)[myAxisPos.Length];
			for (int i = 0; i < myAxisPos.Length; i++)
				status[i] = (null != getPortCommunicator(), InvalidPosition != myAxisPos[i] && AxesPosition.InitialAxisPosition != myAxisPos[i]);
			return status;
		}

		/// <summary>
		/// Returns the raw stored value, so a caller can get InvalidPosition or InitialAxisPosition
		/// when the elevator is not referenced.
		/// </summary>
		public double GetElevatorPosition()
		{
			return myAxisPos[4];
		}



		/// <summary>
		/// Text and icon depend on DeviceInfo.Current.IsScanBox. MessageBox.Show blocks until the
		/// user clicks OK, so the cover-open retry loops wait for the user before sending the
		/// command again.
		/// </summary>
		public void showOpenedOrReachedIntoScannerDuringMoveDialog()
		{
			string headline;
			string description;
			System.Windows.Forms.MessageBoxIcon icon;

			if(SO.ScannerInfo.DeviceInfo.Current.IsScanBox)
			{
				headline = s_resources.WARNING_INJURY_DANGER;
				description = s_resources.DONT_REACH_INTO_SCANNER_DURING_AXIS_MOVEMENT;
				icon = System.Windows.Forms.MessageBoxIcon.Hand;
			}
			else
			{
				headline = s_resources.CARDCONTROLTITEL;
				description = s_resources.TOR_OPEN;
				icon = MessageBoxIcon.Exclamation;
			}

			System.Windows.Forms.MessageBox.Show(headline + "\n\n" + description, headline, MessageBoxButtons.OK, icon);
		}

		/// <summary>
		/// Axis 3 is referenced first, then 0, 1, 2 and 4, and the chain stops at the first
		/// failure. For example, a mask of 12 (bits 4 and 8) references axis 3 and then axis 2.
		/// Without a port it returns true and does nothing.
		/// </summary>
		public bool Referenzfahrt(byte Achse)
		{
			if (null == myPort) return true;

			bool result = true;

			if(result && (Achse & (byte)ESOC_Achsen.SOCA_ACHSE_3) != 0)
				result = referenz(3);

			if(result && (Achse & (byte)MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_0) != 0)
				result = referenz(0);

			if(result && (Achse & (byte)MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_1) != 0)
				result = referenz(1);

			if(result && (Achse & (byte)MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_2) != 0)
				result = referenz(2);

			if (result && (Achse & (byte)MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_4) != 0)
				result = referenz(4);

			return result;
		}

		/// <summary>
		/// Only 0-4 are accepted; anything else throws ArgumentException.
		/// </summary>
		public static MotorControllerCard.ESOC_Achsen AxisFromAxisNumber(int axisNumber)
		{
			switch (axisNumber)
			{
				case 0: return (MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_0);
				case 1: return (MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_1);
				case 2: return (MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_2);
				case 3: return (MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_3);
				case 4: return (MotorControllerCard.ESOC_Achsen.SOCA_ACHSE_4);

				default:
					throw new ArgumentException(string.Format("axisNumber{0} must be one of (0-4)", axisNumber));
			}
		}

		/// <summary>
		/// Returns -1 when the target is out of range or the device has no motorized elevator, 0
		/// when the final completion check fails, and 1 on success.
		/// </summary>
		public int MoveElevatorToAbsolutePosition(double nextPosInMM)
		{

			if (nextPosInMM > 58) //58mm attention top end
				return (-1); // no elevator

			if (nextPosInMM < 0)
			{
				log.Debug("Ignoring move elevator. Target position is < 0.");
				return (-1); // no elevator
			}

			if (SO.ScannerInfo.DeviceInfo.Current.hasMotorizedElevator())
			{
				double elevatorPos = myAxisPos[4];

				// When moving down to a target above 1, it first goes 1 below the target and then
				// up. For example, from 30 to 20 it moves to 19 and then to 20. The result of this
				// pre-move is not checked, but its IsMoveOK call still marks failed axes invalid.
				if (nextPosInMM > 1 && nextPosInMM < elevatorPos)
				{
					MoveToPosition(4, nextPosInMM - 1); // 1mm more down or up and back again, to release the (wood) teeth packages

					IsMoveOK();
				} 

				MoveToPosition(4, nextPosInMM);
				
				if (!IsMoveOK())
					return (0); // Fehler
				else
					return (1);  // OK
			}
			return (-1); // no elevator
		}



		/// <summary>
		/// Returns 0 on success, otherwise the controller error code. Non-motorized axes are forced
		/// to 0.0, and with no port the target is stored without any command.
		/// </summary>
		private int MoveSingleAxis(byte achsnr, double pos)
		{
			if (!SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(achsnr))
			{
				this.myAxisPos[achsnr] = 0.0;
				return 0;
			}

			if (null == myPort)
			{
				this.myAxisPos[achsnr] = pos;
				return 0;
			}

			byte set_error = 0;


			// Wenn die Position bisher nicht bestimmt wurde, dann muß Referenzpunkt angefahren werden
			if (InvalidPosition == myAxisPos[achsnr]
			    || AxesPosition.InitialAxisPosition == myAxisPos[achsnr]
			    || SO_CardControl.SO_Card.MotorPowerState.LoweredPower == this.GetMotorPowerState())
			{
				// Besides the unknown-position cases, a reference run is also forced when the
				// motors are in lowered power, and a reference error is returned before any
				// position command is sent.
				set_error = AxisReference(achsnr);
				if (0 != set_error) return (int)(set_error);
			}

			ESOC_Command scancomm = ESOC_Command.SOCC_POS;
			ArrayList args = new ArrayList();

			if(3 == achsnr) log.Debug("MoveSingleAxis() wedge angle: {0}", pos);


			// Only the low 24 bits of the count reach the controller. For example, 70000
			// (0x011170) is sent as the bytes 0x01, 0x11 and 0x70 after the axis number.
			int stepstorun = determineStepsToRun(achsnr, pos);


			args.Add(achsnr);
			args.Add((byte)(stepstorun >> 16)); // unsigned Motor Wert
			args.Add((byte)(stepstorun >> 8));
			args.Add((byte)(stepstorun & 0xFF));



			do //Endlosschleife zum Neustarten des Befehls beim Error: "Cover open or user reached into space while movement." 
			{
				log.Debug("Moving axis {0}:  {1} -> {2} ...", achsnr, this.myAxisPos[achsnr], pos);
				// The command expects a 2-byte reply; only its error code is inspected, and
				// completion of the motion is checked separately by IsMoveOK.
				this.myPort.SendCommand((byte)scancomm, args, 2, CommandAxisMoveTimeout);
				set_error = myPort.GetErrorFor((byte)scancomm);
				
				// If error is not cover-open or reaching-into-scanner, then skip this while-loop
				if(ERROR_COVER_OPEN == set_error)
				{
					// With a GUI the dialog blocks until acknowledged; without one it sleeps 500
					// before resending, so the loop keeps going as long as the cover-open code is
					// reported.
					if(Tools.Settings.IsGuiEnabled)
					{
						this.showOpenedOrReachedIntoScannerDuringMoveDialog();
					}
					else
					{
						System.Threading.Thread.Sleep(500);
					}
				}
			} 
			while(ERROR_COVER_OPEN == set_error);

			// Any other error leaves the axis at InvalidPosition, so the next MoveSingleAxis on it
			// references first.
			if (set_error == 0)
				this.myAxisPos[achsnr] = pos;
			else
				myAxisPos[achsnr] = InvalidPosition; // Position unbekannt

			return (int)set_error;
		}

		/// <summary>
		/// Returns true when the device cannot reduce motor current, otherwise whether the power
		/// state reads FullPower after the command.
		/// </summary>
		public bool SetFullPowerToMotors()
		{
			if(!SO.ScannerInfo.DeviceInfo.Current.getCanDoMotorCurrentReduction())
			{
				return true;
			}

			// Blocks power lowering and then resends axis 2's stored position through
			// MoveSingleAxis. If the power state is still LoweredPower, or axis 2 is unknown,
			// MoveSingleAxis runs a reference of axis 2 before the position command.
			this.PerformMotorPowerAction(SO_CardControl.SO_Card.MotorPowerAction.BlockPowerLoweringForNextPositioningCommand);
			// The axes stands still at the moment -> Steps = {differnece since last set-pos}

			this.MoveSingleAxis((byte)2, this.myAxisPos[2]);

			if(this.GetMotorPowerState() == SO_Card.MotorPowerState.FullPower)
				return true;

			return false;
		}

		/// <summary>
		/// Only entries 0-3 are used. An InvalidPosition entry keeps the current simulated
		/// position, and the move time from AxesTiming is divided by 1000 before being added; for
		/// example, 1500 adds 1.5.
		/// </summary>
		public void SimulateMove(double[] achs)
		{
			double[] toPos = new double[4];
			for (int i = 0; i < 4; i++)
				toPos[i] = achs[i] != MotorControllerCard.InvalidPosition ?
					achs[i] : mySimulatedAxesPosition[i];
			double move_time = AxesTiming.Current.GetMoveTime(mySimulatedAxesPosition, toPos);
			mySimulatedMotionTime += (move_time/1000.0);
			for (int i = 0; i < 4; i++)
				mySimulatedAxesPosition[i] = toPos[i];
		}
		/// <summary>
		/// Seeds the simulated position from posFrom, clears the total and runs moveFromTo with the
		/// flag set, so Move adds timings instead of driving motors. With no port, moveFromTo
		/// returns before calling Move and the result stays 0.
		/// </summary>
		public double GetMotionTime(double[] posFrom, double[] posTo)
		{
			for(int i = 0; i < 4; i++)
				mySimulatedAxesPosition[i] = posFrom[i];
			mySimulatedMotionTime = 0;
			myIsSimulatingMove = true;
			moveFromTo(posFrom, posTo);
			myIsSimulatingMove = false;
			return mySimulatedMotionTime;
		}

		/// <summary>
		/// Each axis with a real target is commanded in turn, stopping at the first failure. Then a
		/// single IsMoveOK checks completion for all axes, so the commanded axes may run at the
		/// same time.
		/// </summary>
		private bool Move(double[] achs)
		{
			if (myIsSimulatingMove)
			{
				SimulateMove(achs);
				return true;
			}
			for (int i = 0; i < achs.Length; i++)
			{
				if (MotorControllerCard.InvalidPosition != achs[i])
				{
					if (!MoveToPosition((byte)i, achs[i]))
						return false;
				}
			}
			return IsMoveOK();
		}

		/// <summary>
		/// Without a port, only motorized axes have their position recorded, and the call still
		/// reports success. Exceptions from MoveSingleAxis are logged and returned as false.
		/// </summary>
		public bool MoveToPosition(byte axis, double pos)
		{
			if(null == myPort)
			{
				if(SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(axis))
				{
					this.myAxisPos[axis] = pos;
				}

				return true;
			}

			try
			{
				return (0 == this.MoveSingleAxis(axis, pos));
			}
			catch(System.Exception ex)
			{
				log.Error(ex, "Exception occurred when attempting to move axis #{0} to the position {1}.",
					axis, pos);
				return false;
			}
		}

		/// <summary>
		/// Polls the controller for per-axis completion codes and checks motorized axes 0-3; each
		/// nonzero code marks that axis InvalidPosition. A null reply returns false without
		/// changing any position.
		/// </summary>
		private bool IsMoveOK()
		{
			if(null == myPort) return true;
			// Positionen von HW abholen
			DalroTec.SO_ByteArray barr = sendCheckMoveOkayCommand();

			// Errorcodes auswerten
			if(null == barr)
			{
				return false;
			}

			bool isMoveError = false;
			for (int i = 0; i < 4; i++)
			{
				if (SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(i))
				{
					int errorCodeIndex = SO.ScannerInfo.DeviceInfo.Current.getAxisErrorCodesIndex(i);
					byte errorCode = barr.GetAt(errorCodeIndex);

					// Axis 3 never gets the busy or power-stage re-poll, so either code on it
					// counts as a move error immediately.
					if(3 != i)
					{
						if(ERROR_DEVICE_BUSY == errorCode ||
							ERROR_POWER_STAGE == errorCode)
						{
							Stopwatch retryTimer = Stopwatch.StartNew();
							DalroTec.SO_ByteArray barr2;
							// Polls again for up to 5 s while the axis reports busy or
							// power-stage. The retry reply is read at the same index as the first
							// read, getAxisErrorCodesIndex(i). A null reply keeps the previous
							// code and polls again.
							while((ERROR_DEVICE_BUSY == errorCode ||
								ERROR_POWER_STAGE == errorCode) && retryTimer.Elapsed.TotalSeconds < 5)
							{
								barr2 = sendCheckMoveOkayCommand();
								if(null != barr2)
								{
									errorCode = barr2.GetAt(errorCodeIndex);
								}
							}
						}
					}

					if (0 != errorCode)
					{
						isMoveError = true;
						log.Error("Error 0x{0:x} moving axis {1}!", errorCode, i);
						myAxisPos[i] = MotorControllerCard.InvalidPosition;
					}
				}
			}
			if (isMoveError)
				log.Error("Move is NOT OK");
			return (!isMoveError);
		}

		/// <summary>
		/// Uses the stored positions as the start, so the sequencing decision in moveFromTo depends
		/// on the last known angle of axis 3.
		/// </summary>
		public bool moveTo(double[] achs)
		{
			return this.moveFromTo(this.myAxisPos, achs);
		}

		/// <summary>
		/// Sends the completion query expecting a 6-byte reply and waits up to AxisMoveTimeout.
		/// Reply bytes 2-5 are copied into positions 0-3 of the returned array. A send error, a
		/// controller error or a different reply length gives null.
		/// </summary>
		private DalroTec.SO_ByteArray sendCheckMoveOkayCommand()
		{
			ESOC_Command scancomm = ESOC_Command.SOCC_DONE;
			byte resultCode = this.myPort.SendCommand((byte)scancomm, 6, AxisMoveTimeout);
			if (0 != resultCode) return null;

			resultCode = this.myPort.GetErrorFor((byte)scancomm);
			if (0 != resultCode) return null;

			// The reply is read from the static SerialCOMInterface.PrtDat buffer, so it holds the
			// data of the last command sent on any interface.
			if (6 != SO_CardControl.SerialCOMInterface.PrtDat.length) return null;

			DalroTec.SO_ByteArray barr = new DalroTec.SO_ByteArray(4);
			for (int i = 0; i < 4; i++)
			{
				barr.ReplaceAt(i, SO_CardControl.SerialCOMInterface.PrtDat.get_portin(i + 2));
			}

			return barr;
		}

		/// <summary>
		/// Chooses between commanding all given axes together and running axis 2 and then axis 3
		/// one after the other. After a real move it waits the device's post-move delay. Both
		/// arrays need at least four entries, because index 3 is read before any length check.
		/// </summary>
		private bool moveFromTo(double[] From, double[] To)
		{
			bool doDebugLogging = false;

			// Without a port, only motorized axes from index 2 upward take their targets; entries
			// 0 and 1 are left untouched.
			if(null == myPort)
			{
				for(int axisNumber = 2; axisNumber < To.Length; axisNumber++)
				{
					if( SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(axisNumber) &&
						To[axisNumber] != MotorControllerCard.InvalidPosition)
					{
						this.myAxisPos[axisNumber] = To[axisNumber];
					}
				}
				return true;
			}
			
			bool res = true;
			// Moves run together when the registry flag or the device says so, and also when both
			// the start and target angles of axis 3 are below the device's secure angle. For
			// example, with a secure angle of 10, moving from 5 to 8 runs in parallel.
			bool isInAxesParallelMode = ActivityRegKey.bAxesParallel || SO.ScannerInfo.DeviceInfo.Current.areAxesParallel();
			double secWedgeAngleInDeg = SO.ScannerInfo.DeviceInfo.Current.getSecureWedgeAngleForAxesParallelMode();

			// Winkel unterhalb des für axes-parallel-movement gültigen Winkels -> kann immer im AxesParallel ausgeführt werden
			if(From[3] < secWedgeAngleInDeg && To[3] < secWedgeAngleInDeg)
			{
				isInAxesParallelMode = true;
			}

			// These strings are only logged; the casts to int truncate the positions for display.
			string strStartPos = string.Format("StartPosition[c: {0}, e: {1}, s: {2}, w: {3}]",
				(int)From[0], (int)From[1], (int)From[2], (int)From[3]);
			string strZielPos = string.Format("ZielPosition[c: {0}, e: {1}, s: {2}, w: {3}", (int)To[0], (int)To[1], (int)To[2], (int)To[3]);

			if (!myIsSimulatingMove)
				log.Debug("Fahre von {0} zu {1}", strStartPos, strZielPos);

			try
			{
				// Target arrays outside 1-5 entries skip the move entirely but still return true
				// and still wait the post-move delay.
				if (To.Length >= 1 && To.Length <= 5)
				{
					if (isInAxesParallelMode)
					{
						if (doDebugLogging)
							log.Debug("moving axes in parallel");
						if (res)
							res = Move(To);
					}
					else
					{
						if (doDebugLogging)
							log.Debug("moving axes in sequence");
						// In sequence mode only axes 2 and 3 are moved, each with its own
						// IsMoveOK, and axis 3 is skipped if axis 2 failed; targets for axes 0, 1
						// and 4 are ignored.
						if(res && SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(2))
							res = Move(new double[] { InvalidPosition, InvalidPosition, To[2], InvalidPosition });

						if(res && SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(3))
							res = Move(new double[] { InvalidPosition, InvalidPosition, InvalidPosition, To[3] });
					}
				}

				if(!this.myIsSimulatingMove)
				{
					if(!res)
						log.Error("Warning: Movement Error occured");

					// Runs only for real moves, so simulated timing does not include this delay.
					Thread.Sleep(SO.ScannerInfo.DeviceInfo.Current.getDelayAfterMove());
				}
			}
			catch(System.Exception ex)
			{
				// A soSOCCError with code 130 makes it reference the device axes and then run the
				// whole move again from the same From array; each further 130 repeats this. Any
				// other exception is rethrown.
				if(ex is soSOCCError)
				{
					if(130 == ((soSOCCError)ex).Code)
					{
						// Fahrfehler. -> Evtl. war die Schutzklappe nicht richtig zu -> Rf fahren, nochmal probieren
						this.Move2DeviceReferencePosition();
						// Move to Startposition
						return moveFromTo(From, To);
					}
					throw ex;
				}
				else
				{
					throw ex;
				}
			}

			return res;
		}


		/// <summary>
		/// Makes a single reference attempt with no cover-open retry. An exception is turned into
		/// ERROR_MOVE_FAILED, and the position ends at 0.0 only on success. Without a port it
		/// returns 0 but leaves the axis at InvalidPosition.
		/// </summary>
		public byte DoAxisReference(byte axis)
		{
			this.myAxisPos[axis] = MotorControllerCard.InvalidPosition;
			
			if(null == myPort)
				return 0;

			byte axisReferenceResult = 0;
			try
			{
				axisReferenceResult = this.RunCommand(SO_Card.ESOC_Command.SOCC_REF, axis, AxisReferenceTimeout);
				if (axisReferenceResult != 0)
				{
					 log.Error("Reference axis {0} failed", axis);
				}
			}
			catch(System.Exception)
			{
				axisReferenceResult = ERROR_MOVE_FAILED;
			}

			this.myAxisPos[axis] = (axisReferenceResult == 0 ? 0.0 : MotorControllerCard.InvalidPosition);
			return axisReferenceResult;
		}

		/// <summary>
		/// Turns a nonzero reference result into a soSOCCError carrying the code and the axis, so
		/// callers can use exception flow instead of codes.
		/// </summary>
		public int ThrowAxisReference(byte axis)
		{
			if(null == myPort) return 0;

			int result = this.DoAxisReference(axis);
			if(result != 0)
			{
				throw new soSOCCError((byte)result, axis);
			}
			return result;
		}


		/// <summary>
		/// Non-motorized axes return 0 without any command. Both exceptions and nonzero codes from
		/// AxisReference come back as soSOCCError.
		/// </summary>
		public int Move2ReferencePosition(byte axis)
		{
			if(null == myPort) return 0;

			int result;
			try
			{
				result = 0;
				// For example camera does not need a reference
				if(SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(axis))
					result = AxisReference(axis);
			}
			catch(System.Exception ex)
			{
				log.Error(ex, "Exception occurred when attempting to move axis #{0} to the reference position.", axis);
				throw new soSOCCError(ex, axis);
			}
			
			if(result != 0)
			{
				throw new soSOCCError((byte)result, axis);
			}

			return result;
		}

		/// <summary>
		/// References the motorized axes in the order 4, 3, 2, one attempt each, and never touches
		/// axes 0 and 1. It returns 0 or throws.
		/// </summary>
		public int Move2DeviceReferencePosition()
		{
			if(null == myPort) return 0;

			int result = 0;
			// Make the wedge angle the first axis to be referenced since the safety flap is involved
			// -> in case the safety flap is open, then "axis cannot be reached".
			try
			{
				if(SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(4))
				{
					this.ThrowAxisReference(4);
				}
				if(SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(3))
				{
					this.ThrowAxisReference(3);
				}
				if(SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(2))
				{
					this.ThrowAxisReference(2);
				}
			}
			catch(soSOCCError ex)
			{
				// After the dialog or a 500 pause, the whole sequence starts again from axis 4 by
				// calling itself. Errors other than cover-open propagate to the caller.
				if(ex.Code == ERROR_COVER_OPEN)
				{
					if(Tools.Settings.IsGuiEnabled)
					{
						showOpenedOrReachedIntoScannerDuringMoveDialog();
					}
					else
					{
						System.Threading.Thread.Sleep(500);
					}
					this.Move2DeviceReferencePosition();
				}
				else
				{
					throw ex;
				}
			}
			
			return result;
		}


		/// <summary>
		/// Like DoAxisReference, but it repeats the reference command while the controller reports
		/// cover-open, waiting on the dialog or 500 between tries. Without a port it returns 0 and
		/// leaves the axis at InvalidPosition.
		/// </summary>
		public byte AxisReference(byte axis)
		{
			this.myAxisPos[axis] = MotorControllerCard.InvalidPosition;

			if(null == myPort) return 0;

			byte set_error = 0;
			do
			{
				set_error = this.RunCommand(SO_Card.ESOC_Command.SOCC_REF, axis, AxisReferenceTimeout);

				if(ERROR_COVER_OPEN == set_error)
				{
					if(Tools.Settings.IsGuiEnabled)
					{
						this.showOpenedOrReachedIntoScannerDuringMoveDialog();
					}
					else
					{
						System.Threading.Thread.Sleep(500);
					}
				}
			} 
			while (ERROR_COVER_OPEN == set_error);

			// Achse wird im Momement auf Position 0 geschoben
			this.myAxisPos[axis] = set_error == 0 ? 0.0 : MotorControllerCard.InvalidPosition;


			return set_error;
		}


		/// <summary>
		/// Dispatches on the runtime type of the device's parameter set: both TMC types use the
		/// "Standard" ramp, and any other type goes to SendMotorParameterSet. It returns true or
		/// throws, both for a missing set and for a failed send.
		/// </summary>
		public bool SendMotorParameter()
		{
			if(null == SO.ScannerInfo.DeviceInfo.Current.propMotorParameterSet)
			{
				string error = "A motor parameter set could not be send. Either no motor parameter set was indicated in the file \"scanner.xml\" or the motor parameter set could not be found in the file \"motorconfig.txt\"";
				log.Error(error);
				throw new System.Exception(error);
			}

			bool ok = false;
			switch (SO.ScannerInfo.DeviceInfo.Current.propMotorParameterSet)
			{
				case TMC5130MotorParameterSet set:
					ok = this.SendTMCParameterSet(set, "Standard");
					break;
				case TMC5160MotorParameterSet set:
					ok = this.SendTMCParameterSet(set, "Standard");
					break;
				default:
					ok = this.SendMotorParameterSet(SO.ScannerInfo.DeviceInfo.Current.propMotorParameterSet);
					break;
			}

			if (ok) return true;

			throw new System.Exception(string.Format("The motor parameter set \"{0}\" failed to be sent to the motor controller",
				SO.ScannerInfo.DeviceInfo.Current.propMotorParameterSet.Name));
		}

		/// <summary>
		/// The ramp ID selects the named ramp inside each axis's parameters; only axes 2-4 are
		/// sent.
		/// </summary>
		public bool SendRampParameterForArticulatorScan()
		{
			return this.SendTMCRampParameterSet("Articulator");
		}

		public bool SendRampParameterStandard()
		{
			return this.SendTMCRampParameterSet("Standard");
		}

		/// <summary>
		/// Swallows every exception, including the one thrown for a missing parameter set, and also
		/// ignores a false result.
		/// </summary>
		public void TrySendRampParameterStandard()
		{
			try
			{
				this.SendTMCRampParameterSet("Standard");
			}
			catch(System.Exception)
			{
			}
		}

		public void TrySendRampParameterTripleTray()
		{
			try
			{
				this.SendTMCRampParameterSet("Triple Tray");
			}
			catch(System.Exception)
			{
			}
		}
		
		public bool CheckIfCoverIsOpenByCommand()
		{
			// prevents multiple processes asking camera module at the same time
			ourIsCoverOpenMutex.WaitOne();
			bool coverIsOpen = false;
			try
			{
				// Commands axis 3 to its stored position and treats the cover-open code as an open
				// cover. The completion poll that follows also runs when the cover is closed, and
				// its failure only gets logged, so the returned flag keeps the value from the move
				// command.
				coverIsOpen = (ERROR_COVER_OPEN == this.sendAxisMoveCommand(3, this.myAxisPos[3]));
				
				if(null == this.sendCheckMoveOkayCommand())
				{
					throw new System.Exception("sendCheckMoveOkayCommand was not successful");
				}
			}
			catch(System.Exception ex)
			{
				log.Error(ex, "Exception occurred when attempting to check whether the cover is open or not.");
			}
			finally
			{
				// The mutex is named, so the lock also holds across processes, not just across
				// threads in this one.
				ourIsCoverOpenMutex.ReleaseMutex();
			}

			return coverIsOpen;
		}

		/////////////////////////////
		/// <summary>
		/// Executed the move-command to the given axis.
		/// </summary>
		public byte sendAxisMoveCommand(byte axisNo, double position)
		{
			// Sends one position command and returns the controller error code. It does no
			// reference, no cover-open retry and no myAxisPos update, and it needs myPort to be
			// set.
			ESOC_Command command = ESOC_Command.SOCC_POS;
			ArrayList arguments = new ArrayList();

			// gibt die Anzahl zurückzulegender Schritte zurück
			int stepstorun = determineStepsToRun(axisNo, position);

			arguments.Add(axisNo);
			arguments.Add((byte)(stepstorun >> 16));		// unsigned Motor Wert
			arguments.Add((byte)(stepstorun >> 8));
			arguments.Add((byte)(stepstorun & 0xFF));

			log.Debug("Moving axis #{0} from {1} to {2}...", axisNo, this.myAxisPos[axisNo], position);
			this.myPort.SendCommand((byte)command, arguments, 2, CommandAxisMoveTimeout);
			return (this.myPort.GetErrorFor((byte)command));
		}
		
		/// <summary>
		/// Sends the ramp settings of the current motor parameter set via COM
		/// </summary>
		private bool SendTMCRampParameterSet(string rampID)
		{
			if(null == SO.ScannerInfo.DeviceInfo.Current.propMotorParameterSet)
			{
				string error = "A motor parameter set could not be send. Either no motor parameter set was indicated in the file \"scanner.xml\" or the motor parameter set could not be found in the file \"motorconfig.txt\"";
				log.Error(error);
				throw new System.Exception(error);
			}

			log.Debug("Using ramp parameters \"{0}\" of motor parameter set \"{1}\"",
				rampID, ((TMCMotorParameterSet)SO.ScannerInfo.DeviceInfo.Current.propMotorParameterSet).NAME);

			bool ok = false;

			// For a set that is neither TMC type, ok stays false and it returns false at axis 2.
			// Otherwise it stops at the first axis whose ramp send fails, leaving the earlier axes
			// already updated.
			for(int axis = 2; axis <= 4; axis++)
			{
				switch (SO.ScannerInfo.DeviceInfo.Current.propMotorParameterSet)
				{
					case TMC5130MotorParameterSet set:
						ok = this.SendTMCRampParameter(set.AXES[axis], rampID);
						break;
					case TMC5160MotorParameterSet set:
						ok = this.SendTMCRampParameter(set.AXES[axis], rampID);
						break;
					default:
						break;
				}

				if(!ok) return false;
			}

			return true;
		}

		/// <summary>
		/// Rotational positions are used as degrees. A lateral position is converted to degrees
		/// through the gear ratio, so the result equals position × steps × step parameter ÷ gear
		/// ratio. For example, 10 with ratio 4, 200 steps and parameter 8 gives 4000. Any other
		/// axis type gives 0 steps.
		/// </summary>
		private int determineStepsToRun(byte axisNo, double position_in)
		{
			double position = 0.0;
			switch(SO.ScannerInfo.DeviceInfo.Current.getAxisType(axisNo))
			{
				// Example for a rotational axis: 90 with 200 steps per revolution, step parameter
				// 16 and ratio 2 gives 90 × 200 × 16 × 2 / 360 = 1600 steps. The cast truncates
				// any fraction.
				case DeviceInfo.AxisType.Rotational:
					position = position_in;
					break;

				case DeviceInfo.AxisType.Lateral:
					position = position_in / this.myGearRatio[axisNo] / this.myGearRatio[axisNo] * 360.0;
					break;
			}

			return (int)(position * this.myStepsPerRev[axisNo] * this.myStepParameters[axisNo] * this.myGearRatio[axisNo] / 360.0);
		}

		/// <summary>
		/// Sends both parameter commands for each motorized axis 0-3 and stops at the first
		/// failure. It then re-references every axis whose step parameter changed from a previously
		/// set value, so positions stay consistent with the new step resolution.
		/// </summary>
		private bool SendMotorParameterSet(MotorControl.MotorParameterSet set)
		{
			if(null == set)
				return false;

			// Snapshot of the step parameters before sending; SendMotorParameter2 overwrites them,
			// and the final loop compares against this copy.
			short[] usrs = new short[myStepParameters.Length];
			for(int i = 0; i < myStepParameters.Length; i++)
			{
				usrs[i] = (short)myStepParameters[i];
			}

			for(int axis = 0; axis < 4; axis++)
			{
				if(SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(axis))
				{
					// These tables map index 0-6 to 1-7 and index 7 to 0; an is_ value outside 0-7
					// throws IndexOutOfRangeException.
					int[] isA = new int[8] {1,2,3,4,5,6,7,0};
					int[] isAgTa = new int[8] {1,2,3,4,5,6,7,0};
					// MotorParameter #1 senden

					if(!SendMotorParameter1(
						set.Axes[axis].achse,
						set.Axes[axis].vmin,
						set.Axes[axis].vmax,
						set.Axes[axis].amax,
						set.Axes[axis].vmin_ref, 
						set.Axes[axis].vmax_ref,
						set.Axes[axis].amax_ref, 
						set.Axes[axis].ref_step,
						set.Axes[axis].ref_diff,
						set.Axes[axis].axistype))
					{
						return false;
					}

					int pul = -1;
					int rmp = -1;

					double amax = set.Axes[axis].amax;
					// Picks the smallest rmp in 0-12 for which pul falls in 0-127, then adds 128.
					// For example, amax 100 with equal puldiv and rmpdiv gives mmax 0.742; rmp 4
					// yields -33 and rmp 5 yields 62, so rmp is 5 and pul 190. If no rmp fits, rmp
					// ends at 13 and pul keeps its last value.
					double mmax = 0.95 * amax/(128*Math.Pow(2, (set.Axes[axis].puldiv-set.Axes[axis].rmpdiv)));
					rmp = 0;
					for(; rmp < 13; rmp++)
					{
						pul = (int)(mmax*8*Math.Pow(2, rmp)-128);
						if(pul >= 0 && pul <= 127)
						{
							pul = pul+128;
							break;
						}
					}

					// Two 4-bit values are packed into one byte. For example, is_aleat 2 and
					// is_agtat 0 give 3 × 16 + 1 = 49, and puldiv 5 with rmpdiv 3 gives 83.
					int isAgTa_global = isAgTa[set.Axes[axis].is_aleat] * 16 + isAgTa[set.Axes[axis].is_agtat];
					int puldiv_rmpdiv = 16 * set.Axes[axis].puldiv + set.Axes[axis].rmpdiv;
					int isv0_global = isA[set.Axes[axis].is_v0] * 16;

					// MotorParameter #2 senden
					if(!SendMotorParameter2(set.Axes[axis].achse,
						set.Axes[axis].a_threshold,
						isv0_global, 
						isAgTa_global,
						rmp,
						pul,
						set.Axes[axis].rm,
						set.Axes[axis].refconf,
						set.Axes[axis].stepparameter,
						puldiv_rmpdiv))
					{
						return false;
					}

					this.myGearRatio[axis] = set.Axes[axis].gear_ratio;
					this.myStepsPerRev[axis] = set.Axes[axis].steps_per_rev;
				}
			}

			log.Debug("Using the motor parameter set \"{0}\"", set.Name);

			// Entries still at -1 before this send are skipped, so a first load does not trigger
			// referencing of axes 0-3.
			for(int motor = 0; motor < myStepParameters.Length; motor++)
			{
				if(-1 != usrs[motor] && myStepParameters[motor] != usrs[motor])
				{
					this.Move2ReferencePosition((byte)motor);
				}
			}

			return true;
		}

		/// <summary>
		/// Sends base and then ramp parameters for axes 2-4 and copies gear ratio, steps per
		/// revolution and step mode into the per-axis arrays. It stops at the first failure,
		/// leaving earlier axes already updated.
		/// </summary>
		private bool SendTMCParameterSet(TMC5130MotorParameterSet set, string rampID)
		{
			if(null == set)
				return false;


			for(int axis = 2; axis <= 4; axis++)
			{
				if(!this.SendTMCBaseParameter(set.AXES[axis]))
				{
					return false;
				}
				if(!this.SendTMCRampParameter(set.AXES[axis], rampID))
				{
					return false;
				}

				this.myGearRatio[axis] = set.AXES[axis].GEAR_RATIO;
				this.myStepsPerRev[axis] = set.AXES[axis].STEPS_PER_REV;
				this.myStepParameters[axis] = set.AXES[axis].STEPMODE;
			}

			log.Debug("Using the motor parameter set \"{0}\" with Ramp Parameters \"{1}\"", set.NAME, rampID);
			return true;
		}

		/// <summary>
		/// Same flow as the TMC5130 overload, but its base parameters use the TMC5160 byte layout.
		/// </summary>
		private bool SendTMCParameterSet(TMC5160MotorParameterSet set, string rampID)
		{
			if(null == set)
				return false;


			for(int axis = 2; axis <= 4; axis++)
			{
				if(!this.SendTMCBaseParameter(set.AXES[axis]))
				{
					return false;
				}
				if(!this.SendTMCRampParameter(set.AXES[axis], rampID))
				{
					return false;
				}

				this.myGearRatio[axis] = set.AXES[axis].GEAR_RATIO;
				this.myStepsPerRev[axis] = set.AXES[axis].STEPS_PER_REV;
				this.myStepParameters[axis] = set.AXES[axis].STEPMODE;
			}

			log.Debug("Using the motor parameter set \"{0}\" with Ramp Parameters \"{1}\"", set.NAME, rampID);
			return true;
		}

		#region TMC-Code
		/// <summary>
		/// Tries the command up to three times, sleeping 300 after each failed try, including the
		/// last one. Without a port it reports success; without a timeout it uses the port's
		/// standard timeout.
		/// </summary>
		private bool SendTMCBaseParameter(in ArrayList param, in byte command, in int axisNumber, in int? timeout = null)
		{
			if(null == myPort)
			{
				return true;
			}

			int effectiveTimeout = (null != timeout) ? timeout.GetValueOrDefault() : this.myPort.StdTimeout;


			for(int i = 0; i < 3; i++)
			{
				this.myPort.SendCommand(command, param, 2, effectiveTimeout);
				if (0 == this.myPort.GetErrorFor(command))
				{
					if(i > 0)
					{
						log.Debug("Finally success in SendTMCBaseParameter for axis {0} in {1} try", axisNumber, i+1);
					}
					return true;
				}
				else
				{
					log.Error("No SendTMCBaseParameter for axis {0}, waiting 300ms...", axisNumber);
					System.Threading.Thread.Sleep(300);
				}
			}
			return false;
		}

		/// <summary>
		/// Builds a 38-byte payload, multi-byte values high byte first. The ramp values always come
		/// from the "Reference" ramp, whatever ramp is used later. It is sent with command 0x2E and
		/// the standard timeout.
		/// </summary>
		private bool SendTMCBaseParameter(TMC5130MotorParameters motorParams)
		{
			ArrayList param = new ArrayList((new byte[]{
				d(motorParams.AXIS_NUMBER),
				d(motorParams.SW_MODE >> 8),
				d(motorParams.SW_MODE),
				d(motorParams.CHOPCONF1),
				d(motorParams.CHOPCONF2),
				d(motorParams.CHOPCONF3),
				d(motorParams.CHOPCONF4),
				d(motorParams.COOLCONF1),
				d(motorParams.COOLCONF2),
				d(motorParams.COOLCONF3),
				d(motorParams.COOLCONF4),
				d(motorParams.PWMCONF1),
				d(motorParams.PWMCONF2),
				d(motorParams.PWMCONF3),
				d(motorParams.REFSTEP >> 8),
				d(motorParams.REFSTEP),

				d(motorParams.REFDIFF >> 8),
				d(motorParams.REFDIFF),
				d(motorParams.getRampParameters("Reference").VSTART >> 16),
				d(motorParams.getRampParameters("Reference").VSTART >> 8),
				d(motorParams.getRampParameters("Reference").VSTART),
				d(motorParams.getRampParameters("Reference").A1 >> 8),
				d(motorParams.getRampParameters("Reference").A1),
				d(motorParams.getRampParameters("Reference").V1 >> 16),
				d(motorParams.getRampParameters("Reference").V1 >> 8),
				d(motorParams.getRampParameters("Reference").V1),
				d(motorParams.getRampParameters("Reference").AMAX >> 8),

				d(motorParams.getRampParameters("Reference").AMAX),
				d(motorParams.getRampParameters("Reference").VMAX >> 16),
				d(motorParams.getRampParameters("Reference").VMAX >> 8),
				d(motorParams.getRampParameters("Reference").VMAX),
				d(motorParams.getRampParameters("Reference").DMAX >> 8),
				d(motorParams.getRampParameters("Reference").DMAX),
				d(motorParams.getRampParameters("Reference").D1 >> 8),
				d(motorParams.getRampParameters("Reference").D1),
				d(motorParams.getRampParameters("Reference").VSTOP >> 16),
				d(motorParams.getRampParameters("Reference").VSTOP >> 8),
				d(motorParams.getRampParameters("Reference").VSTOP)
					}));



			return SendTMCBaseParameter(in param, command: 0x2E, axisNumber: motorParams.AXIS_NUMBER);
		}

		/// <summary>
		/// Same layout as the TMC5130 payload, plus PWMCONF4, GLOBALSCALER and three DRVCONF bytes,
		/// making 43 bytes in all. It is sent with command 0x2A and a timeout of 300.
		/// </summary>
		private bool SendTMCBaseParameter(TMC5160MotorParameters motorParams)
		{
			byte AsByte(int i) { return ((byte)(i & 0xFF)); };

			ArrayList param = new ArrayList
			{
				AsByte(motorParams.AXIS_NUMBER),
				AsByte(motorParams.SW_MODE >> 8),
				AsByte(motorParams.SW_MODE),
				AsByte(motorParams.CHOPCONF1),
				AsByte(motorParams.CHOPCONF2),
				AsByte(motorParams.CHOPCONF3),
				AsByte(motorParams.CHOPCONF4),
				AsByte(motorParams.COOLCONF1),
				AsByte(motorParams.COOLCONF2),
				AsByte(motorParams.COOLCONF3),
				AsByte(motorParams.COOLCONF4),
				AsByte(motorParams.PWMCONF1),
				AsByte(motorParams.PWMCONF2),
				AsByte(motorParams.PWMCONF3),
				AsByte(motorParams.PWMCONF4),
				AsByte(motorParams.GLOBALSCALER),
				AsByte(motorParams.DRVCONF1),
				AsByte(motorParams.DRVCONF2),
				AsByte(motorParams.DRVCONF3),
				AsByte(motorParams.REFSTEP >> 8),
				AsByte(motorParams.REFSTEP),
				AsByte(motorParams.REFDIFF >> 8),
				AsByte(motorParams.REFDIFF),
				AsByte(motorParams.getRampParameters("Reference").VSTART >> 16),
				AsByte(motorParams.getRampParameters("Reference").VSTART >> 8),
				AsByte(motorParams.getRampParameters("Reference").VSTART),
				AsByte(motorParams.getRampParameters("Reference").A1 >> 8),
				AsByte(motorParams.getRampParameters("Reference").A1),
				AsByte(motorParams.getRampParameters("Reference").V1 >> 16),
				AsByte(motorParams.getRampParameters("Reference").V1 >> 8),
				AsByte(motorParams.getRampParameters("Reference").V1),
				AsByte(motorParams.getRampParameters("Reference").AMAX >> 8),
				AsByte(motorParams.getRampParameters("Reference").AMAX),
				AsByte(motorParams.getRampParameters("Reference").VMAX >> 16),
				AsByte(motorParams.getRampParameters("Reference").VMAX >> 8),
				AsByte(motorParams.getRampParameters("Reference").VMAX),
				AsByte(motorParams.getRampParameters("Reference").DMAX >> 8),
				AsByte(motorParams.getRampParameters("Reference").DMAX),
				AsByte(motorParams.getRampParameters("Reference").D1 >> 8),
				AsByte(motorParams.getRampParameters("Reference").D1),
				AsByte(motorParams.getRampParameters("Reference").VSTOP >> 16),
				AsByte(motorParams.getRampParameters("Reference").VSTOP >> 8),
				AsByte(motorParams.getRampParameters("Reference").VSTOP)
					};



			return SendTMCBaseParameter(in param, command: 0x2A, axisNumber: motorParams.AXIS_NUMBER, timeout: 300);
		}
		/// <summary>
		/// Builds a 36-byte payload: the axis, the chosen ramp's values high byte first, then
		/// timing and current settings. It is sent with up to three tries and a 300 wait after each
		/// failure; without a port it returns true.
		/// </summary>
		private bool SendTMCRampParameter(TMC5130MotorParameters motorParams, string rampID)
		{
			if(null == myPort)
			{
				return true;
			}

			bool result = false;

			SO_CardControl.SO_Card.ESOC_Command command = ESOC_Command.SOCC_SEND_RAMPEN_MOTPAR;
			ArrayList arguments = new ArrayList();

			arguments.Add((byte)(motorParams.AXIS_NUMBER & 0xFF));

			arguments.Add((byte)(motorParams.getRampParameters(rampID).VSTART >> 16));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).VSTART >> 8));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).VSTART));

			arguments.Add((byte)(motorParams.getRampParameters(rampID).A1 >> 8));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).A1));

			arguments.Add((byte)(motorParams.getRampParameters(rampID).V1 >> 16));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).V1 >> 8));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).V1));

			arguments.Add((byte)(motorParams.getRampParameters(rampID).AMAX >> 8));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).AMAX));

			arguments.Add((byte)(motorParams.getRampParameters(rampID).VMAX >> 16));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).VMAX >> 8));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).VMAX));

			arguments.Add((byte)(motorParams.getRampParameters(rampID).DMAX >> 8));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).DMAX));

			arguments.Add((byte)(motorParams.getRampParameters(rampID).D1 >> 8));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).D1));

			arguments.Add((byte)(motorParams.getRampParameters(rampID).VSTOP >> 16));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).VSTOP >> 8));
			arguments.Add((byte)(motorParams.getRampParameters(rampID).VSTOP));

			arguments.Add((byte)(motorParams.TZEROWAIT >> 8));
			arguments.Add((byte)(motorParams.TZEROWAIT));

			arguments.Add((byte)(motorParams.IHDEL));
			arguments.Add((byte)(motorParams.IRUN));
			arguments.Add((byte)(motorParams.IHOLD));
			arguments.Add((byte)(motorParams.TPWRDWN));

			arguments.Add((byte)(motorParams.TPWMTHRS >> 16));
			arguments.Add((byte)(motorParams.TPWMTHRS >> 8));
			arguments.Add((byte)(motorParams.TPWMTHRS));

			arguments.Add((byte)(motorParams.TCOOLTHRS >> 16));
			arguments.Add((byte)(motorParams.TCOOLTHRS >> 8));
			arguments.Add((byte)(motorParams.TCOOLTHRS));

			arguments.Add((byte)(motorParams.THIGH >> 16));
			arguments.Add((byte)(motorParams.THIGH >> 8));
			arguments.Add((byte)(motorParams.THIGH));

			// The loop ends as soon as a try succeeds; the logged count is the zero-based loop
			// index.
			int i = 0;
			for(; i < 3 && !result; i++)
			{
				this.myPort.SendCommand((byte)command, arguments, 2, this.myPort.StdTimeout);
				result = 0 == this.myPort.GetErrorFor((byte)command);
				if(!result)
				{
					log.Error("NoSendTMC5130RampParameter for axis {0}, waiting 300ms...", motorParams.AXIS_NUMBER);
					System.Threading.Thread.Sleep(300);
				}
				else if(i > 0)
				{
					log.Debug("finally success in NoSendTMC5130RampParameter for axis {0} in {1} try", motorParams.AXIS_NUMBER, i);
				}
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Sends a 12-byte payload. Most fields carry only their low byte, so for example amax 300
		/// goes out as 44. vmax and vmax_ref are sent as two bytes, high first. It makes up to
		/// three tries with a 300 wait after failures.
		/// </summary>
		private bool SendMotorParameter1(int achsnr,
			int vmin, int vmax, int amax,
			int vmin_ref, int vmax_ref, int amax_ref,
			int ref_step, int ref_diff, int achstyp)
		{
			if(null == myPort)
			{
				return true;
			}

			bool result = false;

			SO_CardControl.SO_Card.ESOC_Command command = ESOC_Command.SOCC_SEND_MOTPAR_1;
			ArrayList arguments = new ArrayList();

			arguments.Add((byte)(achsnr & 0xFF));
			arguments.Add((byte)(vmin & 0xFF));

			arguments.Add((byte)(vmax >> 8 & 0xFF));
			arguments.Add((byte)(vmax & 0xFF));
			arguments.Add((byte)(amax & 0xFF));
			arguments.Add((byte)(vmin_ref & 0xFF));

			arguments.Add((byte)(vmax_ref >> 8 & 0xFF));
			arguments.Add((byte)(vmax_ref & 0xFF));
			arguments.Add((byte)(amax_ref & 0xFF));

			arguments.Add((byte)(ref_step & 0xFF));
			arguments.Add((byte)(ref_diff & 0xFF));
			arguments.Add((byte)(achstyp & 0xFF));


			int i = 0;
			for(; i < 3 && !result; i++)
			{
				this.myPort.SendCommand((byte)command, arguments, 2, this.myPort.StdTimeout);
				result = 0 == this.myPort.GetErrorFor((byte)command);
				if(!result)
				{
					log.Error("NoSendMotorParameter1 for axis {0}, waiting 300ms...", achsnr);
					System.Threading.Thread.Sleep(300);
				}
				else if(i > 0)
				{
					log.Debug("finally success in NoSendMotorParameter1 for axis {0} in {1} try", achsnr, i);
				}
			}
			return result;
		}

		/// <summary>
		/// Records the step multiplier before checking the port, so myStepParameters is filled even
		/// without hardware. It then sends a 10-byte payload, one low byte per argument, with the
		/// same three-try retry.
		/// </summary>
		private bool SendMotorParameter2(int achsnr, 	
			int athreshold, int isv0, int isaleat_isagtat,	
			int pdiv, int pmul,	int rm,	int ref_conf, int usrs, int pulsdif_rmpdiv)
		{
			// usrs is an exponent: 0 gives 1 and 3 gives 8.
			int step_parameters = (usrs == 0 ? 1 : (int)Math.Pow(2, usrs));
			if(this.myStepParameters[achsnr] != step_parameters)
			{
				this.myStepParameters[achsnr] = step_parameters;
			}

			if(null == myPort)
			{
				return true;
			}

			bool result = false;

			SO_CardControl.SO_Card.ESOC_Command command = ESOC_Command.SOCC_SEND_MOTPAR_2;
			ArrayList arguments = new ArrayList();

			arguments.Add((byte)(achsnr & 0xFF));
			arguments.Add((byte)(athreshold & 0xFF));
			arguments.Add((byte)(isv0 & 0xFF));
			arguments.Add((byte)(isaleat_isagtat & 0xFF));
			arguments.Add((byte)(pdiv & 0xFF));
			arguments.Add((byte)(pmul & 0xFF));
			arguments.Add((byte)(rm & 0xFF));
			arguments.Add((byte)(ref_conf & 0xFF));
			arguments.Add((byte)(usrs & 0xFF));
			arguments.Add((byte)(pulsdif_rmpdiv & 0xFF));

			int i = 0;
			for(; i < 3 && !result; i++)
			{
				this.myPort.SendCommand((byte)command, arguments, 2, this.myPort.StdTimeout);
				result = 0 == this.myPort.GetErrorFor((byte)command);
				if(!result)
				{
					log.Error("NoSendMotorParameter2 for axis {0}, waiting 300ms...", achsnr);
					System.Threading.Thread.Sleep(300);
				}
				else if(i > 0)
				{
					log.Debug("finally success in NoSendMotorParameter2 for axis {0} in {1} try", achsnr, i);
				}
			}
			return result;
		}



		/// <summary>
		/// Used by Referenzfahrt; non-motorized axes count as success, and any exception becomes
		/// false.
		/// </summary>
		private bool referenz(byte achse)
		{
			if (null == myPort) return true;

			try
			{
				if(SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(achse) && 0 != this.AxisReference(achse))
				{
					return false;
				}
			}
			catch { return false; }

			return true;
		}



		/// <summary>
		/// Named and initially unowned; every instance and process using this name shares it in
		/// CheckIfCoverIsOpenByCommand.
		/// </summary>
		private static System.Threading.Mutex ourIsCoverOpenMutex = new System.Threading.Mutex(false, "MotorControllerCard_IsCoverOpenMutex");

		/// <summary>
		/// Keeps the low 8 bits, so d(0x1234) is 0x34; combined with right shifts it produces the
		/// big-endian bytes of the TMC5130 payload.
		/// </summary>
		internal static byte d(int i)
		{
			return (byte)(i & 0xFF);
		}
	}
}
