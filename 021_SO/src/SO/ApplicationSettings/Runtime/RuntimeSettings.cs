/*
 * Holds process-wide runtime settings in one lazily created instance, whose creation is
 * thread-safe. Some properties keep their own values here. Others only read or write
 * global::Tools.Settings, so changes there show up here and the other way round. Until a session
 * directory is set explicitly, the current app's session folder is used.
 */
using DalroTec;
using SO_Reflection;
using BelvoVex;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;


namespace SO.ApplicationSettings.Runtime
{
    public sealed class RuntimeSettings
    {
        #region | Fields | Cross platform |

        private static readonly Lazy<RuntimeSettings> m_runtimeSettings = new(() => new RuntimeSettings(), true);
        private string m_sessionDirectory;

        #endregion

        #region | Properties | Cross platform |

        public static RuntimeSettings Instance => m_runtimeSettings.Value;
        public bool SaveDebugData { get; set; }
        public bool LogLevelTraceAll { get; set; }
        public Dictionary<Color, Color> ThemeColorReplacements { get; set; } = null;
            #region | Folders |
        /// <summary>
        /// "Service" is appended directly with no separator added, so the result depends on how
        /// DeviceCharacteristicsPath.Path ends.
        /// </summary>
        public string ServiceDirectory => DeviceCharacteristicsPath.Path + "Service";
        public string SessionDirectory
        {
            // Until set here, it is the session folder of the running program (SO_App.Current).
            get => m_sessionDirectory ?? SO_App.Current?.SessionDirectory?.Path;
            set
            {
                // The folder is created before the field is assigned, so a path that cannot be
                // created throws and leaves the previous value in place. An existing folder is
                // accepted as it is.
                Directory.CreateDirectory(value);
                m_sessionDirectory = value;
            }
        }
        #endregion
        #region | Colors |
        public Color StatusLedIdleStateColor { get; set; }
        public Color StatusLedWaitingStateColor { get; set; }
        public Color StatusLedOffStateColor { get; set; }
        public Color StatusLedBusyStateColor { get; set; }
        #endregion
        #region | Ports |
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public byte? ComPortNumber { get; set; } = null;
        #endregion
        #region | Flags |
        /// <summary>
        /// Stores nothing here; every read and write goes through the shared Tools.Settings.
        /// </summary>
        public bool IsGuiEnabled { get => global::Tools.Settings.IsGuiEnabled; set => global::Tools.Settings.IsGuiEnabled = value; }
        #endregion

        #endregion

        #region | Properties | Windows Only |

        /// <summary>
        /// Recomputed on every read from Tools.Settings and narrowed to float.
        /// </summary>
        public float ThinningTolerance => (float)global::Tools.Settings.ThinningTolerance;
        public global::Tools.OutputFormat InternalMeshFormat => global::Tools.Settings.InternalMeshFormat;
            #region | Paths |
        public FolderPath DeviceCharacteristicsPath => global::Tools.Settings.PathToDeviceCharacteristics;
            #endregion
            #region | Flags |
        /// <summary>
        /// Has no setter or initializer in this class, so it reads false.
        /// </summary>
        public bool UseFlexeraLicensing { get; }
            #endregion
        #endregion

    }
}
