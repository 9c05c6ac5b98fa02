// Stands in for the native PMT phase-measurement library that the C++/CLI wrapper TallaRel.PmtBaseControl
// drives (the native control object PMT_BaseControl and its PMT_ErrorCode). No fringe evaluation here: the
// control keeps the settings it is given, and every measurement reports no valid point.
using System;
using System.Runtime.InteropServices;

public enum PMT_ErrorCode : int
{
    PMT_OK = 0,
    PMT_FILE_NOT_OPENED = 1,
}

public unsafe struct PMT_BaseControl
{
    /// <summary>Height value of a pixel without a valid measurement (error range starts at 0xE000).</summary>
    public const ushort NoValue = 0xE000 + 8;

    public const string Version = "0.0";

    /// <summary>Fringe images per measurement that the stand-in asks for: the least a phase shift needs.</summary>
    public const int RequiredImagesCount = 3;

    public float TriangulationAngle;
    public float ReferenceTriangulationAngle;
    public short SizeX;
    public short SizeY;
    public float AMaximum;
    public int MMErosionRadius;

    public static PMT_BaseControl* New()
    {
        var control = (PMT_BaseControl*)Marshal.AllocHGlobal(sizeof(PMT_BaseControl));
        *control = new PMT_BaseControl();
        return control;
    }

    public static void Delete(PMT_BaseControl* control)
    {
        Marshal.FreeHGlobal((IntPtr)control);
    }

    /// <summary>Fails with PMT_FILE_NOT_OPENED when the calibration folder does not exist.</summary>
    public PMT_ErrorCode LoadCalibrationData(string calibrationFolder)
    {
        return System.IO.Directory.Exists(calibrationFolder) ? PMT_ErrorCode.PMT_OK : PMT_ErrorCode.PMT_FILE_NOT_OPENED;
    }

    public void ProvisionalCalibration()
    {
    }

    /// <summary>No calibration is evaluated, so every pixel maps to the sensor's origin.</summary>
    public void EvaluateXyz(short x, short y, out float px, out float py, out float pz)
    {
        px = py = pz = 0f;
    }

    public ushort[] CalcHeight()
    {
        var heightMap = new ushort[SizeX * SizeY];
        for (int i = 0; i < heightMap.Length; i++)
            heightMap[i] = NoValue;
        return heightMap;
    }

    /// <summary>One value per pixel, NaN where there is no confidence.</summary>
    public float[] CalcConfidenceMap(int width, int height)
    {
        var confidence = new float[width * height];
        for (int i = 0; i < confidence.Length; i++)
            confidence[i] = float.NaN;
        return confidence;
    }

    /// <summary>Three floats per pixel; x = -1 marks an undefined point.</summary>
    public float[] MakeXdt()
    {
        var xdt = new float[SizeX * SizeY * 3];
        for (int i = 0; i < xdt.Length; i += 3)
            xdt[i] = -1;
        return xdt;
    }
}
