/*
 * Wraps one named setting whose value is held in memory, in the registry under
 * HKEY_CURRENT_USER\SOFTWARE, or as an attribute of an element in a shared XmlDocument, as the
 * Type flags choose. Reads go through GetRawValue, which serves the in-memory value first and
 * otherwise falls through to GetRawValueExtern for registry or XML. Writes go through SetRawValue,
 * which stores in memory when WriteIntern is set and otherwise writes out. The static fields are
 * shared by every key: the loaded XmlDoc, the optional AttributeName override, the MainKey opened
 * and closed around each registry access, LastNamedKey, and a mask of locked features that blocks
 * writes. LoadXmlDocument has to run before any XML-backed key is constructed, because Init reads
 * or creates the key's element in the constructor.
 */
namespace Tools
{
	using System;
	using System.Xml;
	using Microsoft.Win32;
	using SO.Resources;
    using BelvoVex;
    
	public class NamedKey : IDisposable
	{
        public static NamedKey LastKey { get { return LastNamedKey; } }
        /// <summary>
        /// When not null, this attribute name is tried first, ignoring case, before the standard
        /// "Value" attribute, both when reading and when writing XML.
        /// </summary>
        public static string AttributeName = null;
        public static RegistryKey MainKey = null;
        /// <summary>
        /// Set to the key that last read or wrote through any path, and exposed through LastKey.
        /// </summary>
        public static NamedKey LastNamedKey = null;
        public static XmlDocument XmlDoc = null;
        /// <summary>
        /// Mask of features that are still locked. It starts with all 32 bits set, and
        /// setFeatureStatus clears a bit when it gets a valid unlock code. Writes to a key whose
        /// feature lock shares a bit with this mask are dropped.
        /// </summary>
        static private uint iLocked = 0xffffffff;

        /// <summary>
        /// Fixed key for feature bit 1. PGDK.getRI returns the same number, so a code made by
        /// PGDK.doRI decodes here.
        /// </summary>
        static int getRI()
        {
            return 71031937;
        }
        /// <summary>
        /// Key for feature bit 256. The tick count read first is overwritten, so the result does
        /// not depend on time and equals PGDK.getPgD.
        /// </summary>
        static int getPgD()
        {
            int i = System.Environment.TickCount / 3;
            i = 52000;
            i += 500 * i;
            return i + 7;
        }

        /// <summary>
        /// Unlocks one feature bit when unlock XOR the feature's key gives a tick count from at
        /// most 200 ms before this call, as PGDK.doRI or doPgD produce when they are called just
        /// beforehand. Example: a code made at tick 1000 and checked at tick 1150 gives toGo 150
        /// and unlocks; checked at tick 1300 it gives 300 and the bit stays set.
        /// </summary>
        public static void setFeatureStatus(uint featureLock, int unlock)
        {
			int iTemp;
            // The tick count is read before the switch and the sleep, so the 20 ms sleep does not
            // use up any of the 200 ms window.
            int iMsp= Environment.TickCount;
            // Nothing is done for a zero lock or for a feature that is already unlocked.
            if ((featureLock == 0) || ((iLocked & featureLock) == 0))
                return;
			// Static re-entrancy flag: a second call made while one is in its 20 ms sleep returns
			// at once without any check.
			if (setFeatureStatus_bUnlocking==true)
				return;
			setFeatureStatus_bUnlocking = true;			
            switch (featureLock)
            {
                case 1  : iTemp = getRI  (); break;
				case 256: iTemp = getPgD(); break;
                // Lock values other than 1 and 256 get key 0, so for them unlock must itself be a
                // tick count from the last 200 ms.
                default: iTemp=0; break;
            }
            int toGo = iMsp - (unlock ^ iTemp);
            bool ok = ((toGo >= 0 && toGo <= 200));
			System.Threading.Thread.Sleep(20);
			setFeatureStatus_bUnlocking = false;
            if (ok == true)
                iLocked &= (~featureLock);
        }

