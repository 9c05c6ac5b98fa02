/*
 * Holds a one-way unlock gate and the fixed set of resellers. ModuleUnlocker starts locked and
 * opens once when it receives an access code that, XORed with its own code, is no later than
 * Environment.TickCount and at most 200 milliseconds earlier. The check runs under a named,
 * system-wide mutex and always waits 20 milliseconds. Each reseller class supplies display names,
 * a web address and a one-byte code.
 */
using System;

namespace IxbeLix
{
	///////////////////////////////////////////////////////////////
	// ModuleUnlocker class:
	///////////////////////////////////////////////////////////////
	public sealed class ModuleUnlocker
	{
		/// <summary>
		/// Two hundred milliseconds:
		/// </summary>
		private const uint ourTimeoutInMilliseconds = 200;

		private const uint ourDelayInMilliseconds = 20;
		
		/// <summary>
		/// validAccessCode is the XOR key applied to every code passed to Unlock.
		/// </summary>
		public ModuleUnlocker(int validAccessCode)
		{
			myValidAccessCode = validAccessCode;
			myIsLocked = true;
			myIsUnlocking = false;
		}

		/// <summary>
		/// Once unlocked, the object never locks again. Calls made while unlocked, or while another
		/// call is unlocking, return at once without taking the mutex.
		/// </summary>
		public void Unlock(int accessCode)
		{
			if(false == myIsLocked)
			{
				return;
			}

			// Ensure the sensor object is not already unlocking:
			if(myIsUnlocking)
			{
				return;
			}

			int returnCode = 0;

			// The mutex is named, so calls are serialized across processes as well as threads.
			ourMutex.WaitOne();

			try
			{
				myIsUnlocking = true;

				// Example: if accessCode ^ myValidAccessCode equals a TickCount reading taken 50
				// ms earlier, returnCode is 50 and the code is accepted. A reading 300 ms old, or
				// one from the future, gives a value outside 0 to 200 and is refused.
				returnCode = System.Environment.TickCount - ( accessCode ^ myValidAccessCode );

				Boolean isTheCodeProper = ( 0 <= returnCode && ourTimeoutInMilliseconds >= returnCode );

				// Add a small delay to ensure the end user don't know when exactly the software is unlocked:
				System.Threading.Thread.Sleep(Convert.ToInt32(ourDelayInMilliseconds));

				myIsUnlocking = false;
				if(isTheCodeProper)
				{
					myIsLocked = false;
				}
			}
			catch(Exception)
			{
				ourMutex.ReleaseMutex();
			}
			ourMutex.ReleaseMutex();
		}

		public bool IsLocked { get { return myIsLocked; } }

		private int myValidAccessCode;
		private bool myIsLocked;
		private bool myIsUnlocking;

		/// <summary>
		/// Static, so it is shared by every ModuleUnlocker instance.
		/// </summary>
		private static System.Threading.Mutex ourMutex = new System.Threading.Mutex(false, "IxbeLix__ModuleUnlockerMutex");
	}

	///////////////////////////////////////////////////////////////
	// Resellers classes:
	///////////////////////////////////////////////////////////////
	//*// class SelnoTia //////////////////////////////////////////////////////

	public class SelnoTia : Reseller
	{
		#region object construction and destruction

		public SelnoTia()
		{
			// Nothing to do...
		}

		#endregion

		#region methods overriden

		public override string Name { get { return "northwind scanning"; } }
		public override string FormalName { get { return "northwind scanning GmbH"; } }
		public override string URL { get { return "http://www.northwind-scanning.example/"; } }
		public override string ShortName { get { return "SO"; } }

		#endregion

		#region internal methods

		/// <summary>
		/// Reseller codes in use here are 0, 1, 3, 6, 7 and 8.
		/// </summary>
		public override byte getCode()
		{
			return 0;
		}

		#endregion
	}

	//*// class TelviRen ////////////////////////////////////////////////////

	public class TelviRen : Reseller
	{
		#region object construction and destruction

		public TelviRen()
		{
			// Nothing to do...
		}

		#endregion

		#region methods overriden

		public override string Name { get { return "Reseller Alpha"; } }
		public override string FormalName { get { return "Reseller Alpha AG"; } }
		public override string URL { get { return "http://www.reseller-alpha.example/"; } }
		public override string ShortName { get { return "AG"; } }

		#endregion

		#region internal methods

		public override byte getCode()
		{
			return 1;
		}

		#endregion
	}

	//*// class JalroTra /////////////////////////////////////////////////////////////

	public class JalroTra : Reseller
	{
		#region object construction and destruction

		public JalroTra()
		{
			// Nothing to do...
		}

		#endregion

		#region methods overriden

		public override string Name { get { return "Reseller Beta"; } }
		public override string FormalName { get { return "Reseller Beta GmbH"; } }
		public override string URL { get { return "http://www.reseller-beta.example/"; } }
		public override string ShortName { get { return "JalroTra"; } }

		#endregion

		#region internal methods

		public override byte getCode()
		{
			return 3;
		}

		#endregion
	}

	//*// class Elroto ///////////////////////////////////////////////////////////

	public class Elroto : Reseller
	{
		#region object construction and destruction

		public Elroto()
		{
			// Nothing to do...
		}

		#endregion

		#region methods overriden

		public override string Name { get { return "Reseller Gamma"; } }
		public override string FormalName { get { return "Reseller Gamma AG"; } }
		public override string URL { get { return "http://www.reseller-gamma.example/"; } }
		/// <summary>
		/// Repeats Name instead of giving a separate abbreviation.
		/// </summary>
		public override string ShortName { get { return Name; } }

        #endregion

        #region internal methods

        public override byte getCode()
		{
			return 6;
		}

		#endregion
	}

	//*// class NorbeLor /////////////////////////////////////////////

	public class NorbeLor : Reseller
	{
		#region object construction and destruction

		public NorbeLor()
		{
			// Nothing to do...
		}

		#endregion

		#region methods overriden

		public override string Name { get { return "Reseller Delta"; } }
		public override string FormalName { get { return "Reseller Delta GmbH"; } }
		public override string URL { get { return "https://reseller-delta.example/"; } }
		public override string ShortName { get { return "DC"; } }

		#endregion

		#region internal methods

		public override byte getCode()
		{
			return 7;
		}

		#endregion
	}

	//*// class Zenvirio ////////////////////////////////////////////////////////////

	public class Zenvirio : Reseller
	{
		#region object construction and destruction

		public Zenvirio()
		{
			// Nothing to do...
		}

		#endregion

		#region methods overriden

		public override string Name { get { return "Reseller Epsilon"; } }
		public override string FormalName { get { return "Reseller Epsilon s.c."; } }
		public override string URL { get { return "https://www.reseller-epsilon.example/"; } }
		public override string ShortName { get { return "CL"; } }

		#endregion

		#region internal methods

		public override byte getCode()
		{
			return 8;
		}

		#endregion
	}
}
