using System;
using System.Runtime.InteropServices;
using SO.Logging;
using static NativeModule;

namespace PCMInterface
{	
	public partial class MeasurementInterface: IDisposable
	{
		private static readonly Logger log = Logger.GetLogger("Device.Axis");

		/// <summary>
		/// Codes run from 240 to 255, directly above MAXVALID (239).
		/// </summary>
		public enum PCM_PC
		{
			MAXVALID      = 239,
			PIXELTOBRIGHT = 240,
			PIXELTODARK   = 241,
			NOTENOUGHCONTRAST = 242,
			MMERROR = 243,
			ZJUMP = 244, 
			HALFSHADEFILTER = 245, 
			STEILEOBERFLANKE = 246, 
			BORDEREROSION = 247, 
			CLIPPINGUPPER = 248,
			CLIPPINGLOWER = 249,
			NOTASSIGNED1 = 250, 
			NOTASSIGNED2 = 251, 
			NOTASSIGNED3 = 252, 
			NOTASSIGNED4 = 253, 
			NOTASSIGNED5 = 254, 
			UNDEFINED = 255
		}

		/// <summary>
		/// Native object owned by this instance; null means nothing is held, and FreePCM releases
		/// it.
		/// </summary>
		unsafe private PcmStorage.PCM* myPCM;

		private float m_minX;
		private float m_minY;
		private float m_minZ;
		private float m_maxX;
		private float m_maxY;
		private float m_maxZ;

		unsafe private void FreePCM()
		{
			// The pixel data is freed before the object itself, and the pointer is then cleared,
			// so a second call, such as a repeated Dispose, does nothing.
			PcmStorage.PCM* pcm = myPCM;
			if(pcm != null)
			{
				freePixelLight(pcm);
				delete(pcm);
				myPCM = null;
			}
		}

		unsafe public int GetWidth()
		{
			int return_value = pcmStorageWidth(myPCM);
         // Keeps this instance reachable until the native call that reads myPCM has returned.
         GC.KeepAlive(this);
			return return_value;
		}

		unsafe public int GetHeight()
		{
			int return_value = pcmStorageHeight(myPCM);
         GC.KeepAlive(this);
			return return_value;
		}

		unsafe public float* GetTrafo()
		{
			// The caller receives the native pointer as returned, with no copy made here.
			float* return_value = pcmStorageTrafo(myPCM);
         GC.KeepAlive(this);
			return return_value;
		}

		public double GetMinX()
		{
			// The float fields are widened to double on return.
			return m_minX;
		}

		public double GetMaxX()
		{
			return m_maxX;
		}

		public double GetMinY()
		{
			return m_minY;
		}

		public double GetMaxY()
		{
			return m_maxY;
		}

		public double GetMinZ()
		{
			return m_minZ;
		}

		public double GetMaxZ()
		{
			return m_maxZ;
		}

		unsafe public string GetErrorString()
		{
			string return_value = new String(getErrorMessage());
         GC.KeepAlive(this);
			return return_value;
		}

		unsafe private void UseBoundingBoxFromPCMHeader()
		{
			// The bounding box is copied from the native header into fields, so the GetMin and
			// GetMax getters need no native call.
			m_minX = pcmStorageMinx(myPCM);
			m_minY = pcmStorageMiny(myPCM);
			m_minZ = pcmStorageMinz(myPCM);
			m_maxX = pcmStorageMaxx(myPCM);
			m_maxY = pcmStorageMaxy(myPCM);
			m_maxZ = pcmStorageMaxz(myPCM);
         GC.KeepAlive(this);
		}

      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
      {
         // Native memory is released only when the argument is true; with false, nothing is freed.
         if (A_0)
         {
            FreePCM();
         }
      }
      public void Dispose()
      {
         // Frees the native object, then suppresses finalization.
         Dispose(true);
         GC.SuppressFinalize(this);
         GC.KeepAlive(this);
      }
   }
}