		/*
		 * KONVERTIERUNGS-Strategie:
		 * 
		 * reading:
		 * xml -> default -> c#
		 * convert to CSType
		 * write to NamedKey
		 * 
		 * writing:
		 * convert CSType to default
		 * set default to xml (first->convert to string!)
		 */
        //falls true/false in xml als string reinkommt:
        public static string ToNumTypeString(object value)
        {
            // Maps the strings "true" and "false", in any case, to "1" and "0" so that XML
            // booleans can feed the numeric converters. Other strings pass through unchanged, and
            // a value that is not a string makes the cast below throw.
            if (value == null)
                return null;
            var s = (string)value;
            if (s.ToUpperInvariant().Equals("FALSE"))
            {
                return "0";
            }
            else if (s.ToUpperInvariant().Equals("TRUE"))
            {
                return "1";
            }
            return s;
        }        
        //------------------GET-:
		public static string       TO_TYPE_STRING( object value ){return (string)value;}
        /// <summary>
        /// Runs through ToNumTypeString, so the text "true" reads as 1 here.
        /// </summary>
        public static int          TO_TYPE_INT   ( object value ){return Convert.ToInt32(ToNumTypeString(value));}     
        /// <summary>
        /// Only the text "true", in any case, is true; "1" or "yes" give false, and a null value
        /// throws on the upper-casing.
        /// </summary>
        public static bool         TO_TYPE_BOOL  ( object value ){return ((string)value).ToUpperInvariant().Equals("TRUE");}
        public static double       TO_TYPE_DOUBLE( object value ){return TConvert.ToDoubleCheck(ToNumTypeString(value));}
        public static float        TO_TYPE_FLOAT ( object value ){return (float)TConvert.ToDoubleCheck(ToNumTypeString(value));}	
        //------------------SET-:
		public static string       FROM_TYPE_STRING( string value ){ return value;}
        public static string       FROM_TYPE_INT( int value ){ return Convert.ToString(value);}
        /// <summary>
        /// Writes lower-case "true" or "false", which both TO_TYPE_BOOL and ToNumTypeString read
        /// back.
        /// </summary>
        public static string       FROM_TYPE_BOOL( bool value ){ return ( value ? "true": "false" );}
        public static string       FROM_TYPE_DOUBLE( double value ){ return TConvert.ToString(value);}
        public static string       FROM_TYPE_FLOAT( float value ){ return TConvert.ToString(value);}
		
        static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;
		/// <summary>
		/// Flags that choose where a key reads and writes. The combined members set both the read
		/// bit and the write bit, for example Xml is 4 + 64 = 68. Reads test ReadRegistry before
		/// ReadXml, so the registry wins when both are set.
		/// </summary>
		public enum Type
		{
			None			=  0,
			ReadIntern		=  1,
			ReadRegistry	=  2,
			ReadXml			=  4,
			WriteIntern		= 16,
			WriteRegistry	= 32,
			WriteXml		= 64,
			Intern			= ReadIntern + WriteIntern,
			Registry		= ReadRegistry + WriteRegistry,
			Xml				= ReadXml + WriteXml
		}
		/// <summary>
		/// Opens or creates ParentKey\SOFTWARE\KeyName with write access. Each registry failure
		/// becomes an SO.Logging.soException whose text names the key path.
		/// </summary>
		public static RegistryKey OpenSubKey ( string KeyName, RegistryKey ParentKey )
		{
			string msg,errorMessageTemplate;
            // Holds the name used in the error text: "SOFTWARE" while that key is being opened,
            // then KeyName once the subkey search is done.
            string userName = "SOFTWARE";
			try
			{
				RegistryKey rSoftwareKey = ParentKey.OpenSubKey( userName, true );
				bool found = false;
				// An exact, case-sensitive match over the subkey names decides between opening the
				// key and creating it.
				for (System.Collections.IEnumerator  enumerator = rSoftwareKey.GetSubKeyNames().GetEnumerator();enumerator.MoveNext();)
				{
					if (KeyName.Equals(enumerator.Current.ToString()))
					{
						found = true;
						break;
					}
				}
				userName =KeyName;
				// A key that is found is opened writable, and a missing key is created, which also
				// returns it open for writing.
				return found ? rSoftwareKey.OpenSubKey(KeyName, true) : rSoftwareKey.CreateSubKey(KeyName);
			}
			catch (ArgumentNullException)
			{
				msg=s_resources.RegExeptArgument;
			}
			catch (ArgumentException)
			{
				msg=s_resources.RegExeptArgument;
			}
			catch (ObjectDisposedException)
			{
				msg=s_resources.RegObjectDisposed;
			}
			catch (System.Security.SecurityException)
			{
				msg=s_resources.RegSecurity;
			}
			catch (UnauthorizedAccessException)
			{
				msg=s_resources.RegUnauthorizedAccess;
			}
			catch (InvalidOperationException)
			{
				msg=s_resources.RegInvalidOperation;
			}			
			// The resource text is a format string whose {0} gets the path, for example
			// "HKEY_CURRENT_USER/SOFTWARE" when the SOFTWARE key itself failed.
			errorMessageTemplate=string.Format(msg,((ParentKey!=null)?(ParentKey.Name+"/"):"")+userName);
			throw new SO.Logging.soException(SO.Logging.LogLevel.Error, errorMessageTemplate);
		  
		}
		        
