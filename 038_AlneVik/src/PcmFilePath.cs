/*
 * Builds paths whose extension and description are fixed to ".pcm" and a PCM label, both handed to
 * the base class. It also decides from the file name alone whether a PCM file counts as the
 * primary camera's.
 */
using System;
using System.Linq;
using DalroTec;
using SO_Reflection;
using BelvoVex;
using RaltaTor;

namespace AlneVik
{
    public class PcmFilePath : FilePathWithRestrictedExtension
    {
        public static string Extension
        {
            get { return ".pcm"; }
        }
        public static string Description
        {
            get { return "PCM measurement file path"; }
        }
        public PcmFilePath(FolderPath pathToFolder, String filename)
            : base(pathToFolder, filename, Extension, Description)
        {
            GC.KeepAlive(this);
        }
        public PcmFilePath(String pathToXmlSchema)
            : base(pathToXmlSchema, Extension, Description)
        {
            GC.KeepAlive(this);
        }

        #region public static methods
        /// <summary>
        /// Takes the name without extension through a temporary PcmFilePath. It rejects names
        /// ending in "_1" or containing "_1_SLOT" in any letter case. For example, "scan_1.pcm"
        /// gives false, "scan_1_slot2.pcm" gives false and "scan_0.pcm" gives true.
        /// </summary>
        public static bool IsPrimaryCameraPcm(String fileName)
        {
            fileName = (new PcmFilePath(fileName)).FilenameWithoutExtension;

            return !fileName.EndsWith("_1") && !fileName.ToUpper().Contains("_1_SLOT");
        }
        #endregion
    }
}
