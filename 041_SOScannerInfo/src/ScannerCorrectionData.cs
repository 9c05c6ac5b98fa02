/*
 * Holds per-camera scale factors and Z offsets, a shared mesh scale factor and optional
 * reference-object dimensions, and moves them to and from Correction elements of a scanner XML
 * document. The XML constructor first builds defaults for the given camera count, then overwrites
 * entries from each Correction node by its SensorIndex. Camera 0 carries the mesh factor and
 * reference values; every other camera carries an alignment transform to camera 0. addToXml writes
 * the same layout back in place of the existing Correction nodes, and Clone builds a new instance
 * field by field.
 */
using BelvoVex;
using MelbeRix;
using RaltaTor;
using System.Collections.Generic;
using UnitsNet;
using System;
using System.Xml;
using static SO_Text.SO_XML;

namespace SO.ScannerInfo
{
    /// <summary>
    /// Captures all necessary correction data for the scanner, including information about every camera.
    /// </summary>
    public sealed class ScannerCorrectionData
    {
        #region Constructors

        /// <summary>
        /// Initializes an empty scanner correction data-structure, with one entry for every camera.
        /// </summary>
        public ScannerCorrectionData(int numCameras)
        {
            MeshScaleFactor = 1;
            this.Sensors = new List<SensorCorrectionData>();
            for (int i = 0; i < numCameras; i++)
            {
                // Index starts equal to list position; the reader indexes Sensors by SensorIndex
                // while the writer emits sensor.Index, so the two must stay equal for a round
                // trip.
                this.Sensors.Add(new SensorCorrectionData(i));
            }
        }

        /// <summary>
        /// Reads a scanner correction data-structure from a XML-file.
        /// </summary>
        public ScannerCorrectionData(XmlInterface xml, int numCameras)
            : this(numCameras)
        {
            // Only direct Correction children of the root element are read; with none, all
            // defaults stay.
            foreach (XmlNode correctionNode in xml.Document.DocumentElement.SelectNodes("Correction"))
            {
                // A missing SensorIndex falls back to 0; a negative index, or one at or beyond
                // numCameras, makes Sensors[index] throw ArgumentOutOfRangeException.
                int index = XmlAttributeValueOrDefault(correctionNode, "SensorIndex", Convert.ToInt32, 0);
                // SensorXY acts only as the fallback for X and Y, e.g. SensorXY 1.02 with no
                // SensorY element gives ScaleFactorY 1.02.
                double sensorXY = XmlAttributeValueOrDefault(correctionNode, "SensorXY", "Value", MelbeRix.TConvert.ToDoubleCheck, 1);
                Sensors[index].ScaleFactorX = XmlAttributeValueOrDefault(correctionNode, "SensorX", "Value", MelbeRix.TConvert.ToDoubleCheck, sensorXY);
                Sensors[index].ScaleFactorY = XmlAttributeValueOrDefault(correctionNode, "SensorY", "Value", MelbeRix.TConvert.ToDoubleCheck, sensorXY);
                Sensors[index].ScaleFactorZ = XmlAttributeValueOrDefault(correctionNode, "SensorZ", "Value", MelbeRix.TConvert.ToDoubleCheck, 1);
                // The default of 100 equals the SensorCorrectionData constructor default, so an
                // absent value leaves the offset as initialised.
                Sensors[index].TranslationOffsetZ = XmlAttributeValueOrDefault(correctionNode, "SensorZOffset", "Value", MelbeRix.TConvert.ToDoubleCheck, 100);
                // Camera 0 alone carries the mesh factor and reference values; the other cameras
                // carry alignment to camera 0.
                if (index == 0)
                {
                    this.MeshScaleFactor = XmlAttributeValueOrDefault(correctionNode, "Mesh", "Value", MelbeRix.TConvert.ToDoubleCheck, 1);
                    // The null-conditional chain yields null when the element or its Value
                    // attribute is missing.
                    var sensorZString = correctionNode.SelectSingleNode("ReferenceValueSensorZ")?.Attributes["Value"]?.Value;
                    var meshString = correctionNode.SelectSingleNode("ReferenceValueMesh")?.Attributes["Value"]?.Value;
                    // Reference is set only when both strings are non-empty; otherwise it stays as
                    // it was.
                    if (!(string.IsNullOrEmpty(sensorZString)|| string.IsNullOrEmpty(meshString)))
                    {
                        // ReferenceValueMesh becomes the half-sphere distance and
                        // ReferenceValueSensorZ the cylinder height, both in micrometres,
                        // mirroring addToXml. E.g. 52500 passes (allowed 51800 to 53200); an
                        // out-of-range value throws ArgumentException and aborts the whole read.
                        this.Reference = new ReferenceObject(Length.FromMicrometers(MelbeRix.TConvert.ToDoubleCheck(meshString)),
                            Length.FromMicrometers(MelbeRix.TConvert.ToDoubleCheck(sensorZString)));
                    }
                }
                else
                {
                    // For index 2 this selects the Value attribute of
                    // AlignSensorTransformation[@From='2' and @To='0'].
                    XmlNode node = correctionNode.SelectSingleNode(string.Format("AlignSensorTransformation[@From='{0}' and @To='0']/@Value", index));
                    // A missing node is turned into an empty string before parsing, and only a
                    // non-null result is stored as the alignment to camera 0.
                    var trafo = SimpleTrafo.FromString(node?.Value ?? "");
                    if (trafo != null)
                        this.Sensors[index].SetCameraAlignmentMatrix(0, trafo);
                }
            }
        }
        #endregion Constructors


