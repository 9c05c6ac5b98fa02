using System;
using System.Collections;
using System.Xml;

using BelvoVex;
using SO.Resources;
using MelbeRix;

namespace Tools {
  /// <summary>
  /// The Position4Wippe class die Positionen bestimmter Wippe mit ihrer Hauptachse.
  /// </summary>
  public class Position4Wippe {

    public int Wippe;    //vertikale Achse.
    public int[] Haupt;  //Liste der Hauptachse.
    public int Count;
    //-----------------------
    //Hilfsfunktion
    public static int getValue(String str, ref int pos) {
      int value;
      try {
        int p = (int) str.IndexOf(";", pos);
        if(p >= 0) value = Convert.ToInt16(str.Substring(pos, p - pos));
        else value = Convert.ToInt16(str.Substring(pos));
        pos = p;
        } 
      	catch(FormatException)           { throw new SO.Logging.soException(SO.Logging.LogLevel.Error, "FormatException"); }
      	catch(OverflowException)         { throw new SO.Logging.soException(SO.Logging.LogLevel.Error, "OverflowException"); }
      return value;
    }
    //Konstruktor(Initialisieren)
    public Position4Wippe(int w, int len, ref String haupt) {
      // Starts at -1 so the pre-increment in the loop reads the first value from index 0.
      int pos = -1;
      Haupt = new int[len]; //Position der Hauptachse   
      Wippe = w;
      Count = len;
      for(int i = 0; i< len; i++) {
        pos++;
        Haupt[i] = getValue(haupt, ref pos);     
      }
      // Drops the consumed values and their trailing ';' so the next Position4Wippe reads from the
      // front of the shared string. If the last read hit the end, pos is -1 and Substring(0) keeps
      // the whole string.
      haupt = haupt.Substring(pos+1); 
    }
  } //end of Position4Wippe

  /// <summary>
  /// Fur jede Strategie, wird ein Object vom diese Klasse erstellt.
  /// </summary>
  public class Strategy : IDisposable {
    public String Name;              //Name der Strategie
    public ArrayList WippeList;      //aktive Wippe fur diese Strategie
    public int NumOfEntries;         //Anzahl der Positionen fur diese Stategie

    /// <summary>
    /// The Constructor of the class.
    /// </summary>
    /// <param name="name">
    /// String parameter for the name of the scanstrategy
    /// </param>
    /// <param name="wippe">
    /// String parameter for the wippe
    /// </param>
    /// <param name="haupt">
    /// String parameter for the hauptaachse
    /// </param>

    public Strategy(String name, String wippe, String haupt) {
      int count = 0;
      int len   = 0;
      int pos   = -1;
      Name = name;
      WippeList = new ArrayList();
      // pos becomes -2 only after the last-entry branch below sets it there, so that branch always
      // ends the loop.
      while(pos != -2) {
        pos++;
        count = Position4Wippe.getValue(wippe, ref pos);
        if(pos < 0) { //vertikale Achse = Hauptachse
          // Counts the ';'-separated values left in haupt, e.g. "1;2;3" gives len 3. The loop
          // leaves pos at -1, and the decrement makes it -2 to stop the outer loop.
          for(pos = len = 0; pos > -1;  len++) {
            pos = haupt.IndexOf(";", pos);
            if(pos > 0) pos++;
          }
          pos--;
        } 
        else { //vertikale Achse != Hauptachse
          pos++;
          len = Position4Wippe.getValue(wippe, ref pos);
        }
        WippeList.Add(new Position4Wippe(count,len,ref haupt));
      }
      //Berechnet die Anzahl der Positionen fuer diese Strategie
      count = 0;  
      for(int i = 0; i < WippeList.Count; i++) 
        count += ((Position4Wippe)WippeList[i]).Count;
      // Doubled because each position is also used for the underground pass, e.g. 5 positions give
      // 16 entries when the lists hold 8.
      NumOfEntries = 2*count;    //auch fuer UnderGround
    }


    public void Dispose() {
      WippeList.Clear(); 
    }

  } //end of class Strategy

  /// <summary>
  /// Fur die 4-Achsen Konfiguration.
  /// ist eine ArrayList der Name der Strategie in der Konfiguration-Datei 
  /// zu speichern.
  /// Die Anzahl der Positionen ist von die Anzahl der Strategien abhaengig.
  /// </summary>
  public class Strategy43D : IDisposable {

    private ArrayList StrategyList;     //SBetriebsmodus in 43D-Geraet	

    //------------------------constructor------------------------
    public Strategy43D() {
      StrategyList = new ArrayList();
    } //end of constructor

    public void Dispose() {
      StrategyList.Clear(); 
    }
    
    //Hilfsfunktion fuer merge
    private int IndexOf(String strategyName) {
      for(int i = 0; i < StrategyList.Count; i++) {
        // Names match without regard to case, so "Fast" and "FAST" are the same strategy.
        if(((Strategy)StrategyList[i]).Name.Equals(strategyName, StringComparison.InvariantCultureIgnoreCase))
          return i;
      }
      return -1;
    }


    //begin of Add
    public void Add(String st, String w, String h) {
      StrategyList.Add(new Strategy(st,w, h));
    } //end of Add

  
    /// <summary>
    /// A strategy in other with a known name replaces the existing one in place, so the order is
    /// kept. New names are appended at the end.
    /// </summary>
    public void MergeStrategies(Strategy43D other)
    {
      for(int i = 0; i < other.StrategyList.Count; i++)
      {
        Strategy strategy = (Strategy) other.StrategyList[i];
        int index = IndexOf(strategy.Name);
        if(index >= 0)
        {
          StrategyList.RemoveAt(index);
          StrategyList.Insert(index, strategy);
        }
        else
          StrategyList.Add(strategy);
      }
    }

