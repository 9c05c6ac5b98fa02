/*
 * Exposes a native camera object to managed code. Every property and method dereferences the
 * pointer m_camera and hands the call on, casting the managed enums to their integer values and
 * the image count to uint. The wrapper keeps no state of its own beyond that pointer, so each call
 * reflects the native camera's state at that moment. ky releases the native object and clears the
 * pointer.
 */
using System;

namespace SO_CameraWrapper
{
	/// <summary>
	/// The members of the managed camera that forward to the native camera.
	/// </summary>
	public unsafe partial class Camera
	{
		public string SerialNumber => m_camera->SerialNumber;
		public bool IsBinningAvailable => m_camera->IsBinningAvailable;
		public bool SupportsSoftwareTrigger => m_camera->SupportsSoftwareTrigger;
		public uint? BusSpeed => m_camera->BusSpeed;
		public TriggerPolarity DefaultTriggerPolarity => (TriggerPolarity)m_camera->DefaultTriggerPolarity;
		public (int width, int height) PhysicalSensorResolution => m_camera->PhysicalSensorResolution;
		public (int width, int height) RequestedImageResolution => m_camera->RequestedImageResolution;
		public (uint width, uint height, uint stride, uint subSamplingX, uint subSamplingY, uint binning)? ImageParameter => m_camera->ImageParameter;

		public bool SetShutter(float shutter) => m_camera->SetShutter(shutter);
		public bool SetGain(float gain) => m_camera->SetGain(gain);
		/// <summary>
		/// Only the numeric value of the enum reaches the native call, so the numbers of the Mode,
		/// TriggerMode and TriggerPolarity members are what the native camera receives.
		/// </summary>
		public bool SetMode(Mode mode) => m_camera->SetMode((int)mode);
		public bool SetTriggerMode(TriggerMode triggerMode) => m_camera->SetTriggerMode((int)triggerMode);
		public bool SetTriggerPolarity(TriggerPolarity triggerPolarity) => m_camera->SetTriggerPolarity((int)triggerPolarity);
		public bool SetTriggerPin(int pin) => m_camera->SetTriggerPin(pin);
		public bool SetOutputImageRotatedBy180Deg(bool rotated) => m_camera->SetOutputImageRotatedBy180Deg(rotated);
		public bool SetUsedCameraResolution(int width, int height) => m_camera->SetResolution(width, height);

		public bool SetResolutionSetting(int width, int height, uint horizontalBinning, uint verticalBinning)
		{
			// The && short-circuits. When the resolution is refused, binning is not attempted and
			// false is returned. When only binning fails, the new resolution stays applied.
			return m_camera->SetResolution(width, height) && m_camera->SetBinning(horizontalBinning, verticalBinning);
		}

		public bool SetBinning(uint horizontalBinning, uint verticalBinning) => m_camera->SetBinning(horizontalBinning, verticalBinning);
		public bool FireSoftwareTrigger() => m_camera->FireSoftwareTrigger();
		public bool Start(int numImages) => m_camera->Start((uint)numImages);
		public bool Stop() => m_camera->Stop();
		public byte[] GetImages(uint numImages) => m_camera->GetImages(numImages);

		public void SetBaudRate(BaudRates baudRate) => m_camera->SetBaudRate((int)baudRate);
		public void SetComPort(ComPorts comPort) => m_camera->SetComPort((int)comPort);
		public void SendBytes(byte[] data) => m_camera->SendBytes(data);
		public byte[] ReceiveBytes(uint count, uint timeoutMs) => m_camera->ReceiveBytes(count, timeoutMs);

		/// <summary>
		/// Deletes the native camera at most once. The pointer is set to null after deletion, so a
		/// second call does nothing.
		/// </summary>
		private void ky()
		{
			if (m_camera != null)
			{
				SO_CameraNative.Camera.Delete(m_camera);
				m_camera = null;
			}
		}
	}
}
