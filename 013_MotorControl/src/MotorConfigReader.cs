/*
 * Loads motor parameter sets from an XML file and returns the one whose name matches.
 * readMotorParameterSet parses the whole file through readMotorconfig, which sends each
 * ParameterSet element to the TMC5130 or TMC5160 reader according to its ControllerType attribute.
 * Those readers build one axis object per Axis child, fill it through readIntValue and
 * readDoubleValue, attach its RampParameters, and pass it through the matching
 * validateAxisParameters overload. Every problem, from a missing file to one bad number, goes to
 * handleError, which throws, so a call yields either a complete set or an exception. The class
 * keeps no state and re-reads the file on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
//       This Class can read Motor and Electronics Parameter Sets
//       from an XML file.
// - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

namespace MotorControl
{
    public class MotorConfigReader
    {
        /// <summary>
        /// Also the value assumed when a ParameterSet has no ControllerType attribute. The switch
        /// in readMotorconfig compares it case-sensitively against the attribute value.
        /// </summary>
        private const string TMC5130 = "TMC5130"; 
        /// <summary>
        /// Must match the ControllerType attribute exactly; "tmc5160" in lower case matches neither
        /// constant, so that set is dropped.
        /// </summary>
        private const string TMC5160 = "TMC5160";

        /// <summary>
        /// Public entry point. The declared return type is the base MotorParameterSet, but the
        /// object is a TMC5130MotorParameterSet or a TMC5160MotorParameterSet, depending on the
        /// ControllerType of the matching element.
        /// </summary>
        public static MotorParameterSet readMotorParameterSet(string pathToSetDefinitions, string name)
        {
            // Holds every recognised set in document order. An empty list is not an error here; it
            // falls through to the "parameterset not found" error below.
            List<TMCMotorParameterSet > resultingSets = readMotorconfig(pathToSetDefinitions);
            if (resultingSets == null)
            {
                handleError("no parameterset found", pathToSetDefinitions);
            }
            for (int c = 0; c < resultingSets.Count; ++c)
            {
                // The comparison ignores case in a culture-independent way, so "motor1" finds a
                // set named "MOTOR1". When two sets share a name, the earlier one in the file
                // wins.
                if ((resultingSets[c]).NAME.ToUpperInvariant() == name.ToUpperInvariant())
                {
                    return resultingSets[c];
                }
            }
            // The name is appended with no separator, so asking for "X" in a file without it
            // throws "parameterset not foundX".
            handleError("parameterset not found", name);
            return null;
        }

        /// <summary>
        /// Parses the file into one object per recognised ParameterSet. Elements with an unknown
        /// ControllerType are skipped without an error, but any bad value inside a recognised set
        /// aborts the whole read.
        /// </summary>
        private static List<TMCMotorParameterSet> readMotorconfig(string pathToSetDefinitions)
        {
            List<TMCMotorParameterSet> parameterSets = new List<TMCMotorParameterSet>();

            // A missing file fails here with this message, before XmlDocument touches the disk.
            if (!File.Exists(pathToSetDefinitions))
            {
                handleError("configfile not found", pathToSetDefinitions);
            }
            XmlDocument motorconfig = new XmlDocument();
            // With no resolver, DTDs or entities that the file references externally are not
            // fetched during Load. Malformed XML still makes Load throw its own XmlException,
            // which propagates unchanged.
            motorconfig.XmlResolver = null;
            motorconfig.Load(pathToSetDefinitions);
            if (motorconfig == null)
            {
                handleError("failed to load motorconfig: ", pathToSetDefinitions);
            }
            XmlElement root = motorconfig.DocumentElement;
            if (root == null)
            {
                handleError("root elements not found in: ", pathToSetDefinitions);
            }
            // Only direct children of the root named ParameterSet are read; deeper elements are
            // ignored, and the root's own name is never checked.
            XmlNodeList sets = root.SelectNodes("ParameterSet");
            if (sets == null)
            {
                handleError("No parametersets found in: ", pathToSetDefinitions);
            }
            for (int i = 0; i < sets.Count; ++i)
            {
                // The null-conditional chain plus the ?? fallback mean that an element without a
                // ControllerType attribute is treated as a TMC5130 set.
                string controllerType = sets.Item(i).Attributes?["ControllerType"]?.Value ?? TMC5130;
                TMCMotorParameterSet newSet = null;

                // The switch has no default branch, so newSet stays null for any other controller
                // type and the guard below leaves that set out.
                switch (controllerType)
                {
                    case TMC5130:
                        newSet = readTMC5130ParameterSet(sets.Item(i));
                        break;
                    case TMC5160:
                        newSet = readTMC5160ParameterSet(sets.Item(i));
                        break;
                }

                if (newSet != null)
                {
                    parameterSets.Add(newSet);
                }
            }
            return parameterSets;
        }

        /// <summary>
        /// Builds a TMC5130 set. The name comes from the first attribute of the element other than
        /// ControllerType. A missing Version child throws NullReferenceException.
        /// </summary>
        private static TMC5130MotorParameterSet readTMC5130ParameterSet(XmlNode xmlParameterset)
        {
            XmlNode version = xmlParameterset.SelectSingleNode("Version");

            // The set name is the first attribute in document order other than ControllerType.
            TMC5130MotorParameterSet result = new TMC5130MotorParameterSet((xmlParameterset.Attributes.Cast<XmlAttribute>().FirstOrDefault(a => a.Name != "ControllerType") ?? xmlParameterset.Attributes.Item(0)).Value, version.InnerText);
            // Only direct Axis children are read. Each axis lands in AXES at its own AXIS_NUMBER,
            // so a later Axis with the same number replaces an earlier one.
            XmlNodeList axes = xmlParameterset.SelectNodes("Axis");
            for (int i = 0; i < axes.Count; ++i)
            {
                TMC5130MotorParameters axis = readTCM5130Axis(axes.Item(i));
                // validateAxisParameters either returns true or throws, so a bad axis aborts the
                // read instead of being skipped.
                if (axis != null && validateAxisParameters(axis))
                {
                    (result.AXES)[axis.AXIS_NUMBER] = axis;
                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors the TMC5130 reader, with the same naming and Version rules, but builds a TMC5160
        /// set and reads axes through readTCM5160Axis. The compiler therefore picks the TMC5160
        /// overload of validateAxisParameters, which also checks the extra TMC5160 fields.
        /// </summary>
        private static TMC5160MotorParameterSet readTMC5160ParameterSet(XmlNode xmlParameterset)
        {
            XmlNode version = xmlParameterset.SelectSingleNode("Version");

            TMC5160MotorParameterSet result = new TMC5160MotorParameterSet((xmlParameterset.Attributes.Cast<XmlAttribute>().FirstOrDefault(a => a.Name != "ControllerType") ?? xmlParameterset.Attributes.Item(0)).Value, version.InnerText);
            XmlNodeList axes = xmlParameterset.SelectNodes("Axis");
            foreach (XmlNode xmlAxis in axes)
            {
                TMC5160MotorParameters axis = readTCM5160Axis(xmlAxis);
                if (axis != null && validateAxisParameters(axis))
                {
                    (result.AXES)[axis.AXIS_NUMBER] = axis;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills a TMC5130 axis from an Axis element. Each value is a child element holding a
        /// decimal integer, except GEAR_RATIO, which is a double. The register groups CHOPCONF and
        /// COOLCONF have four bytes each, and PWMCONF has three.
        /// </summary>
        private static TMC5130MotorParameters readTCM5130Axis(XmlNode xmlAxis)
        {
            // AXIS_NUMBER is read first because the constructor needs it. The rest of the values
            // are assigned afterwards through setters.
            TMC5130MotorParameters axis = new TMC5130MotorParameters(readIntValue(xmlAxis, "AXIS_NUMBER"));
            // The name is the first attribute in document order, whatever that attribute is
            // called; for <Axis Name="X"> it is "X".
            axis.AXIS_NAME = Convert.ToString(xmlAxis.Attributes.Item(0).Value);

            XmlNode chopconf = xmlAxis.SelectSingleNode("CHOPCONF");
            // handleError throws, so the Byte reads below never see a null group node.
            if (chopconf == null)
            {
                handleError("No chopconf parameters found in: ", xmlAxis.Name);
            }
            // The bytes are parsed as decimal, so a value written as "0x10" is rejected as
            // invalid, not read as 16.
            axis.CHOPCONF1 = readIntValue(chopconf, "Byte1");
            axis.CHOPCONF2 = readIntValue(chopconf, "Byte2");
            axis.CHOPCONF3 = readIntValue(chopconf, "Byte3");
            axis.CHOPCONF4 = readIntValue(chopconf, "Byte4");

            XmlNode coolconf = xmlAxis.SelectSingleNode("COOLCONF");
            if (coolconf == null)
            {
                handleError("No coolConf parameters found in: ", xmlAxis.Name);
            }
            axis.COOLCONF1 = readIntValue(coolconf, "Byte1");
            axis.COOLCONF2 = readIntValue(coolconf, "Byte2");
            axis.COOLCONF3 = readIntValue(coolconf, "Byte3");
            axis.COOLCONF4 = readIntValue(coolconf, "Byte4");

            XmlNode pwmconf = xmlAxis.SelectSingleNode("PWMCONF");
            if (pwmconf == null)
            {
                handleError("No pwmConf parameters found in: ", xmlAxis.Name);
            }
            axis.PWMCONF1 = readIntValue(pwmconf, "Byte1");
            axis.PWMCONF2 = readIntValue(pwmconf, "Byte2");
            axis.PWMCONF3 = readIntValue(pwmconf, "Byte3");

            axis.REFSTEP = readIntValue(xmlAxis, "REFSTEP");
            axis.REFDIFF = readIntValue(xmlAxis, "REFDIFF");
            // GEAR_RATIO is the only double among the axis values and is parsed with invariant
            // culture, so it must use '.' as the decimal point, e.g. "2.5".
            axis.GEAR_RATIO = readDoubleValue(xmlAxis, "GEAR_RATIO");
            axis.STEPMODE = readIntValue(xmlAxis, "STEPMODE");
            axis.STEPS_PER_REV = readIntValue(xmlAxis, "STEPS_PER_REV");
            axis.TZEROWAIT = readIntValue(xmlAxis, "TZEROWAIT");
            axis.IHDEL = readIntValue(xmlAxis, "IHDEL");
            axis.IRUN = readIntValue(xmlAxis, "IRUN");
            axis.IHOLD = readIntValue(xmlAxis, "IHOLD");
            axis.TPWRDWN = readIntValue(xmlAxis, "TPWRDWN");
            axis.TPWMTHRS = readIntValue(xmlAxis, "TPWMTHRS");
            axis.TCOOLTHRS = readIntValue(xmlAxis, "TCOOLTHRS");
            axis.THIGH = readIntValue(xmlAxis, "THIGH");
            axis.SW_MODE = readIntValue(xmlAxis, "SW_MODE");

            // Any number of RampParameters elements may appear, each added in document order. An
            // axis with none is accepted and simply has no ramps.
            XmlNodeList rampParameters = xmlAxis.SelectNodes("RampParameters");
            if (rampParameters == null)
            {
                handleError("No ramp parameters found in: ", xmlAxis.Name);
            }
            for (int i = 0; i < rampParameters.Count; ++i)
            {
                TMCRampParameters ramp = readTCMRampParameters(rampParameters.Item(i));
                if (ramp != null)
                {
                    axis.addRampParameters(ramp);
                }
            }

            return axis;
        }

        /// <summary>
        /// Same layout as the TMC5130 axis reader, plus a fourth PWMCONF byte, a GLOBALSCALER value
        /// and a three-byte DRVCONF group. Any of these that is missing from a TMC5160 axis aborts
        /// the read.
        /// </summary>
        private static TMC5160MotorParameters readTCM5160Axis(XmlNode xmlAxis)
        {
            TMC5160MotorParameters axis = new TMC5160MotorParameters(readIntValue(xmlAxis, "AXIS_NUMBER"));
            axis.AXIS_NAME = Convert.ToString(xmlAxis.Attributes.Item(0).Value);

            XmlNode chopconf = xmlAxis.SelectSingleNode("CHOPCONF");
            if (chopconf == null)
            {
                handleError("No chopconf parameters found in: ", xmlAxis.Name);
            }
            axis.CHOPCONF1 = readIntValue(chopconf, "Byte1");
            axis.CHOPCONF2 = readIntValue(chopconf, "Byte2");
            axis.CHOPCONF3 = readIntValue(chopconf, "Byte3");
            axis.CHOPCONF4 = readIntValue(chopconf, "Byte4");

            XmlNode coolconf = xmlAxis.SelectSingleNode("COOLCONF");
            if (coolconf == null)
            {
                handleError("No coolConf parameters found in: ", xmlAxis.Name);
            }
            axis.COOLCONF1 = readIntValue(coolconf, "Byte1");
            axis.COOLCONF2 = readIntValue(coolconf, "Byte2");
            axis.COOLCONF3 = readIntValue(coolconf, "Byte3");
            axis.COOLCONF4 = readIntValue(coolconf, "Byte4");

            XmlNode pwmconf = xmlAxis.SelectSingleNode("PWMCONF");
            if (pwmconf == null)
            {
                handleError("No pwmConf parameters found in: ", xmlAxis.Name);
            }
            axis.PWMCONF1 = readIntValue(pwmconf, "Byte1");
            axis.PWMCONF2 = readIntValue(pwmconf, "Byte2");
            axis.PWMCONF3 = readIntValue(pwmconf, "Byte3");
            axis.PWMCONF4 = readIntValue(pwmconf, "Byte4");

            // GLOBALSCALER is a direct child of Axis, not a member of any byte group.
            axis.GLOBALSCALER = readIntValue(xmlAxis, "GLOBALSCALER");
            XmlNode drvconf = xmlAxis.SelectSingleNode("DRVCONF");
            if (drvconf == null)
            {
                handleError("No drvConf parameters found in: ", xmlAxis.Name);
            }
            axis.DRVCONF1 = readIntValue(drvconf, "Byte1");
            axis.DRVCONF2 = readIntValue(drvconf, "Byte2");
            axis.DRVCONF3 = readIntValue(drvconf, "Byte3");


            axis.REFSTEP = readIntValue(xmlAxis, "REFSTEP");
            axis.REFDIFF = readIntValue(xmlAxis, "REFDIFF");
            axis.GEAR_RATIO = readDoubleValue(xmlAxis, "GEAR_RATIO");
            axis.STEPMODE = readIntValue(xmlAxis, "STEPMODE");
            axis.STEPS_PER_REV = readIntValue(xmlAxis, "STEPS_PER_REV");
            axis.TZEROWAIT = readIntValue(xmlAxis, "TZEROWAIT");
            axis.IHDEL = readIntValue(xmlAxis, "IHDEL");
            axis.IRUN = readIntValue(xmlAxis, "IRUN");
            axis.IHOLD = readIntValue(xmlAxis, "IHOLD");
            axis.TPWRDWN = readIntValue(xmlAxis, "TPWRDWN");
            axis.TPWMTHRS = readIntValue(xmlAxis, "TPWMTHRS");
            axis.TCOOLTHRS = readIntValue(xmlAxis, "TCOOLTHRS");
            axis.THIGH = readIntValue(xmlAxis, "THIGH");
            axis.SW_MODE = readIntValue(xmlAxis, "SW_MODE");

            XmlNodeList rampParameters = xmlAxis.SelectNodes("RampParameters");
            if (rampParameters == null)
            {
                handleError("No ramp parameters found in: ", xmlAxis.Name);
            }
            for (int i = 0; i < rampParameters.Count; ++i)
            {
                TMCRampParameters ramp = readTCMRampParameters(rampParameters.Item(i));
                if (ramp != null)
                {
                    axis.addRampParameters(ramp);
                }
            }

            return axis;
        }

        /// <summary>
        /// Builds one ramp. Its identifier is the first attribute of the element, and its eight
        /// numbers are read from child elements.
        /// </summary>
        private static TMCRampParameters readTCMRampParameters(XmlNode xmlRampParameters)
        {
            // The arguments are positional, so changing the order of these reads changes which
            // constructor parameter receives each value.
            TMCRampParameters rampParameters = new TMCRampParameters(
                xmlRampParameters.Attributes.Item(0).Value,
                readIntValue(xmlRampParameters, "VSTART"),
                readIntValue(xmlRampParameters, "A1"),
                readIntValue(xmlRampParameters, "V1"),
                readIntValue(xmlRampParameters, "AMAX"),
                readIntValue(xmlRampParameters, "VMAX"),
                readIntValue(xmlRampParameters, "DMAX"),
                readIntValue(xmlRampParameters, "D1"),
                readIntValue(xmlRampParameters, "VSTOP")
            );

            return rampParameters;
        }

        /// <summary>
        /// Looks up the named child relative to xmlNode. If several match, SelectSingleNode takes
        /// the first. InnerText joins the text of all descendants.
        /// </summary>
        private static int readIntValue(XmlNode xmlNode, string targetChildNodeName)
        {
            XmlNode targetNode = xmlNode.SelectSingleNode(targetChildNodeName);
            if (targetNode == null)
            {
                handleError("XML node missing: ", targetChildNodeName);
                return -1;
            }
            return validateIntValue(targetNode.InnerText, targetChildNodeName);
        }
        /// <summary>
        /// Rejects null or "" text. Whitespace-only text such as "  " passes this check, but
        /// Int32.Parse then throws, so it is reported as "Invalid value".
        /// </summary>
        private static int validateIntValue(string value, string targetChildNodeName)
        {
            if (value == null || value == "")
            {
                handleError("Missing value in XML node: ", targetChildNodeName);
                return -1;
            }
            // The catch covers both FormatException and OverflowException, so "abc" and
            // "3000000000" (above Int32.MaxValue) give the same "Invalid value in XML node: "
            // error.
            try {
                return Int32.Parse(value);
            }
            catch {
                handleError("Invalid value in XML node: ", targetChildNodeName);
                return -1;
            }
        }
        /// <summary>
        /// Text counterpart of readIntValue: it returns the child's inner text and throws when the
        /// child or its text is missing.
        /// </summary>
        private static string readStringValue(XmlNode xmlNode, string targetChildNodeName)
        {
            XmlNode targetNode = xmlNode.SelectSingleNode(targetChildNodeName);
            if (targetNode == null)
            {
                handleError("XML node missing: ", targetChildNodeName);
                return null;
            }
            return validateStringValue(targetNode.InnerText, targetChildNodeName);
        }
        private static string validateStringValue(string value, string targetChildNodeName)
        {
            if (value == null || value == "")
            {
                handleError("Missing value in XML node: ", targetChildNodeName);
                return null;
            }
            try {
                return Convert.ToString(value);
            }
            catch {
                handleError("Invalid value in XML node: ", targetChildNodeName);
                return null;
            }
        }
        /// <summary>
        /// Double counterpart of readIntValue, with the same missing-node error path.
        /// </summary>
        private static double readDoubleValue(XmlNode xmlNode, string targetChildNodeName)
        {
            XmlNode targetNode = xmlNode.SelectSingleNode(targetChildNodeName);
            if (targetNode == null)
            {
                handleError("XML node missing: ", targetChildNodeName);
                return -1;
            }
            return validateDoubleValue(targetNode.InnerText, targetChildNodeName);
        }
        private static double validateDoubleValue(string value, string targetChildNodeName)
        {
            if (value == null || value == "")
            {
                handleError("Missing value in XML node: ", targetChildNodeName);
                return -1;
            }
            try
            {
                // Invariant culture fixes '.' as the decimal separator, so "0.5" reads as 0.5 even
                // on a machine whose locale uses a comma.
                System.Globalization.NumberFormatInfo provider = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
                return Double.Parse(value, provider);
            }
            catch {
                handleError("Invalid value in XML node: ", targetChildNodeName);
                return -1;
            }
        }

        /// <summary>
        /// Walks AXES from index 2 to the end; slots 0 and 1 are not visited.
        /// validateAxisParameters returns true or throws, so the result is true or an exception.
        /// </summary>
        private static bool validateParameterSet(TMC5130MotorParameterSet setToValidate)
        {
            for (int i = 2; i < (setToValidate.AXES).Length; ++i)
            {
                if (!validateAxisParameters((setToValidate.AXES)[i]))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Treats -1 as "missing or invalid". A value written as -1 in the XML is therefore
        /// rejected too: &lt;IRUN&gt;-1&lt;/IRUN&gt; on axis 3 throws "Missing or invalid
        /// motorconfig value: IRUN, axis: 3".
        /// </summary>
        private static bool validateAxisParameters(TMC5130MotorParameters paramsToValidate)
        {
            string helper1 = "Missing or invalid motorconfig value: ";
            string helper2 = ", axis: " + Convert.ToString(paramsToValidate.AXIS_NUMBER);
            // The checks throw at the first failure, so when several fields are bad, only the
            // earliest one in this order (SW_MODE first) is reported.
            if (paramsToValidate.SW_MODE == -1)
            {
                handleError(helper1, "SW_MODE", helper2);
            }
            if (paramsToValidate.CHOPCONF1 == -1)
            {
                handleError(helper1, "CHOPCONF1", helper2);
            }
            if (paramsToValidate.CHOPCONF2 == -1)
            {
                handleError(helper1, "CHOPCONF2", helper2);
            }
            if (paramsToValidate.CHOPCONF3 == -1)
            {
                handleError(helper1, "CHOPCONF3", helper2);
            }
            if (paramsToValidate.CHOPCONF4 == -1)
            {
                handleError(helper1, "CHOPCONF4", helper2);
            }
            if (paramsToValidate.COOLCONF1 == -1)
            {
                handleError(helper1, "COOLCONF1", helper2);
            }
            if (paramsToValidate.COOLCONF2 == -1)
            {
                handleError(helper1, "COOLCONF2", helper2);
            }
            if (paramsToValidate.COOLCONF3 == -1)
            {
                handleError(helper1, "COOLCONF3", helper2);
            }
            if (paramsToValidate.COOLCONF4 == -1)
            {
                handleError(helper1, "COOLCONF4", helper2);
            }
            if (paramsToValidate.PWMCONF1 == -1)
            {
                handleError(helper1, "PWMCONF1", helper2);
            }
            if (paramsToValidate.PWMCONF2 == -1)
            {
                handleError(helper1, "PWMCONF2", helper2);
            }
            if (paramsToValidate.PWMCONF3 == -1)
            {
                handleError(helper1, "PWMCONF3", helper2);
            }
            if (paramsToValidate.REFSTEP == -1)
            {
                handleError(helper1, "REFSTEP", helper2);
            }
            if (paramsToValidate.REFDIFF == -1)
            {
                handleError(helper1, "REFDIFF", helper2);
            }
            if (paramsToValidate.GEAR_RATIO == -1)
            {
                handleError(helper1, "GEAR_RATIO", helper2);
            }
            if (paramsToValidate.STEPMODE == -1)
            {
                handleError(helper1, "STEPMODE", helper2);
            }
            if (paramsToValidate.STEPS_PER_REV == -1)
            {
                handleError(helper1, "STEPS_PER_REV", helper2);
            }
            if (paramsToValidate.TZEROWAIT == -1)
            {
                handleError(helper1, "TZEROWAIT", helper2);
            }
            if (paramsToValidate.IHDEL == -1)
            {
                handleError(helper1, "IHDEL", helper2);
            }
            if (paramsToValidate.IRUN == -1)
            {
                handleError(helper1, "IRUN", helper2);
            }
            if (paramsToValidate.IHOLD == -1)
            {
                handleError(helper1, "IHOLD", helper2);
            }
            if (paramsToValidate.TPWRDWN == -1)
            {
                handleError(helper1, "TPWRDWN", helper2);
            }
            if (paramsToValidate.TPWMTHRS == -1)
            {
                handleError(helper1, "TPWMTHRS", helper2);
            }
            if (paramsToValidate.TCOOLTHRS == -1)
            {
                handleError(helper1, "TCOOLTHRS", helper2);
            }
            if (paramsToValidate.THIGH == -1)
            {
                handleError(helper1, "THIGH", helper2);
            }
            // The ramps are validated only after all axis fields pass. Their bool results are
            // ignored, because a failure throws.
            for (int i = 0; i < paramsToValidate.RampParameters.Count; ++i)
            {
                validateRampParameters(paramsToValidate.RampParameters[i]);
            }
            return true;
        }
        /// <summary>
        /// Overload for TMC5160 axes, chosen by the static type at the call site. It runs the same
        /// checks as the TMC5130 version plus PWMCONF4, GLOBALSCALER and DRVCONF1 to DRVCONF3.
        /// </summary>
        private static bool validateAxisParameters(TMC5160MotorParameters paramsToValidate)
        {
            string helper1 = "Missing or invalid motorconfig value: ";
            string helper2 = ", axis: " + Convert.ToString(paramsToValidate.AXIS_NUMBER);
            if (paramsToValidate.SW_MODE == -1)
            {
                handleError(helper1, "SW_MODE", helper2);
            }
            if (paramsToValidate.CHOPCONF1 == -1)
            {
                handleError(helper1, "CHOPCONF1", helper2);
            }
            if (paramsToValidate.CHOPCONF2 == -1)
            {
                handleError(helper1, "CHOPCONF2", helper2);
            }
            if (paramsToValidate.CHOPCONF3 == -1)
            {
                handleError(helper1, "CHOPCONF3", helper2);
            }
            if (paramsToValidate.CHOPCONF4 == -1)
            {
                handleError(helper1, "CHOPCONF4", helper2);
            }
            if (paramsToValidate.COOLCONF1 == -1)
            {
                handleError(helper1, "COOLCONF1", helper2);
            }
            if (paramsToValidate.COOLCONF2 == -1)
            {
                handleError(helper1, "COOLCONF2", helper2);
            }
            if (paramsToValidate.COOLCONF3 == -1)
            {
                handleError(helper1, "COOLCONF3", helper2);
            }
            if (paramsToValidate.COOLCONF4 == -1)
            {
                handleError(helper1, "COOLCONF4", helper2);
            }
            if (paramsToValidate.PWMCONF1 == -1)
            {
                handleError(helper1, "PWMCONF1", helper2);
            }
            if (paramsToValidate.PWMCONF2 == -1)
            {
                handleError(helper1, "PWMCONF2", helper2);
            }
            if (paramsToValidate.PWMCONF3 == -1)
            {
                handleError(helper1, "PWMCONF3", helper2);
            }
            if (paramsToValidate.PWMCONF4 == -1)
            {
                handleError(helper1, "PWMCONF4", helper2);
            }
            if (paramsToValidate.GLOBALSCALER == -1)
            {
                handleError(helper1, "GLOBALSCALER", helper2);
            }
            if (paramsToValidate.DRVCONF1 == -1)
            {
                handleError(helper1, "DRVCONF1", helper2);
            }
            if (paramsToValidate.DRVCONF2 == -1)
            {
                handleError(helper1, "DRVCONF2", helper2);
            }
            if (paramsToValidate.DRVCONF3 == -1)
            {
                handleError(helper1, "DRVCONF3", helper2);
            }
            if (paramsToValidate.REFSTEP == -1)
            {
                handleError(helper1, "REFSTEP", helper2);
            }
            if (paramsToValidate.REFDIFF == -1)
            {
                handleError(helper1, "REFDIFF", helper2);
            }
            if (paramsToValidate.GEAR_RATIO == -1)
            {
                handleError(helper1, "GEAR_RATIO", helper2);
            }
            if (paramsToValidate.STEPMODE == -1)
            {
                handleError(helper1, "STEPMODE", helper2);
            }
            if (paramsToValidate.STEPS_PER_REV == -1)
            {
                handleError(helper1, "STEPS_PER_REV", helper2);
            }
            if (paramsToValidate.TZEROWAIT == -1)
            {
                handleError(helper1, "TZEROWAIT", helper2);
            }
            if (paramsToValidate.IHDEL == -1)
            {
                handleError(helper1, "IHDEL", helper2);
            }
            if (paramsToValidate.IRUN == -1)
            {
                handleError(helper1, "IRUN", helper2);
            }
            if (paramsToValidate.IHOLD == -1)
            {
                handleError(helper1, "IHOLD", helper2);
            }
            if (paramsToValidate.TPWRDWN == -1)
            {
                handleError(helper1, "TPWRDWN", helper2);
            }
            if (paramsToValidate.TPWMTHRS == -1)
            {
                handleError(helper1, "TPWMTHRS", helper2);
            }
            if (paramsToValidate.TCOOLTHRS == -1)
            {
                handleError(helper1, "TCOOLTHRS", helper2);
            }
            if (paramsToValidate.THIGH == -1)
            {
                handleError(helper1, "THIGH", helper2);
            }
            for (int i = 0; i < paramsToValidate.RampParameters.Count; ++i)
            {
                validateRampParameters(paramsToValidate.RampParameters[i]);
            }
            return true;
        }
        /// <summary>
        /// Checks the ramp values against the -1 sentinel and names the ramp by its ID in the
        /// message, so a bad value can be traced to a specific RampParameters element.
        /// </summary>
        private static bool validateRampParameters(TMCRampParameters paramsToValidate)
        {
            string helper1 = "Missing or invalid ramp value: ";
            string helper2 = ", ramp: " + Convert.ToString(paramsToValidate.ID);
            if (paramsToValidate.VSTART == -1)
            {
                handleError(helper1, "VSTART", helper2);
            }
            if (paramsToValidate.A1 == -1)
            {
                handleError(helper1, "A1", helper2);
            }
            if (paramsToValidate.AMAX == -1)
            {
                handleError(helper1, "AMAX", helper2);
            }
            if (paramsToValidate.VMAX == -1)
            {
                handleError(helper1, "VMAX", helper2);
            }
            if (paramsToValidate.DMAX == -1)
            {
                handleError(helper1, "DMAX", helper2);
            }
            if (paramsToValidate.D1 == -1)
            {
                handleError(helper1, "D1", helper2);
            }
            if (paramsToValidate.VSTOP == -1)
            {
                handleError(helper1, "VSTOP", helper2);
            }
            return true;
        }

        /// <summary>
        /// Every failure path in the reader ends here. The message is the error text followed
        /// directly by the location with nothing in between, which is why callers end their error
        /// text with ": ", as in "XML node missing: IRUN".
        /// </summary>
        private static void handleError(string error, string location)
        {
            throw new Exception(error + location);
        }
        /// <summary>
        /// Three-part form used by validation, e.g. "Missing or invalid motorconfig value: " +
        /// "THIGH" + ", axis: 2".
        /// </summary>
        private static void handleError(string error, string location, string value)
        {
            throw new Exception(error + location + value);
        }
    }
}
