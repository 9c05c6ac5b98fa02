/*
 * Models one motor axis for a UI. It keeps a current position, raises PropertyChanged when that
 * position changes, and forwards moves and referencing to a scanner's motor. The constructor picks
 * the move and reference actions once, so callers use the same methods with or without hardware.
 * Those actions are real motor calls when a motor exists and do nothing otherwise.
 */
#nullable enable

using ActivityControl;
using MotorControl;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ActivityKalibration
{
	sealed internal class AxisModel : INotifyPropertyChanged
	{
		private double m_currentPosition;
		private readonly Action<double> m_moveAxisFunc;
		private readonly Action m_referenceAxisPositionFunc;
		private readonly Stopwatch m_timeSinceLastMove = Stopwatch.StartNew();

		public AxisModel(string name, int axisNumber, (double lowerLimit, double upperLimit) limits, double? servicePosition, Scanner? scanner)
		{
			Trace.Assert(limits.upperLimit >= limits.lowerLimit);
			Name = name;
			AxisNumber = axisNumber;
			Limits = limits;
			ServicePosition = servicePosition;
			if (scanner != null)
			{
				if (scanner.GetMotor() != null)
				{
					// The motor is looked up again on each move rather than captured once.
					m_moveAxisFunc = (target) => scanner.GetMotor()!.MoveNonNullpositionCorrected(axisNumber, target);
					m_referenceAxisPositionFunc = () => scanner.Referenz(MotorControllerCard.AxisFromAxisNumber(axisNumber));
				}
				else
				{
					m_moveAxisFunc = _ => { };
					m_referenceAxisPositionFunc = () => { };
				}
				// The axis must appear in the scanner's position map before it is indexed.
				Trace.Assert(scanner.GetCurrentPosition(false).ContainsKey(axisNumber));
				CurrentPosition = scanner.GetCurrentPosition(false)[AxisNumber];
			}
			else
			{
				m_moveAxisFunc = _ => { };
				m_referenceAxisPositionFunc = () => { };
				// Half the span, not offset by the lower limit; limits (10, 30) give 10.
				CurrentPosition = (limits.upperLimit - limits.lowerLimit) / 2.0;
			}
		}

		public string Name { get; private set; }
		public int AxisNumber { get; private set; }
		public (double lowerLimit, double upperLimit) Limits { get; private set; }
		public bool CanRotate360MultipleTimes { get; set; } = false;
		public double? ServicePosition { get; private set; }

		public void MoveToPosition(double target)
		{
			if (target < Limits.lowerLimit || target > Limits.upperLimit)
			{
				throw new ArgumentException($"Target position {target} outside of axis limits [{Limits.lowerLimit}, {Limits.upperLimit}]");
			}
			// Keeps at least 100 ms between move commands; 30 ms after the last move, it sleeps 70
			// ms. The stopwatch starts at construction, so an early first move also waits.
			double timeSinceLastMove = m_timeSinceLastMove.ElapsedMilliseconds;
			if (timeSinceLastMove < 100)
			{
				Thread.Sleep(TimeSpan.FromMilliseconds(100 - timeSinceLastMove));
			}
			m_timeSinceLastMove.Restart();
			m_moveAxisFunc.Invoke(target);
			// Records the commanded target, not a position read back from the motor.
			CurrentPosition = target;
		}
		public void ReferenceAxisPosition()
		{
			m_referenceAxisPositionFunc.Invoke();
			// Referencing is taken to leave the axis at 0.
			CurrentPosition = 0;
		}

		public double CurrentPosition
		{
			get => m_currentPosition;
			private set
			{
				// Equal values return early, so no change event is raised.
				if (value == m_currentPosition)
				{
					return;
				}
				m_currentPosition = value;
				NotifyPropertyChanged();
			}
		}

		public event PropertyChangedEventHandler? PropertyChanged;

		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
