/*
 * Builds a sorted list of installed products for a product identifier by querying several driver
 * installer packages and tracing what was found. SDK packages are checked for a component of the
 * product. If no SDK is installed, or an SDK lacks the component, the transport-layer packages are
 * queried instead. The default product also gets the current installation appended. SpecialFolders
 * resolves shell folder paths through shell32.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

/// <summary>
/// Collects the products installed for a product family
/// </summary>
public static class InstalledProductLocator {
	#region // Methods
	/// <summary>
	/// Only the name lookup feeds the trace messages. The returned array is newest version first.
	/// </summary>
	public static InstalledProduct[] GetInstalledProducts( Guid productId ) {
		string productName = ProductCatalog.GetName( productId );
		List<InstalledProduct> products = new List<InstalledProduct>();

		products.AddRange( DriverInstaller.UniversalPackage.GetInstalledProducts( productId ) );
		products.AddRange( LegacyPackage.GetInstalledProducts( productId ) );
		products.AddRange( DriverInstaller.FirePackage.GetInstalledProducts( productId ) );

		// Taken after the first three packages, so the found/not-found trace below reflects only
		// what the SDK or transport-layer step added.
		int initialCount = products.Count;
		InstalledProduct[] sdks = DriverInstaller.FentenixSdk.GetInstalledProducts( productId );
		if (sdks.Length > 0) {
			foreach (InstalledProduct sdk in sdks) {
				ProductComponent component = sdk.FindComponent( productId );
				if (null != component) {
					products.Add( sdk );
					Trace.WriteLine( string.Format( ResourcesText.SdkComponentFoundFmt, productName, sdk ) );
				} else {
					Trace.WriteLine( string.Format( ResourcesText.SdkComponentMissingFmt, productName, sdk ) );
					products.AddRange( DriverInstaller.FireGrabTL.GetInstalledProducts( productId ) );
					products.AddRange( DriverInstaller.GigETL.GetInstalledProducts( productId ) );
					products.AddRange( DriverInstaller.UsbTL.GetInstalledProducts( productId ) );
				}
			}
		} else {
			Trace.WriteLine( string.Format( ResourcesText.SdkNotInstalledFmt, productName ) );
			products.AddRange( DriverInstaller.FireGrabTL.GetInstalledProducts( productId ) );
			products.AddRange( DriverInstaller.GigETL.GetInstalledProducts( productId ) );
			products.AddRange( DriverInstaller.UsbTL.GetInstalledProducts( productId ) );
		}

		if (initialCount < products.Count) {
			Trace.WriteLine( string.Format( ResourcesText.ProductsFoundFmt, productName ) );
		} else {
			Trace.WriteLine( string.Format( ResourcesText.NoProductsFoundFmt, productName ) );
		}

		// A failure to build the current installation is traced and swallowed, so the products
		// gathered so far are still returned.
		if (productId == KnownProducts.Default) {
			try {
				CurrentInstallation installation = new CurrentInstallation();
				products.Add( installation );
			} catch (Exception ex) {
				Trace.WriteLine( ex.ToString() );
			}
		}

		products.Sort( CompareByVersionDescending );
		return products.ToArray();
	}

	/// <summary>
	/// Sort comparison that puts higher versions first. A null second item sorts after the first.
	/// Example: first = 1.5 and second = 2.0 gives 2.0.CompareTo(1.5) &gt; 0, so 2.0 is placed
	/// before 1.5.
	/// </summary>
	private static int CompareByVersionDescending( InstalledProduct first, InstalledProduct second ) {
		if (( null == first ) && ( null == second )) {
			return 0;
		}
		if (null == second) {
			return -1;
		}
		return second.GetVersion().CompareTo( first.GetVersion() );
	}
	#endregion

	#region // Types defenition
	/// <summary>
	/// Stores the product name together with its version
	/// </summary>
	private struct ProductIdentity {
		private string name;
		private Version version;

		/// <summary>
		/// Creates new instance of ProductIdentity
		/// </summary>
		/// <param name="name">Name of the product</param>
		/// <param name="version">Version of the product</param>
		public ProductIdentity( string name, Version version ) : this() {
			this.SetName( name );
			this.SetVersion( version );
		}

		/// <summary>
		/// Gets the name of the product
		/// </summary>
		public string GetName() {
			return this.name;
		}

		private void SetName( string value ) {
			this.name = value;
		}

		/// <summary>
		/// Gets the version of the product
		/// </summary>
		public Version GetVersion() {
			return this.version;
		}

		private void SetVersion( Version value ) {
			this.version = value;
		}
	}
	#endregion
}

/// <summary>
/// Static wrapper for SpecialFolder calls
/// </summary>
public static class SpecialFolders {
	#region // SDK calls
	/// <summary>
	/// Native shell call that fills the buffer with the folder path and returns false when the
	/// folder cannot be resolved.
	/// </summary>
	[System.Runtime.InteropServices.DllImport( "shell32.dll" )]
	private static extern bool SHGetSpecialFolderPath( IntPtr hwndOwner,
		[System.Runtime.InteropServices.Out] System.Text.StringBuilder lpszPath, int nFolder, bool fCreate );
	#endregion

	#region // Types defenition
	/// <summary>
	/// Values are passed unchanged as the native folder identifier. MyDocuments and Personal share
	/// one value, so converting that value to text can show either name.
	/// </summary>
	public enum SpecialFolder : int {
		Desktop = 0,
		Internet = 1,
		Programs = 2,
		Controls = 3,
		Printers = 4,
		Personal = 5,
		Favorites = 6,
		Startup = 7,
		Recent = 8,
		Sendto = 9,
		Bitbucket = 10,
		Startmenu = 11,
		MyDocuments = 5, // Personal
		MyMusic = 13,
		MyVideo = 14,
		DesktopDirectory = 16,
		Drives = 17,
		Network = 18,
		NetHood = 19,
		Fonts = 20,
		Templates = 21,
		Common_Startmenu = 22,
		Common_Programs = 23,
		Common_Startup = 24,
		Common_Desktopdirectory = 25,
		AppData = 26,
		PrintHood = 27,
		Local_AppData = 28,
		AltStartup = 29,
		Common_AltStartup = 30,
		Common_Favorites = 31,
		Internet_Cache = 32,
		Cookies = 33,
		History = 34,
		Common_AppData = 35,
		Windows = 36,
		System = 37,
		Program_Files = 38,
		MyPictures = 39,
		Profile = 40,
		System_x86 = 41,
		Program_Files_x86 = 42,
		Program_Files_Common = 43,
		Program_Files_Common_x86 = 44,
		Common_Templates = 45,
		Common_Documents = 46,
		Common_AdminTools = 47,
		AdminTools = 48,
		Connections = 49,
		Common_Music = 53,
		Common_Pictures = 54,
		Common_Video = 55,
		Resources = 56,
		Resources_Localized = 57,
		Common_Oem_Links = 58,
		CdBurn_Area = 59,
		ComputersNearMe = 61
	}
	#endregion

	#region // Methods
	/// <summary>
	/// The buffer holds 260 characters, the classic Windows path limit. fCreate is false, so a
	/// missing folder is reported rather than created, and a false result becomes an exception
	/// naming the folder and its number.
	/// </summary>
	public static string GetSpecialFolderPath( SpecialFolders.SpecialFolder folder ) {
		var sb = new StringBuilder( 260 );
		if (false == SHGetSpecialFolderPath( IntPtr.Zero, sb, (int)folder, false )) {
			throw new Exception( string.Format( ResourcesUI.SpecialFolderNotFoundFmt, folder, (int)folder ) );
		}

		return sb.ToString();
	}
	#endregion
}
