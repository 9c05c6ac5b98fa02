/*
 * Builds display strings about the graphics adapter: the OpenGL vendor and renderer from a hidden
 * 1×1 context, and a short NVIDIA driver version read through WMI.
 */
using System;
using System.IO;
using System.Management;
using SharpGL;


namespace ActivityControl
{
    static class VideoAdapter
    {

        public static string ActivityRunsOn()
        {
            // IMPORTANT: You must call create before doing anything else in SharpGL.
            SharpGL.OpenGL openGL = new SharpGL.OpenGL();
            openGL.Create(SharpGL.Version.OpenGLVersion.OpenGL3_2, SharpGL.RenderContextType.HiddenWindow, 1, 1, 32, null);

            return "Vendor: " + openGL.Vendor + ", Render: " + openGL.Renderer;
        }

        public static string GetNvidiaDriverVersion()
        {
            string versionFull = String.Empty;

            try
            {
                var searcher = new ManagementObjectSearcher("SELECT DriverVersion FROM Win32_VideoController WHERE AdapterCompatibility='NVIDIA'");

                // Only the first NVIDIA controller found is used.
                foreach (ManagementObject obj in searcher.Get())
                {
                    versionFull = obj["DriverVersion"].ToString();
                    break;
                }
            }
            catch(Exception)
            {
                return "WMI query failed";
            }

            // Each failure returns a readable message instead of throwing, so callers get a string
            // on every path.
            if (String.IsNullOrEmpty(versionFull) || versionFull.Length < 10)
            {
                return "Invalid Video Controller driver version";
            }

            String result;

            try
            {
                // Example: 31.0.15.3640 loses its dots to 310153640, keeps the last five digits
                // 53640, and gets a dot before the last two, giving 536.40.
                result = versionFull.Replace(".", "");
                result = result.Substring(result.Length - 5, 5);
                result = result.Insert(result.Length - 2, ".");
            }
            catch (Exception)
            {
                return "Invalid format of Video Controller driver version";
            }

            return result;
        }
    }
}
