// Stand-in for the interior stereo (depth) sensor's native API behind SO.StereoSensorApiWrapper
// (the soStereoSensor C functions). No sensor is connected here: creating an instance answers
// NoDevice with no handle, and every call on a missing handle answers NoDevice.
using System;

public struct soStereoSensorApiHandle
{
	internal int id;
}

public struct soStereoSensor_ImageData
{
	public int width;
	public int height;
	public ulong dataBytes;
	public IntPtr data;
}

public static unsafe partial class Module1
{
	/// <summary>The native error codes: 0 is success.</summary>
	public const int soStereoSensor_Ok = 0;
	public const int soStereoSensor_NoDevice = 1;

	private static int NoDevice(soStereoSensorApiHandle* handle) => soStereoSensor_NoDevice;

	public static int create(soStereoSensorApiHandle** handle, int sensorType, int* numSensors, int index)
	{
		*handle = null;
		*numSensors = 0;
		return soStereoSensor_NoDevice;
	}

	public static int deleteInstance(soStereoSensorApiHandle* handle) => NoDevice(handle);
	public static int isInitialized(soStereoSensorApiHandle* handle, bool* initialized) { *initialized = false; return NoDevice(handle); }
	public static int getDepthScale(soStereoSensorApiHandle* handle, float* scale) => NoDevice(handle);
	public static int isSensorCapturing(soStereoSensorApiHandle* handle, int* sources, bool* capturing) => NoDevice(handle);
	public static int isUsingCallbackFn(soStereoSensorApiHandle* handle, bool* usingCallbacks) => NoDevice(handle);
	public static int addCallbackFunctions(soStereoSensorApiHandle* handle, IntPtr depth, IntPtr infrared, IntPtr color, IntPtr pointCloud, bool enable) => NoDevice(handle);
	public static int getSerialNumber(soStereoSensorApiHandle* handle, out string serialNumber) { serialNumber = null; return NoDevice(handle); }
	public static int saveCalibrationData(soStereoSensorApiHandle* handle, string file) => NoDevice(handle);
	public static int getCurrentStreamProfile(soStereoSensorApiHandle* handle, int streamType, int* width, int* height, int* fps) => NoDevice(handle);
	public static int isAutoExposureEnabled(soStereoSensorApiHandle* handle, bool* enabled, int* left, int* top, int* right, int* bottom, int* meanIntensity) => NoDevice(handle);
	public static int getShutter(soStereoSensorApiHandle* handle, float* milliseconds) => NoDevice(handle);
	public static int getOneDepthFrame(soStereoSensorApiHandle* handle, soStereoSensor_ImageData* depth) => NoDevice(handle);
	public static int getOneFrameSet(soStereoSensorApiHandle* handle, soStereoSensor_ImageData* depth, soStereoSensor_ImageData* infrared, soStereoSensor_ImageData* color) => NoDevice(handle);
	public static int getOnePointCloud(soStereoSensorApiHandle* handle, soStereoSensor_ImageData* points, soStereoSensor_ImageData* depth, bool aligned) => NoDevice(handle);
	public static int enableAutoExposure(soStereoSensorApiHandle* handle) => NoDevice(handle);
	public static int enableAutoExposureWithROI(soStereoSensorApiHandle* handle, int minX, int minY, int maxX, int maxY, int meanIntensity) => NoDevice(handle);
	public static int disableAutoExposure(soStereoSensorApiHandle* handle) => NoDevice(handle);
	public static int setExposureTime(soStereoSensorApiHandle* handle, float milliseconds) => NoDevice(handle);
	public static int setGain(soStereoSensorApiHandle* handle, float decibel) => NoDevice(handle);
	public static int enableLaser(soStereoSensorApiHandle* handle, bool enabled) => NoDevice(handle);
	public static int toggleLaser(soStereoSensorApiHandle* handle, bool enabled) => NoDevice(handle);
	public static int setLaserPower(soStereoSensorApiHandle* handle, float power) => NoDevice(handle);
	public static int setDepthTableSettings(soStereoSensorApiHandle* handle, float scale, float clampMin, float clampMax, float disparityShift) => NoDevice(handle);
	public static int enableImageAlignment(soStereoSensorApiHandle* handle, bool enabled) => NoDevice(handle);
	public static int enableTextureMapping(soStereoSensorApiHandle* handle, bool enabled) => NoDevice(handle);
	public static int waitForCallbackFunctions(soStereoSensorApiHandle* handle) => NoDevice(handle);
	public static int clearAllCallbackFunctions(soStereoSensorApiHandle* handle) => NoDevice(handle);
	public static int startCapture(soStereoSensorApiHandle* handle, int sensorSources, bool useCallbacks) => NoDevice(handle);
	public static int stopCapture(soStereoSensorApiHandle* handle) => NoDevice(handle);
	public static int projectPoints(soStereoSensorApiHandle* handle, float* xyz, int numPoints, float* xy, bool clampToBounds) => NoDevice(handle);
	public static int getCurrentObjectDistance(soStereoSensorApiHandle* handle, float* distance, int x, int y, int width, int height, float maxDistance) => NoDevice(handle);
	public static int createRegionMonitoring(soStereoSensorApiHandle* handle, float* xyBoundary, int numPoints, float* farPlane, float heightMillimeter, bool selfIntersecting, int* regionId) => NoDevice(handle);
	public static int startRegionMonitoring(soStereoSensorApiHandle* handle, int regionId) => NoDevice(handle);
	public static int waitForMonitorCallbackFunctions(soStereoSensorApiHandle* handle, int regionId) => NoDevice(handle);
	public static int deleteRegionMonitoring(soStereoSensorApiHandle* handle, int regionId) => NoDevice(handle);
}
