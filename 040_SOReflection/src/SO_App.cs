using System;
using System.Reflection;
using System.Security.Principal;
using BelvoVex;

namespace SO_Reflection
{
    /// <summary>
    /// Base of the application kinds; the last one constructed becomes Current.
    /// </summary>
    public abstract class SO_App
    {
        public abstract string Name { get; }

        /// <summary>
        /// Process-wide slot, overwritten by every SO_App constructor and by the setter.
        /// </summary>
        public static SO_App Current { get { return ourInstance; } set { ourInstance = value; } }

        public static FilePath AppPath
        {
            // Depends on an entry assembly; when the process has none, this getter fails.
            get { return new FilePath(Assembly.GetEntryAssembly().Location); }
        }
        public static FolderPath AppDirectory
        {
            get { return new FolderPath(System.AppDomain.CurrentDomain.BaseDirectory); }
        }

        /// <summary>If the program is run by user having administrator privileges.</summary>
        public static bool IsRunningAsAdministrator
        {
            // Any failure while resolving the identity or role is reported as not administrator.
            get
            {
                try
                {
                    WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    return principal.IsInRole(WindowsBuiltInRole.Administrator);
                }
                catch (System.UnauthorizedAccessException) { return false; }
                catch (Exception) { return false; }
			}
        }

        /// <summary>Base constructor</summary>
        protected SO_App(FolderPath workDirectory)
        {
            // Assigned directly, so the work folder is not created here, unlike through the
            // WorkDirectory setter.
            myWorkDirectory = workDirectory;
            mySessionDirectory = null;

            // Registered before SessionDirectory is set, so Current is already this instance if
            // folder creation throws.
            ourInstance = this;

            //out of the box, there is a value to the session directory
            //just in case some code didn't remember to set it up
            //it will eventually be overriden by the session open
            //but at least, the user has the opportunity to call methods
            //that are informed of the session directory before the client
            //code provides with the actual session directory
            SessionDirectory = new FolderPath(System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"3D-Scanner",
                @"Sessions",
				DateTime.Now.ToString("yyyyMMdd_HHmmss_fff")));
		}

		/// <summary>
		/// Setting a non-null path creates the folder first; null is stored without touching the
		/// disk.
		/// </summary>
		public FolderPath WorkDirectory
        {
            get { return myWorkDirectory; }
            set
            {
                if ((FolderPath)null != value && !value.FolderExists())
                    System.IO.Directory.CreateDirectory(value.Path);
                myWorkDirectory = value;
            }
        }
		/// <summary>
		/// Same rule as WorkDirectory: a non-null folder is created if absent before being stored.
		/// </summary>
		public FolderPath SessionDirectory
        {
            get { return mySessionDirectory; }
            set
            {
                if ((FolderPath)null != value && !value.FolderExists())
                    System.IO.Directory.CreateDirectory(value.Path);
                mySessionDirectory = value;
            }
        }

        /// <summary>
        /// Shared by every subclass; holds the last instance constructed or assigned.
        /// </summary>
        protected static SO_App ourInstance;

        private FolderPath myWorkDirectory;
        private FolderPath mySessionDirectory;
	}
}