    /// <summary>
    /// Returns null when no strategy has that name.
    /// </summary>
    public Strategy GetStrategy(String strategyName)
    {
      int i;
      Strategy myStrategy = null;

      i = IndexOf(strategyName);
      if(i >= 0) 
      {
        myStrategy = (Strategy)StrategyList[i];
      }
      return myStrategy;
    }
  }

  //class SAttribut-----------------------------------------------
  class SAttribut { 
    public String Name;
    public String Value;
	
    public SAttribut(String name, String value) {
      Name = name; Value = value;
    }

  } //end of SAttribut
	
  //-class SAttributCollection--------------------------------------
  class SAttributCollection {
    private ArrayList aCollection;
	
    public SAttributCollection() {
      aCollection = new ArrayList(); 
    }
	
    public SAttributCollection(int count) {
      aCollection = new ArrayList(count);
    }
	
    /// <summary>
    /// Searches from the end, so with duplicate names the last one added wins. Returns null when
    /// the name is missing.
    /// </summary>
    public String GetAttribut(String name) {
      String value = null;
      int i = aCollection.Count - 1;
      while(i >= 0 && !name.Equals(((SAttribut)aCollection[i]).Name)) i--;
      if(i >= 0) value = ((SAttribut)aCollection[i]).Value;
      return value;
    }
	
    public void Add(String name, String value) {
      aCollection.Add(new SAttribut(name, value));
    }
  } //End's of SAttributCollection

  //-------------------class ReadActivityXML-----------------------
  public class ReadActivityXML {
    private readonly static ResourceManager s_resources = ResourceManager.Instance;
    private FilePath m_ConfFile;   //Konfiguration-Datei
    private Strategy43D Strategy;  //Die Strategien die man aus dieser Datei lesen kann

    public ReadActivityXML(FilePath name) {
      m_ConfFile = name;
    } //End's of ReadActivityXML

    public ReadActivityXML() {
      ActivityRegKey Akey = new ActivityRegKey();
      // The file name from the registry key is appended directly to the device path, so the path
      // must already end with a separator.
      m_ConfFile = new FilePath(String.Format("{0}{1}", Settings.PathToDeviceCharacteristics.Path, ActivityRegKey.ConfigFile.GetValue()));
    } //End's of ReadActivityXML

    public Strategy43D ReadStrategy() {
      try {
        ArrayList tag_list;  //enthaelt Attributnamen
        ArrayList arr_list;  //enthaelt die Anzahl der vorhandenen Strategien und ihre Attribute
        SAttributCollection aCollection;

        XmlDocument xmldoc = new XmlDocument();
        // With no resolver, external entities and DTDs in the file are not fetched.
        xmldoc.XmlResolver = null;
        // This stream is opened with ReadWrite sharing, but Load reads the path again on its own.
        System.IO.FileStream fsConf = new System.IO.FileStream(m_ConfFile.Path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
        xmldoc.Load(m_ConfFile.Path);		 
	  
        //Anfrage der Denitionen des Scan-Strategie	
        tag_list = new ArrayList(3);
        tag_list.Add("Name");
        tag_list.Add("Wippe");
        tag_list.Add("Hauptachse");
        arr_list = readAttribute4Tag(xmldoc, "ScanStrategy", tag_list); 
        fsConf.Close();
        Strategy = new Strategy43D();
        for(int i = 0; i < arr_list.Count; i++) {
          aCollection = (SAttributCollection) arr_list[i];
          String name = aCollection.GetAttribut("Name");
          // A tag without a Wippe or Hauptachse attribute passes null, and Strategy then fails
          // while parsing. The catch below turns that into the file-open error.
          Strategy.Add(name ,aCollection.GetAttribut("Wippe"), aCollection.GetAttribut("Hauptachse"));
        }//end of for
        return Strategy;
      } 
      catch(Exception e) {
        throw new SO.Logging.soException(SO.Logging.LogLevel.Error, e, String.Format(s_resources.FILE_OPEN_ERROR, m_ConfFile.Path));
      }
    }

	//Hilfsfunktion
    //damit die Attributen ein bestimmten Tags von einer Datei leser gekonnte ist
    //der Function tag_name und seine attr_name mussen vorhanden sein.
    private ArrayList readAttribute4Tag(XmlDocument xmldoc, String tagname, ArrayList attrName) {
      ArrayList arr_list = new ArrayList();
      SAttributCollection aCollection;		
	  //--------------------------
	  //Suchen nach die Name und Anzahl der Strategie in Scanprocess.ini
	    XmlNodeList node_list = xmldoc.GetElementsByTagName(tagname);
	    for(int i = 0; i < node_list.Count; i++) {
		  // Keeps all attributes of each matching element, whatever their names, and keeps
		  // elements in document order.
		  XmlAttributeCollection attrCollection = node_list[i].Attributes;
		  aCollection = new SAttributCollection(attrCollection.Count);
		  for(int j = 0; j < attrCollection.Count; j++)
			aCollection.Add(attrCollection[j].Name, attrCollection[j].Value);
		arr_list.Add(aCollection);
	  }
	  return arr_list;
    } // End Function	 
  } //end of class ReadActivityXML
} //namespace Tools
