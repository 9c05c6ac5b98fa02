/*
 * Holds per-scanner calibration: one SensorCorrectionData for each camera, a mesh scale factor,
 * and an optional ReferenceObject with measured calibration dimensions. An instance starts with
 * defaults from a camera count, can be filled from the XML Correction elements, deep-copied by
 * Clone, and written back by addToXml, which replaces every Correction element. Camera 0 is the
 * alignment target: only its element holds the mesh factor and reference values, while each other
 * camera's element holds its transform into camera 0.
 */
using BelvoVex;
using SO_Text;
using MelbeRix;
using System;
using System.Collections.Generic;
using System.Xml;
using UnitsNet;

namespace Tools {
  public class ScannerCorrectionData {


    /// <summary>
    /// Sensors get indexes 0 to numCameras - 1 with default factors, and Reference stays null until
    /// one is loaded or set.
    /// </summary>
    public ScannerCorrectionData(int numCameras) {
      MeshScaleFactor = 1.0;

      Sensors = new List<SensorCorrectionData>();
      for (int i = 0; i < numCameras; ++i) {
        Sensors.Add(new SensorCorrectionData(i));
      }
    }

    /// <summary>
    /// Starts from the defaults and then overwrites them for each Correction element. A SensorIndex
    /// attribute at or above numCameras makes the list indexer throw. When two elements share an
    /// index, the later one wins.
    /// </summary>
    public ScannerCorrectionData(XmlInterface xml, int numCameras) : this(numCameras) {
      var nodes = xml.Document.DocumentElement.SelectNodes("Correction");
      foreach (XmlNode node in nodes) {
        var index = SO_XML.XmlAttributeValueOrDefault<int>(node, "SensorIndex", Convert.ToInt32, 0);
        
        // SensorXY serves only as the fallback for SensorX and SensorY. With SensorXY 1.01 and no
        // SensorY, Y becomes 1.01, while an explicit SensorY overrides it.
        var sensorXY = SO_XML.XmlAttributeValueOrDefault(node, "SensorXY", "Value", TConvert.ToDoubleCheck, defaultValue: 1.0);
        
        Sensors[index].ScaleFactorX = SO_XML.XmlAttributeValueOrDefault(node, "SensorX", "Value", TConvert.ToDoubleCheck, defaultValue: sensorXY);
        Sensors[index].ScaleFactorY = SO_XML.XmlAttributeValueOrDefault(node, "SensorY", "Value", TConvert.ToDoubleCheck, defaultValue: sensorXY);
        Sensors[index].ScaleFactorZ = SO_XML.XmlAttributeValueOrDefault(node, "SensorZ", "Value", TConvert.ToDoubleCheck, defaultValue: 1.0);
        Sensors[index].TranslationOffsetZ = SO_XML.XmlAttributeValueOrDefault(node, "SensorZOffset", "Value", TConvert.ToDoubleCheck, defaultValue: 100.0);
        // Sensor0 does not have a alignment trafo
        if (index == 0) {
          MeshScaleFactor = SO_XML.XmlAttributeValueOrDefault(node, "Mesh", "Value", TConvert.ToDoubleCheck, defaultValue: 1.0);

          string zValue = node.SelectSingleNode("ReferenceValueSensorZ")?.Attributes["Value"]?.Value;
          string sphereValue = node.SelectSingleNode("ReferenceValueMesh")?.Attributes["Value"]?.Value;
          // A reference is built only when both values are present. ReferenceObject validates
          // them, so an out-of-range value in the file makes this constructor throw.
          if (!string.IsNullOrEmpty(zValue) && !string.IsNullOrEmpty(sphereValue)) {
            Reference = new ReferenceObject(Length.FromMicrometers(TConvert.ToDoubleCheck(sphereValue)), Length.FromMicrometers(TConvert.ToDoubleCheck(zValue)));
          }
        }
        else
        {
          // Looks for a transform from this sensor to camera 0 and passes "" when none is found;
          // the matrix is stored only if the parse returns non-null.
          var matrix = SimpleTrafo.FromString(node.SelectSingleNode($"AlignSensorTransformation[@From='{index}' and @To='0']/@Value")?.Value ?? "");
          if (matrix != null)
            Sensors[index].SetCameraAlignmentMatrix(0, matrix);
        }
      }
    }