        /// <summary>
        /// Sets the shared MainKey. Every registry read and write opens it with the default name
        /// and closes it again afterwards.
        /// </summary>
        public static void OpenMainKey(string keyname)
        {
            MainKey = OpenSubKey(keyname, Registry.CurrentUser);
        }
        
        //Hauptmethode
        public static void OpenMainKey( )
        {
            OpenMainKey( "3D-Scanner" );
        }       
        
        /// <summary>
        /// Does nothing when no main key is open, and clears the field so that a second call has no
        /// effect.
        /// </summary>
        public static void CloseMainKey()
        {
            if ( MainKey != null )
            {
                MainKey.Close();
                MainKey = null;
            }
        }
		
        /// <summary>
        /// Replaces the shared XmlDoc. On a null path it stays null, and when loading fails it is
        /// set back to null before the exception is rethrown, so no half-loaded document is kept.
        /// </summary>
        public static void LoadXmlDocument( FilePath pathToFile )
        {
            XmlDoc=null;
            if (pathToFile == (FilePath) null)
                return;
            try
            {
                XmlDoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                XmlDoc.XmlResolver = null;
                XmlDoc.Load(pathToFile.Path);
            }
            catch (Exception)
            {
                XmlDoc=null;
                throw;
            }
        }

		private Type      myType;
		/// <summary>
		/// Slash-separated path of elements under which the key's element is searched as a
		/// descendant; Init trims it.
		/// </summary>
		private string    myPathToXmlDescendentSearch;
        private RegistryKey myKey;
		private string    myName;
		/// <summary>
		/// Default value. It is written to the registry or XML when the stored value is missing,
		/// and its items stand in for items the stored list lacks.
		/// </summary>
		private object    myDefValue;

		/// <summary>
		/// Feature bits that must be cleared in iLocked before writes take effect; zero means
		/// writes are never blocked.
		/// </summary>
		private uint      myFeatureLock;
	    private object myValue;	// wert intern
	    /// <summary>
	    /// When true, reading a missing XML element returns a non-null default and writing returns
	    /// false, where other keys throw. In Init a failed read is then rethrown instead of
	    /// creating the element.
	    /// </summary>
	    private bool myCanMiss;	// entfaellt, dann default
        
        static readonly string StandardAttributeName = "Value";
        /// <summary>
        /// Guards setFeatureStatus against a second call made while one is sleeping.
        /// </summary>
        private static bool setFeatureStatus_bUnlocking = false;

		/// <summary>
		/// The int type is cast to Type. Init then reads the XML value at once when ReadXml is set,
		/// which needs XmlDoc to be loaded.
		/// </summary>
		public NamedKey( int t, string path, RegistryKey k, string name, object def ) 
        {
			myType = (Type)t;
			myPathToXmlDescendentSearch = path;
			myKey = k;
			myName = name;
			myDefValue = def;
			myValue = null;
            myFeatureLock = 0;
            myCanMiss = false;
			Init( k );
		}  
        
		public NamedKey( int t, string path, RegistryKey k, string name, object def, bool canmiss ) 
        {
			myType = (Type)t;
			myPathToXmlDescendentSearch = path;
			myKey = k;
			myName = name;
			myDefValue = def;
			myValue = null;

            myFeatureLock = 0;
            myCanMiss = canmiss;
			
			Init( k );
		}

