/*
 * Loads a motor configuration XML file, keeps its values in memory and writes changed values back.
 * The constructor loads at once: the null position, m_DT and m_LE come from Configuration
 * elements, a list of named positions from Position elements, and the camera field from
 * Camerafield elements. A CurrentPos is then built from the loaded null position and m_LE, so
 * loading must come first. SaveInfo swaps the Configuration and Camerafield children of the last
 * MotorControl element for fresh elements built from memory, then overwrites the file. The
 * XmlDocument stays loaded, so everything else in the file survives a save.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace MotorControl
{
	/// <summary>
	/// Summary description for MotorInfoDat.
	/// </summary>
	public class MotorInfoDat
	{
		SCameraPosition myCamField;
		SNullPosition myPos0 ;
		CurrentPos myCurrPos;
		/// <summary>
		/// Arm segment length passed to CurrentPos, read from and written back to the LE attribute.
		/// </summary>
		public double m_LE;
		public double m_DT;
		public double m_dF;
		public double m_dFw; // предобраз€ов€ние ROI по ширине
		public double m_dFh; // препобразованиер ROI по высоте

		XmlDocument myXMLDoc;
		/// <summary>
		/// ArrayList of SNamedPosition, rebuilt on each load, in document order of the Position
		/// elements.
		/// </summary>
		ArrayList m_aMtPos;
		string myXMLFilename;

		private static Tools.Logger log = Tools.Logger.GetLogger( "MotorControl" );


		public MotorInfoDat(string xmlFilename)
		{
			myXMLDoc = new System.Xml.XmlDocument();
			myPos0 = new SNullPosition();
			myCamField = new SCameraPosition();
			m_dF = 10.0;
			myXMLFilename = xmlFilename;
			LoadInfo();
			// CurrentPos gets the X, Y and m_LE values as they are at this point; a later LoadInfo
			// does not update it.
			myCurrPos = new CurrentPos(myPos0.X, myPos0.Y, m_LE);
		}

		public SCameraPosition getCameraField()
		{
			return myCamField;
		}
		public SNullPosition getNullPos()
		{
			return myPos0;
		}
		public CurrentPos getCurrentPos()
		{
			return myCurrPos;
		}

		public void LoadInfo()
		{
			// A second call re-reads into the same objects: attributes missing from the file leave
			// earlier values unchanged, while the position list is replaced.
			myXMLDoc.Load(myXMLFilename);
			readMotorInfo();
			readCameraField();
		}
		public void SaveInfo()
		{
			updateConfig();
			updateCameraField();
			// Truncate needs the file to exist already; the XML is written only after both
			// in-memory updates are applied.
			FileStream fs1 = new FileStream( myXMLFilename, FileMode.Truncate, FileAccess.Write, FileShare.ReadWrite );
			myXMLDoc.Save(fs1);
			fs1.Close();
		}

		public bool GetPosition(string name, ref double x, ref double y, ref double w)
		{
			// Linear search for the first matching name; with no match inx ends at Count and the
			// other overload returns false.
			int inx = 0;
			while (inx < m_aMtPos.Count && !name.Equals(((SNamedPosition)m_aMtPos[inx]).Name))
				inx++;
			return GetPosition(inx, ref x, ref y, ref w);
		}

		public bool GetPosition(int inx, ref double x, ref double y, ref double w)
		{
			// Only the upper bound is checked; the angle returned in w is the position's WH.
			bool rc = inx < m_aMtPos.Count;
			if (rc)
			{
				x = ((SNamedPosition)m_aMtPos[inx]).X  ;
				y = ((SNamedPosition)m_aMtPos[inx]).Y  ;
				w = ((SNamedPosition)m_aMtPos[inx]).WH ;
			}
			return rc;
		}

		/// <summary>
		/// Each value is turned into a string with ToString and parsed back by the setter; i must
		/// be a valid list index.
		/// </summary>
		public void SetPrescanPos(int i, double x, double y, double w)
		{
			((SNamedPosition)m_aMtPos[i]).SetX(x.ToString());
			((SNamedPosition)m_aMtPos[i]).SetY(y.ToString());
			((SNamedPosition)m_aMtPos[i]).SetWH(w.ToString());
		}

		//  –егионы папрвлены на измене текущего конфигурационного файла 

		public void updateConfig()
		{
			// Only the last MotorControl element in the document is updated; with none, nothing
			// changes.
			XmlNodeList nL = myXMLDoc.GetElementsByTagName(DefineConstants.ACT_XML_MOTORCTRL);
			XmlNode root = null;
			if (nL.Count >= 1)
			{
				XmlNode nl1 = nL.Item(nL.Count - 1);
				XmlNodeList nL1 = nl1.ChildNodes;
				int inx = 0;  
				while (inx < nL1.Count && !(root = nL1.Item(inx)).Name.Equals(DefineConstants.ACT_XML_MOTORCONFIG)) inx++;
				if (inx < nL1.Count)
				{
					// The old element is dropped whole, so any attribute not rebuilt below, such
					// as COM, is not kept.
					nl1.RemoveChild(root);
					XmlElement root1 = myXMLDoc.CreateElement(DefineConstants.ACT_XML_MOTORCONFIG);
					
					XmlAttribute eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_T0X);
					eT.Value = myPos0.GetX();
					root1.SetAttributeNode(eT);
					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_T0Y);
					eT.Value = myPos0.GetY();
					root1.SetAttributeNode(eT);
					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_WT0);
					eT.Value = myPos0.GetWT();
					root1.SetAttributeNode(eT);
					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_WE0);
					eT.Value = myPos0.GetWE();
					root1.SetAttributeNode(eT);
					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_WH0);
					eT.Value = myPos0.GetWH();
					root1.SetAttributeNode(eT);
					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_WW0);
					eT.Value = myPos0.GetWW();
					root1.SetAttributeNode(eT);
					// Inserted before the attributes LE, DT and Elevator are added; they still
					// show up because root1 is the same node object.
					nl1.InsertBefore(root1, nl1.FirstChild);


					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_LE);
					eT.Value = m_LE.ToString();
					root1.SetAttributeNode(eT);
					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_DT);
					eT.Value = m_DT.ToString();
					root1.SetAttributeNode(eT);
					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_Elevator0);
					eT.Value = myPos0.GetElevatorInMM();
					root1.SetAttributeNode(eT);
				}
			}

		}

		public int GetPrescanPosCount()
		{
			return m_aMtPos.Count;
		}

		public string GetPrescanPosName(int inx)
		{
			return ((SNamedPosition)m_aMtPos[inx]).Name;
		}

		private void readCameraField()
		{
			string att;
			int attI;
			string[] sNames = new string[] { DefineConstants.ACT_XML_CAMERAF_DX, 
											   DefineConstants.ACT_XML_CAMERAF_DY,
											   DefineConstants.ACT_XML_CAMERAF_WIDTH, 
											   DefineConstants.ACT_XML_CAMERAF_HEIGHT };
			// Reads every Camerafield element in the document, so later elements overwrite values
			// from earlier ones.
			XmlNodeList nL = myXMLDoc.GetElementsByTagName(DefineConstants.ACT_XML_CAMERAFIELD); //pайти все теги...
			for (int j = 0; j < nL.Count; j++)
			{
				XmlAttributeCollection aL = nL[j].Attributes;
				for (int i = 0; i < aL.Count; i++)
				{
					att = aL[i].Name;
					attI = 0;
					while (attI < sNames.Length && !sNames[attI].Equals(att)) attI++;
					switch (attI)
					{
						case 0: myCamField.SetX(aL[i].Value); break;
						case 1: myCamField.SetY(aL[i].Value); break;
						case 2: myCamField.SetW(aL[i].Value); break;
						case 3: myCamField.SetH(aL[i].Value); break;
					}
				}
			}
		}

		private void updateCameraField()
		{
			XmlNodeList nL = myXMLDoc.GetElementsByTagName(DefineConstants.ACT_XML_MOTORCTRL);
			XmlNode root = null;
			if (nL.Count >= 1)
			{
				XmlNode nl1 = nL.Item(nL.Count - 1);
				XmlNodeList nL1 = nl1.ChildNodes;
				int inx = 0;
				while (inx < nL1.Count && !(root = nL1.Item(inx)).Name.Equals(DefineConstants.ACT_XML_CAMERAFIELD)) inx++;
				if (inx < nL1.Count)
				{
					nl1.RemoveChild(root);
					XmlElement root1 = myXMLDoc.CreateElement(DefineConstants.ACT_XML_CAMERAFIELD);
					
					XmlAttribute eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_CAMERAF_DX);
					eT.Value = myCamField.GetX();
					root1.SetAttributeNode(eT);
					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_CAMERAF_DY);
					eT.Value = myCamField.GetY();
					root1.SetAttributeNode(eT);
					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_CAMERAF_WIDTH);
					eT.Value = myCamField.GetW();
					root1.SetAttributeNode(eT);
					eT = myXMLDoc.CreateAttribute(DefineConstants.ACT_XML_CAMERAF_HEIGHT);
					eT.Value = myCamField.GetH();
					root1.SetAttributeNode(eT);
					nl1.InsertBefore(root1, nl1.FirstChild);
				}
			}
		}

		private void readMotorNullPosInfo()
		{
			string att;
			int attI;
			string[] sNames = new string[] { DefineConstants.ACT_XML_T0X, 
										   DefineConstants.ACT_XML_T0Y, 
										   DefineConstants.ACT_XML_WT0, 
										   DefineConstants.ACT_XML_WE0, 
										   DefineConstants.ACT_XML_WH0, 
										   DefineConstants.ACT_XML_WW0, 
										   DefineConstants.ACT_XML_Elevator0,
										   DefineConstants.ACT_XML_DT, 
										   DefineConstants.ACT_XML_LE,
										   DefineConstants.ACT_XML_COM};
			// Every Configuration element anywhere is read, with later ones winning; index 9 (COM)
			// has no case and is skipped.
			XmlNodeList nL = myXMLDoc.GetElementsByTagName(DefineConstants.ACT_XML_MOTORCONFIG);
			for (int j = 0; j < nL.Count; j++)
			{
				XmlAttributeCollection aL = nL[j].Attributes;
				for (int i = 0; i < aL.Count; i++)
				{
					att = aL[i].Name;
					attI = 0;
					while (attI < sNames.Length && !sNames[attI].Equals(att)) attI++;
					switch (attI)
					{
						case 0: myPos0.SetX(aL[i].Value); break;
						case 1: myPos0.SetY(aL[i].Value); break;
						case 2: myPos0.SetWT(aL[i].Value); break;
						case 3: myPos0.SetWE(aL[i].Value); break;
						case 4: myPos0.SetWH(aL[i].Value); break;
						case 5: myPos0.SetWW(aL[i].Value); break;
						case 6: myPos0.SetElevatorInMM(aL[i].Value); break;
						case 7: m_DT = Tools.TConvert.ToDouble(aL[i].Value, ","); break;

						case 8: m_LE = Tools.TConvert.ToDouble(aL[i].Value, ","); break;
					}
				}
			}
		}

		private void readMotorPosInfo()
		{
			string att;
			int attI;
			string[] sNames = new string[] { DefineConstants.ACT_XML_MOTORPOS_TX, 
										   DefineConstants.ACT_XML_MOTORPOS_TY, 
										   DefineConstants.ACT_XML_MOTORPOS_WH, 
										   DefineConstants.ACT_XML_MOTORPOSNAME};
			// One entry per Position element, even with no attributes; its Name then stays null
			// and never matches in GetPosition.
			m_aMtPos = new ArrayList();
			XmlNodeList nL = myXMLDoc.GetElementsByTagName(DefineConstants.ACT_XML_MORORPOS);
			for (int j = 0; j < nL.Count; j++)
			{
				m_aMtPos.Add(new SNamedPosition());
				XmlAttributeCollection aL = nL[j].Attributes;
				for (int i = 0; i < aL.Count; i++)
				{
					att = aL[i].Name;
					attI = 0;
					while (attI < 4 && !sNames[attI].Equals(att)) attI++;
					switch (attI)
					{
						case 0: ((SNamedPosition)m_aMtPos[j]).SetX(aL[i].Value); break;
						case 1: ((SNamedPosition)m_aMtPos[j]).SetY(aL[i].Value); break;
						case 2: ((SNamedPosition)m_aMtPos[j]).SetWH(aL[i].Value); break;
						case 3: ((SNamedPosition)m_aMtPos[j]).Name = aL[i].Value; break;
					}
				}
			}
		}

		//  онец региона

		private void readMotorInfo()
		{
			// The null position is read before the named positions; the constructor needs m_LE set
			// before it builds CurrentPos.
			readMotorNullPosInfo();
			readMotorPosInfo();
		}
	}
}