        /// <summary>
        /// Reference is rebuilt through the validating ReferenceObject constructor, so it passes
        /// the same range check as on load.
        /// </summary>
        public ScannerCorrectionData Clone()
        {
            ScannerCorrectionData scannerCorrectionData = new ScannerCorrectionData(Sensors.Count);
            if (Reference!=null)
            {
                scannerCorrectionData.Reference = new ReferenceObject(Reference.HalfSpheresDistance, Reference.CylinderHeight);
            }
            scannerCorrectionData.MeshScaleFactor = this.MeshScaleFactor;
            for (int i = 0; i < Sensors.Count; i++)
            {
                scannerCorrectionData.Sensors[i].Index = Sensors[i].Index;
                scannerCorrectionData.Sensors[i].ScaleFactorX = Sensors[i].ScaleFactorX;
                scannerCorrectionData.Sensors[i].ScaleFactorY = Sensors[i].ScaleFactorY;
                scannerCorrectionData.Sensors[i].ScaleFactorZ = Sensors[i].ScaleFactorZ;
                scannerCorrectionData.Sensors[i].TranslationOffsetZ = Sensors[i].TranslationOffsetZ;
                // The get/set pair wraps each alignment entry in a new SimpleTrafo.
                scannerCorrectionData.Sensors[i].SetCameraAlignmentMatrices(Sensors[i].GetCameraAlignmentMatrices());
            }

            return scannerCorrectionData;
        }


        #region Public methods

        /// <summary>
        /// Adds the correction data to an XML-file, without any exception handling.
        /// </summary>
        public void addToXml(XmlInterface xml)
        {
            var xmlScanner = xml.Document.DocumentElement;

            var correctionNodes = xmlScanner.SelectNodes("Correction");
            // The sibling after the last existing Correction node is captured before removal, so
            // new nodes take the old block's place; with no Correction nodes it is null and
            // InsertBefore appends at the end.
            var nextNode = correctionNodes.Count == 0 ? null : correctionNodes.Item(correctionNodes.Count - 1).NextSibling;
            foreach (XmlNode correctionNode in correctionNodes)
            {
                // Every old Correction node is dropped, so each write fully replaces the previous
                // data.
                correctionNode.ParentNode.RemoveChild(correctionNode);
            }

            foreach (var sensor in Sensors)
            {
                // Nodes are keyed by the Index property, not by list position.
                XmlElement correctionNode = CreateNodeWithAttribute(xml.Document, "Correction",
                    attributeName: "SensorIndex", attributeValue: sensor.Index.ToString());
                if (sensor.Index == 0)
                {
                    if (this.Reference != null)
                    {
                        correctionNode.AppendChild(CreateNodeWithAttribute(xml.Document, "ReferenceValueSensorZ",
                            attributeName: "Value", attributeValue: Convert.ToString(this.Reference.CylinderHeight.Micrometers)));
                        correctionNode.AppendChild(CreateNodeWithAttribute(xml.Document, "ReferenceValueMesh",
                          attributeName: "Value", attributeValue: Convert.ToString(this.Reference.HalfSpheresDistance.Micrometers)));
                    }
                    correctionNode.AppendChild(CreateNodeWithAttribute(xml.Document, "Mesh",
                        attributeName: "Value", attributeValue: Convert.ToString(this.MeshScaleFactor)));
                }
                else if (sensor.GetCameraAlignmentMatrix(0) != null)
                {
                    XmlElement alignSensorTrafoNode = CreateNodeWithAttribute(xml.Document, "AlignSensorTransformation",
                        attributeName: "Value", attributeValue: sensor.GetCameraAlignmentMatrix(0).ToString());
                    alignSensorTrafoNode.SetAttribute("From", sensor.Index.ToString());
                    alignSensorTrafoNode.SetAttribute("To", "0");
                    correctionNode.AppendChild(alignSensorTrafoNode);
                }
                correctionNode.AppendChild(CreateNodeWithAttribute(xml.Document, "SensorX",
                    attributeName: "Value", attributeValue: Convert.ToString(sensor.ScaleFactorX)));
                correctionNode.AppendChild(CreateNodeWithAttribute(xml.Document, "SensorY",
                    attributeName: "Value", attributeValue: Convert.ToString(sensor.ScaleFactorY)));
                correctionNode.AppendChild(CreateNodeWithAttribute(xml.Document, "SensorXY",
                    attributeName: "Value", attributeValue: Convert.ToString((sensor.ScaleFactorX + sensor.ScaleFactorY) / 2)));
                correctionNode.AppendChild(CreateNodeWithAttribute(xml.Document, "SensorZ",
                    attributeName: "Value", attributeValue: Convert.ToString(sensor.ScaleFactorZ)));
                correctionNode.AppendChild(CreateNodeWithAttribute(xml.Document, "SensorZOffset",
                    attributeName: "Value", attributeValue: Convert.ToString(sensor.TranslationOffsetZ)));
                

                
                // Every node is inserted before the same nextNode, so sensors keep their list
                // order.
                xmlScanner.InsertBefore(correctionNode, nextNode);
            }
        }
        #endregion Public methods
        #region Public properties

        /// <summary>
        /// Gets or sets the reference object used for calibrating the scanner.
        /// </summary>
        /// <value>The reference object.</value>
        public ReferenceObject Reference
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the scale factor for coordinates exported to .stl-format. 
        /// </summary>
        /// <value>The mesh scale factor.</value>
        public double MeshScaleFactor { get; set; }

        /// <summary>
        /// Gets or sets a list of <see cref="SensorCorrectionData"/> describing the scanner camera-specific-information.
        /// </summary>
        /// <value>The sensors.</value>
        public List<SensorCorrectionData> Sensors { get; set; }

        #endregion Public properties
    }
}