		/// <summary>
		/// A key without a registry key of its own, as SystemSettings declares them.
		/// </summary>
		public NamedKey( Type t, string path, string name, object def, bool canmiss )
			: this( (int)t, path, null, name, def, canmiss )
		{
		}

		/// <summary>
		/// Key held only in memory. It starts with its default and, having no registry or XML bits,
		/// never reaches external storage, so a null value reads as null.
		/// </summary>
		public NamedKey( string name, object def ) 
        {
			myType = Type.Intern;
			myPathToXmlDescendentSearch = null;
			myKey          = null;
			myName         = name;
			myDefValue     = def;
			myValue        = myDefValue;

            myFeatureLock = 0;
            myCanMiss = false;
		}  

		/// <summary>
		/// Like the key above, but writes are dropped while any bit of the lock is still set in
		/// iLocked.
		/// </summary>
		public NamedKey( string name, object def, uint @lock ) 
        {
			myType = Type.Intern;
			myPathToXmlDescendentSearch = null;
			myKey          = null;
			myName         = name;
			myDefValue     = def;
			myValue        = myDefValue;
            
            myFeatureLock  = @lock;
            myCanMiss = false;
		}

        /// <summary>
        /// Closes only this key's own registry handle; the static MainKey is opened and closed
        /// separately.
        /// </summary>
        public void Dispose()
        {
            if ( myKey != null )
            {
                myKey.Close();
            }
        }  

        /// <summary>
        /// Trims path and name, then reads the value once so that a missing XML element is found at
        /// construction. If that read throws and the key may not miss, the element is created under
        /// its path with a Value attribute holding the default. If the key may miss, the exception
        /// goes to the caller.
        /// </summary>
        public void Init( RegistryKey key )
        {            
            myPathToXmlDescendentSearch = (myPathToXmlDescendentSearch!=null)?myPathToXmlDescendentSearch.Trim():null;
            myName = (myName!=null)?myName.Trim():null;
			try
			{
                if ( ( myType & Type.ReadXml ) != Type.None )
				{
					// This goes through the full read path. For a ReadIntern key, myValue is still
					// null here, so the read falls through to external storage.
					GetValue();
				}
			}
			catch (Exception)
			{
                if ( myCanMiss )
                    throw;                
                // CreateXmlNode returns null for an empty path or on failure, and AppendChild then
                // throws out of the constructor.
                var eParent = this.CreateXmlNode( myPathToXmlDescendentSearch );
                var eChild = XmlDoc.CreateElement( myName );
                eParent.AppendChild( eChild );
                // The attribute is always named "Value", not AttributeName, and the default is
                // cast to string, so a default that is not a string throws here.
                this.CreateAttribute( eChild, "Value", (string)myDefValue );
                this.myValue = myDefValue;
			}
        }
        public string Name
        {
            get
            {
				return myName;
            }
        }
        
        /// <summary>
        /// Builds an XPath such as "descendant::Scanner/Camera/Gain" from the path "Scanner/Camera"
        /// and the name "Gain". A slash is added only when the path lacks one, and all spaces are
        /// removed. An empty path makes Substring throw.
        /// </summary>
        public string GetDescendantElementSearchPath()
		{
			return ("descendant::"+myPathToXmlDescendentSearch+((myPathToXmlDescendentSearch.Substring(myPathToXmlDescendentSearch.Length-1,1).Equals("/"))?"":"/")+myName).Replace(" ","");
		}
        
		/// <summary>
		/// Appends a new attribute and stores a null value as empty text. Returns false for a null
		/// element, an empty name or any exception.
		/// </summary>
		public bool CreateAttribute( XmlNode el, string attr, string value )
		{
			var ok = true;
			if ( el == null ) return false;
			if ( attr == null || attr.Length == 0 ) return false;
			try
			{
				var At = XmlDoc.CreateAttribute( attr );
                At.Value    = ( value != null ) ? value : "";
				el.Attributes.Append( At );
			}
			catch ( Exception )
			{
				ok = false;
			}
			return ok;
		}
		
