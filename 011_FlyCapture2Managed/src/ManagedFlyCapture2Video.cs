/*
 * Holds a raw pointer to a native video object and frees it through ReleaseUnmanaged when
 * disposed. TranslateVideo copies managed AVI options into native structs.
 */
using System;
using System.Runtime.InteropServices;
using FlyCapture2Managed;

namespace FlyCapture2Managed
{
	/// <summary>
	/// The managed side of the video library.
	/// </summary>
	public partial class ManagedFlyCapture2Video : IDisposable
	{
		#region Private Data Members
		/// <summary>
		/// This native pointer is released only when Dispose runs with All true.
		/// </summary>
		unsafe private FlyCapture2.FlyCapture2Video* m_pFlyCapture2Video;
		#endregion

		/// <summary>
		/// A false All does nothing, so native state is freed only on the explicit Dispose path.
		/// </summary>
		protected virtual void Dispose( [MarshalAs(UnmanagedType.U1)] bool All )
		{
			if( All )
				ReleaseUnmanaged();
		}

		public void Dispose()
		{
			Dispose( true );
			// Finalization is suppressed because cleanup has already run.
			GC.SuppressFinalize( this );
		}

	}

    internal sealed class TranslateVideo : IDisposable
    {
        #region ToNative methods
        internal static unsafe void ToNative(AviOption mgd, FlyCapture2.AVIOption* pNative)
        {
            // Only the frame rate is copied into the native struct, cast to float.
            pNative->frameRate = (float)(mgd.frameRate);
        }

        #endregion

        /// <summary>
        /// Private, so outside code calls only the static ToNative.
        /// </summary>
        private TranslateVideo()
        {
        }

        private void ReleaseResources()
        {
        }

        protected void Dispose ( [MarshalAs(UnmanagedType.U1)] bool All )
        {
            if( All )
                ReleaseResources();
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }


    }

}