    /// <summary>
    /// The ReferenceObject is rebuilt rather than shared, so its values pass validation again.
    /// Alignment matrices are copied on both the get and the set, so the clone shares no mutable
    /// state with this instance.
    /// </summary>
    public ScannerCorrectionData Clone() {
      var clone = new ScannerCorrectionData(Sensors.Count);
      if (Reference != null) {
        clone.Reference = new ReferenceObject(Reference.HalfSpheresDistance, Reference.CylinderHeight);

      }

      clone.MeshScaleFactor = MeshScaleFactor;

      for (int i = 0; i < Sensors.Count; ++i) {
        clone.Sensors[i].Index = Sensors[i].Index;

        clone.Sensors[i].ScaleFactorX = Sensors[i].ScaleFactorX;
        clone.Sensors[i].ScaleFactorY = Sensors[i].ScaleFactorY;
        clone.Sensors[i].ScaleFactorZ = Sensors[i].ScaleFactorZ;

        clone.Sensors[i].TranslationOffsetZ = Sensors[i].TranslationOffsetZ;

        clone.Sensors[i].SetCameraAlignmentMatrices(Sensors[i].GetCameraAlignmentMatrices());
      }
      return clone;
    }

    public void addToXml(XmlInterface xml) {
      XmlElement docElement = xml.Document.DocumentElement;    
      XmlNodeList nodeList = docElement.SelectNodes("Correction");
      // Remembers the node after the last existing Correction element, so the new elements go back
      // into the same place. With no existing elements it is null, and InsertBefore then appends
      // at the end of the document element.
      XmlNode nextItem = nodeList.Count == 0 ? null : nodeList.Item(nodeList.Count - 1).NextSibling;
      // first, remove all previous summarys from xml
      foreach (XmlNode node in nodeList) {
        node.ParentNode.RemoveChild(node);
      }
    
      foreach (var sensor in Sensors) {

        var sensorNode = SO_XML.CreateNodeWithAttribute(xml.Document, "Correction", "SensorIndex", sensor.Index.ToString());

        // Camera 0 writes the reference values and mesh factor, while any other camera writes its
        // camera-0 alignment only when one exists.
        if (sensor.Index == 0) {
          if (Reference != null) {
            sensorNode.AppendChild(SO_XML.CreateNodeWithAttribute(xml.Document, "ReferenceValueSensorZ", "Value", Convert.ToString(Reference.CylinderHeight.Micrometers)));
            sensorNode.AppendChild(SO_XML.CreateNodeWithAttribute(xml.Document, "ReferenceValueMesh", "Value", Convert.ToString(Reference.HalfSpheresDistance.Micrometers)));
          }
          sensorNode.AppendChild(SO_XML.CreateNodeWithAttribute(xml.Document, "Mesh", "Value", Convert.ToString(MeshScaleFactor)));
        }
        else {
          if (sensor.GetCameraAlignmentMatrix(0) != null) {
            var trafoNode = SO_XML.CreateNodeWithAttribute(xml.Document, "AlignSensorTransformation", "Value", sensor.GetCameraAlignmentMatrix(0).ToString());
            trafoNode.SetAttribute("From", sensor.Index.ToString());
            trafoNode.SetAttribute("To", "0");
            sensorNode.AppendChild(trafoNode);
          }
        }

        sensorNode.AppendChild(SO_XML.CreateNodeWithAttribute(xml.Document, "SensorX", "Value", Convert.ToString(sensor.ScaleFactorX)));
        sensorNode.AppendChild(SO_XML.CreateNodeWithAttribute(xml.Document, "SensorY", "Value", Convert.ToString(sensor.ScaleFactorY)));
        // Written as the mean of X and Y: 1.02 and 0.98 give 1.0. On reading, the explicit SensorX
        // and SensorY win, so this value only matters to readers that lack them.
        sensorNode.AppendChild(SO_XML.CreateNodeWithAttribute(xml.Document, "SensorXY", "Value", Convert.ToString((sensor.ScaleFactorX + sensor.ScaleFactorY) / 2.0)));
        sensorNode.AppendChild(SO_XML.CreateNodeWithAttribute(xml.Document, "SensorZ", "Value", Convert.ToString(sensor.ScaleFactorZ)));
        sensorNode.AppendChild(SO_XML.CreateNodeWithAttribute(xml.Document, "SensorZOffset", "Value", Convert.ToString(sensor.TranslationOffsetZ)));
        // Each element is inserted before the same reference node, so the elements keep the order
        // of Sensors.
        docElement.InsertBefore(sensorNode, nextItem);
      }
    }

    /// <summary>
    /// Represents the values used for the calibration of the mesh using a scanned reference.
    /// Together with the <code>MeshScaleFactor</code> these values describe the displacement of the scanned mesh. 
    /// This object can be a null reference in the case that these values are not known.
    /// </summary>
    public ReferenceObject Reference { get; set; }


    /// <summary>
    /// Represents the value used to fit the meshes together
    /// This scale factor is automatically calculated after a scan of a reference mesh,
    /// and displaces the whole mesh towards the y-axis.
    /// </summary>
    public double MeshScaleFactor { get; set; }


    /// <summary>
    /// Contains the displacement and offset values for the third dimension (Z-specific values),
    /// for each of the ScannerCorrectionData.
    /// </summary>
    public List<SensorCorrectionData> Sensors { get; set; }
  }
}