        /// <summary>
        /// Returns the element at the path and builds any steps that are missing. For "A/B/C" it
        /// checks "A", then "A/B", then "A/B/C". It reuses each element it finds, and otherwise
        /// appends a new element under the last one found. Returns null for an empty path or any
        /// exception.
        /// </summary>
        public XmlNode CreateXmlNode( string path )
		{
			if ( path == null || path.Length == 0 )
				return null;
			
			try
			{
				var docElem = XmlDoc.DocumentElement;
				// Returns at once when the whole path already exists.
				var xmlNode = docElem.SelectSingleNode(XmlInterface.getElementSearchPath(path));
				if( xmlNode != null ) 
					return xmlNode;

				var subNodes = path.Split('/');
				var beforeNode = (XmlNode)docElem;
                //wir gehen die tags im pfad von oben nach unten durch und prüfen es alle "tags" schon
                //vorhanden sind oder bilden einen fehlenden
				var tmpPath = "";
				for ( var i=0; i<subNodes.Length; i++ )
				{
                    tmpPath += subNodes[i];
					xmlNode = docElem.SelectSingleNode(XmlInterface.getElementSearchPath(tmpPath));
				    if ( xmlNode != null )				
						beforeNode = xmlNode;
					else
					{
                        var newNode = (XmlElement)XmlDoc.CreateElement( subNodes[i] );
						beforeNode.AppendChild( newNode );
						// Selects the new element again by its path, so the next segment is added
						// under it.
						beforeNode = (XmlNode) docElem.SelectSingleNode(XmlInterface.getElementSearchPath(tmpPath));
					}
                    tmpPath += "/";
				} //.end for

				return beforeNode;
			}
			catch ( Exception )
			{
				return null;
			}
		}
		
        public XmlNode CreateXmlNode()
		{
			return CreateXmlNode(myPathToXmlDescendentSearch);
		}
		
        public bool CreateAttribute( string attrname, string value )
		{
			return CreateAttribute( CreateXmlNode(), attrname, value );
		}

        /// <summary>
        /// Finds the key's element by its descendant path and returns that element's attributes.
        /// Returns null when no document is loaded, no element matches or the search throws.
        /// </summary>
        public XmlAttributeCollection GetXmlAttributeCollection()
        { 
            try
            {
                if( XmlDoc != null)
                {
                    var docElem = XmlDoc.DocumentElement;
                    XmlNode xmlNode = docElem.SelectSingleNode(
                        this.GetDescendantElementSearchPath());
                    if (xmlNode != null)
                    {
                        return xmlNode.Attributes;
                    }
                }
            }
            catch { return null; }
            return null;
        }

		//Konvertierung erfolgte schon vom Aufrufer..:
		//ist val = "TRUE" muss es als "1" reinkommen
		public bool SetValueInXmlDocument( object val )
		{
			// Writes into the first attribute that matches AttributeName, if one is set, and
			// otherwise into the "Value" attribute, both compared ignoring case; no attribute is
			// ever created. When neither exists, a key that may miss returns false, and any other
			// key logs the problem and throws soException.
			try
			{
		        var atts = this.GetXmlAttributeCollection();
				if (atts != null)
				{
					if (AttributeName != null)
					{
						for (var i = 0; i < atts.Count; i++)
						{
							if (atts[i].Name.ToUpperInvariant().Equals(AttributeName.ToUpperInvariant()))
							{
								atts[i].Value = (string)val; return true;
							}
						}
					}
					for (var i = 0; i < atts.Count; i++)
					{
						if (atts[i].Name.ToUpperInvariant().Equals(NamedKey.StandardAttributeName.ToUpperInvariant()))
						{
							atts[i].Value = (string)val; return true;
						}
					}
				}
			}
			catch { }
			
			if (this.myCanMiss == false)
            {
                var sEr = string.Format("NoXmlElement: {0}",myPathToXmlDescendentSearch+myName);
                Logger.GetLogger("Activity").Error(sEr);
                throw new SO.Logging.soException(SO.Logging.LogLevel.Error, sEr);
            }
			return false;
		}

	    /// <summary>
	    /// Reads in the same attribute order as SetValueInXmlDocument. A missing element or
	    /// attribute yields the default only when the key may miss and the default is not null;
	    /// otherwise the method logs and throws.
	    /// </summary>
	    public object GetValueInXmlDocument( )
        {
            try
            {
                var atts = GetXmlAttributeCollection();
                if( atts != null)
                {                   
                    if ( AttributeName != null )
                    {
                       for (var i = 0; i < atts.Count; i++)
                       {                            
                            if ( atts[i].Name.ToUpperInvariant().Equals (AttributeName.ToUpperInvariant()) )
                            { 
                                return atts[i].Value;                  
                            }
                        }
                    }
                   for (var i = 0; i < atts.Count; i++)
                   {                            
                        if ( atts[i].Name.ToUpperInvariant().Equals (NamedKey.StandardAttributeName.ToUpperInvariant()) )
                        { 
                            return atts[i].Value;                  
                        }
                    }
                }
            }
            catch { }
			
            // wer nicht mag, hat gewonnen...
			if (myCanMiss == true && myDefValue != null)
				return myDefValue;

			string s = string.Format("NoXmlElement: {0}", myPathToXmlDescendentSearch + myName);
			Logger.GetLogger("Activity").Error(s);
			throw new SO.Logging.soException(SO.Logging.LogLevel.Error, s);
		}
		
		/// <summary>
		/// Reads from the registry when ReadRegistry is set, otherwise from XML when ReadXml is
		/// set, and otherwise returns null.
		/// </summary>
		public object GetRawValueExtern()
		{
			object val = null;
			if ( ( myType & Type.ReadRegistry ) != 0 )
			{
                LastNamedKey = this;  
				string errorMessageTemplate = null;
				try
				{
					// The shared MainKey is opened and closed around the read, but the value
					// itself comes from myKey.
					OpenMainKey();
					if( myKey != null)
					{
						val = myKey.GetValue(myName);
						// A registry value that is missing is written with the default, so the
						// next read finds it.
						if(val == null && myDefValue!=null)
						{
							myKey.SetValue(myName, myDefValue);
							val = myDefValue;
						}
					}
					CloseMainKey();
				}
				catch (ArgumentNullException)
				{
					errorMessageTemplate = s_resources.RegExeptArgument;
				}
				catch (ArgumentException)
				{
					errorMessageTemplate = s_resources.RegExeptArgument;
				}
				catch (ObjectDisposedException)
				{
					errorMessageTemplate = s_resources.RegObjectDisposed;
				}
				catch (System.Security.SecurityException)
				{
					errorMessageTemplate = s_resources.RegSecurity;
				}
				catch (UnauthorizedAccessException)
				{
					errorMessageTemplate = s_resources.RegUnauthorizedAccess;
				}
				catch (InvalidOperationException)
				{
					errorMessageTemplate = s_resources.RegInvalidOperation;
				}
				
				// Registry errors are thrown again as soException with the key name filled into
				// the resource text. Exception types other than these six are not caught.
				if ( (errorMessageTemplate!=null) && (errorMessageTemplate.Length >0 ))
					throw new SO.Logging.soException( SO.Logging.LogLevel.Error, string.Format(errorMessageTemplate,this.myName));

			}
			else if ( ( myType & Type.ReadXml ) != Type.None )
			{
                LastNamedKey = this;                            
				val = GetValueInXmlDocument( );
			}
			return val;
		}
		
		public void SetRawValueExtern( object val )
		{
		    //val ist schon konvertiert
            if ((NamedKey.iLocked & myFeatureLock) != 0)
                return;
			// When both flags are set, the value goes to the registry first and then to XML.
			if ( ( myType & Type.WriteRegistry ) != 0 ) 
			{
                LastNamedKey = this;  
				string errorMessageTemplate = null;
				try
				{
					OpenMainKey();
					myKey.SetValue(myName, val);
					CloseMainKey();
				}
				catch (ArgumentNullException)
				{
					errorMessageTemplate = s_resources.RegExeptArgument;
				}
				catch (ArgumentException)
				{
					errorMessageTemplate = s_resources.RegExeptArgument;
				}
				catch (ObjectDisposedException)
				{
					errorMessageTemplate = s_resources.RegObjectDisposed;
				}
				catch (System.Security.SecurityException)
				{
					errorMessageTemplate = s_resources.RegSecurity;
				}
				catch (UnauthorizedAccessException)
				{
					errorMessageTemplate = s_resources.RegUnauthorizedAccess;
				}
				catch (InvalidOperationException)
				{
					errorMessageTemplate = s_resources.RegInvalidOperation;
				}
				if ( (errorMessageTemplate!=null) && (errorMessageTemplate.Length >0 ))
					throw new SO.Logging.soException (SO.Logging.LogLevel.Error, string.Format(errorMessageTemplate,this.myName));
			}
			if ( ( myType & Type.WriteXml ) != 0 )
			{
                LastNamedKey = this;                
				SetValueInXmlDocument( val );
			}
		}

		//ab hier die interne namekey-funktionalität bool<->true<:>false ist hier nicht mehr notwendig

		public object GetRawValue()
		{
			// Uses the in-memory value first when ReadIntern is set. A null there, or a key
			// without ReadIntern, falls through to the external read.
			object val = null;
			if ( ( myType & Type.ReadIntern ) != 0 ) //intern steht vor extern
			{
                LastNamedKey = this;                                
                val = myValue;
			}
			if( val == null )
				val = GetRawValueExtern( );
			return  val;
		}
		
		public void SetRawValue( object val )
		{			
            // Writes for a locked feature are dropped without notice. With WriteIntern set, only
            // the in-memory value changes, and registry and XML are not written even if their bits
            // are set.
            if ((NamedKey.iLocked & myFeatureLock) != 0)
                return;
			if ( ( myType & Type.WriteIntern ) != 0 ) //intern steht vor extern
			{
                LastNamedKey = this;                
                myValue = val;
			}else
				SetRawValueExtern( val );
		}

        public object RawValue
        {
            get
            {
                return this.GetRawValue();
            }
            set
            {
                this.SetRawValue(value);
            }
        }

        public object RawValueExtern
        {
            get
            {
                return this.GetRawValueExtern();
            }
            set
            {
                this.SetRawValueExtern(value);
            }
        }
		
        //value soll ein string sein
        public string get_ValueExternItem( int i )
		{
			// Treats the stored text as a list that TConvert splits and returns item i. When
			// get_Split gives null for the stored text, item i of the default is returned instead.
			var val = TConvert.get_Split((string)RawValueExtern, i );
			return (val==null)?TConvert.get_Split((string)myDefValue, i ):val;
		}
		
		public void set_ValueExternItem( int i, string value )
		{
			// Reads the whole string, replaces item i and writes the whole string back.
			var temp = (string)RawValueExtern;
			TConvert.set_Split( ref temp, i, value );
			RawValueExtern = temp;
		}

        public string ValueExtern
        {
			get
            {
				return (string)RawValueExtern;
            }
            set
            {
				RawValueExtern=value;
            }
        }
        public int ValueItemCount
        {
            get
            {
				// Counts the items of the value as RawValue reads it, so an in-memory value takes
				// priority over external storage.
				return TConvert.GetSplitItemCount((string)RawValue);
            }
        }
		
        public string get_ValueItem( int i )
		{
			var val = TConvert.get_Split( (string)RawValue, i );
			return (val==null)?TConvert.get_Split((string)myDefValue, i ):val;
		}
		
		public void set_ValueItem( int i, string value )
		{
			var temp = (string)RawValue;
			TConvert.set_Split( ref temp, i, value );
			RawValue = temp;
		}
		
        public string Value
        {
			get
            {
				return (string)RawValue;
            }
            set
            {
				RawValue = value;
            }
        }
        
        public Object  GetValue()
		{
			return Value;
		}
		
        public void SetValue( Object val )
		{
			// A value that is not a string throws on this cast.
			Value = (string)val;
		}
        
        public override String ToString()
		{
			return Value;
        }

        public double ToDouble()
        {
            return TConvert.ToDoubleCheck(ToString());
        }
       
        public double ToInt32()
        {
            // Parses with Convert, so unlike TO_TYPE_INT the text "true" is not accepted here.
            return Convert.ToInt32( ToString() );
        }
        
        public double ToInt16()
        {
            return Convert.ToInt16( ToString() );
        }
       
        public bool ToBool()
        {
            // Same rule as TO_TYPE_BOOL: only the text "true", in any case, gives true.
            return ToString().ToUpperInvariant().Equals("TRUE");
        }
	}

}
