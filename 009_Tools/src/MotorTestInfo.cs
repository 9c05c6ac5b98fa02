/*
 * Loads named motor test definitions from a semicolon-separated text file in the application
 * directory and looks them up by name. The file is read line by line into settings such as
 * "KEY=value" and applied to one MotorTest object at a time. A TESTNAME entry starts a new test.
 * The previous test is kept only if its Validate call succeeds. If the file is missing, Load first
 * writes a sample file with two tests and then reads it. One shared instance, created lazily
 * through Current, holds the list, and Reload rebuilds it from the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SO_Reflection;
using BelvoVex;

namespace Tools
{
    public class MotorTestInfo
    {
        #region Singleton

        private static MotorTestInfo ourInstance;

        /// <summary>
        /// The first read creates the instance, and its constructor loads the file at once. The
        /// setter replaces the shared instance; setting null makes the next read build and load a
        /// new one.
        /// </summary>
        public static MotorTestInfo Current
        {
            get
            {
                if (ourInstance == null)
                {
                    ourInstance = new MotorTestInfo();
                }

                return ourInstance;
            }
            set { ourInstance = value; }
        }
        #endregion

        private FilePath myPathToMotorTestFile;
        /// <summary>
        /// Set while the current test has had an error or an unusable type; while set, plain
        /// settings are skipped until the next TESTNAME clears it.
        /// </summary>
        private bool myIsNextSetToBeFound;
        /// <summary>
        /// Filled by Load in file order with tests that passed Validate; Load only appends, so
        /// callers that read again must clear it first, as Reload does.
        /// </summary>
        private List<MotorTest> myTests;

        /// <summary>
        /// The result of Load is ignored here, so a failed load leaves an empty or partly filled
        /// list rather than throwing.
        /// </summary>
        public MotorTestInfo()
        {
            myTests = new List<MotorTest>();

            myPathToMotorTestFile = new FilePath(SO_App.AppDirectory, "MotorTest.txt");
            Load();
        }

        /// <summary>
        /// The match ignores case by upper-casing both sides, so "positionen ABFAHREN" finds
        /// "Positionen abfahren"; the first match in file order wins, and null means no match. The
        /// name must not be null.
        /// </summary>
        public MotorTest GetMotorTest(string name)
        {
            if (myTests == null)
            {
                return null;
            }

            for (int i = 0; i < myTests.Count; i++)
            {
                MotorTest mTest = myTests[i];

                if (mTest.Name.ToUpperInvariant().Equals(name.ToUpperInvariant()))
                {
                    return mTest;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the index is past the last test, for example index 2 with two tests
        /// loaded.
        /// </summary>
        public string GetMotorTestName(int index)
        {
            if (myTests == null)
            {
                return null;
            }

            if (myTests.Count - 1 >= index)
            {
                return myTests[index].Name;
            }

            return null;
        }

        /// <summary>
        /// Clearing first is what keeps a second load from appending every test again as a
        /// duplicate.
        /// </summary>
        public bool Reload()
        {
            if (myTests != null)
            {
                myTests.Clear();
            }
            else
            {
                myTests = new List<MotorTest>();
            }

            myPathToMotorTestFile = new FilePath(SO_App.AppDirectory, "MotorTest.txt");
            return Load();
        }

        /// <summary>
        /// Returns true after the whole file is read, and false when the file cannot be created or
        /// opened or when a read step throws.
        /// </summary>
        public bool Load()
        {
            string line = "";
            string word = "";

            MotorTest curTest = null;
            StreamReader sr = null;
            try
            {
                // A missing file is replaced by the generated sample, so a first run always has
                // two example tests to read.
                if (!myPathToMotorTestFile.FileExists())
                {
                    if (!createMotorTestFile(myPathToMotorTestFile))
                    {
                        MotorTest.log.Error("Could not create the file \"{0}\". Loading failed.",
                            myPathToMotorTestFile.Path);
                        return false;
                    }
                }

                sr = File.OpenText(myPathToMotorTestFile.Path);

                if (sr == null)
                {
                    MotorTest.log.Error("Could not open {0} for reading. aborting", myPathToMotorTestFile);
                    return false;
                }

                // Only whole lines whose trimmed text begins with "//" are skipped; "//" after a
                // setting on the same line is not treated as a comment.
                string noComment = "//";

                // Cleared per load, so an error state from an earlier read does not carry into
                // this one.
                myIsNextSetToBeFound = false;

                while ((line = sr.ReadLine()) != null)
                {
                    if (line.Trim().StartsWith(noComment))
                    {
                        continue;
                    }

                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }

                    // Each pass cuts off one entry up to the next ';'. For example, "TESTNAME=A;
                    // TESTTYPE=RANDOM; ITERATIONS=10;" gives three entries and leaves an empty
                    // line, which ends the loop.
                    while (line.Length > 0)
                    {
                        try
                        {
                            // Text after the last ';' has no separator, so IndexOf gives -1 and
                            // Substring throws; the catch below then drops the rest of that line.
                            int i = line.IndexOf(';');
                            word = line.Substring(0, i).Trim();
                            line = line.Substring(i + 1).Trim();
                        }
                        catch (Exception)
                        {
                            line = "";
                            word = "";
                            continue;
                        }

                        // A new test name closes the test built so far, which is kept only if it
                        // validates, and clears the error flag for the new test.
                        if (word.ToUpperInvariant().StartsWith("TESTNAME"))
                        {
                            myIsNextSetToBeFound = false;
                            if (curTest != null)
                            {
                                if (curTest.Validate())
                                {
                                    MotorTest.log.Error("MotorTest {0} found in MotorTest.txt!", curTest.Name);
                                    myTests.Add(curTest);
                                }
                            }

                            curTest = new MotorTest();

                            // With no '=', IndexOf gives -1, so the whole entry becomes the name.
                            string name = word.Substring(word.IndexOf('=') + 1).Trim();

                            curTest.Name = name;
                        }
                        else
                        {
                            if (word.ToUpperInvariant().StartsWith("TESTTYPE"))
                            {
                                // A TESTTYPE before any TESTNAME has no test to set, so the flag
                                // makes the following settings be skipped as well.
                                if (curTest == null)
                                {
                                    MotorTest.log.Error(
                                        "cannot read in value TESTTYPE from motortest.txt because motortest tag was not found before (and this means motortest object is null");
                                    myIsNextSetToBeFound = true;
                                    continue;
                                }

                                string value = word.Substring(word.IndexOf('=') + 1).Trim().ToUpperInvariant();
                                if (value.Equals("SEQUENCE"))
                                {
                                    curTest.TestType = MotorTestType.Sequence;
                                }
                                else if (value.Equals("RANDOM"))
                                {
                                    curTest.TestType = MotorTestType.Random;
                                }
                                else if (value.Equals("STEPS"))
                                {
                                    MotorTest.log.Error("no longer supported testtype: {0}", value);
                                    // STEPS leaves the type unchanged and sets the flag, so the
                                    // rest of this test's settings are ignored.
                                    myIsNextSetToBeFound = true;
                                }
                                else
                                {
                                    MotorTest.log.Error("unknown testtype: {0}", value);
                                    myIsNextSetToBeFound = true;
                                    continue;
                                }
                            }
                            else
                            {
                                // TESTTYPE is still read while the flag is set; only the other
                                // settings are skipped here.
                                if (myIsNextSetToBeFound)
                                {
                                    continue;
                                }
                                else
                                {
                                    parseWord(curTest, word, Settings.NumericalCulture);
                                }
                            }
                        }
                    }
                }

                // The last test has no following TESTNAME to close it, so it is validated and kept
                // here.
                if (curTest != null)
                {
                    if (curTest.Validate())
                    {
                        MotorTest.log.Debug("MotorTest {0} found in MotorTest.txt!", curTest.Name);
                        myTests.Add(curTest);
                    }
                }
            }
            catch (Exception ex)
            {
                // Tests added before the failure stay in the list even though false is returned.
                MotorTest.log.Error(ex, "Exception in MotorTestInfo::Load(); line = {0}; word = {1}", line, word);

                if (curTest != null)
                {
                    MotorTest.log.Error("Motortest name was = {0};", curTest.Name);
                }

                if (sr != null)
                {
                    sr.Close();
                }
                return false;
            }

            sr.Close();
            return true;
        }

        /// <summary>
        /// Uses the same upper-cased comparison as GetMotorTest but only reports whether a match
        /// exists.
        /// </summary>
        bool isSetAvailable(string name)
        {
            if (myTests == null)
            {
                return false;
            }

            for (int i = 0; i < myTests.Count; i++)
            {
                if (myTests[i].Name.ToUpperInvariant().Equals(name.ToUpperInvariant()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies one "KEY=value" entry to the given test according to its TestType. It returns
        /// false, and sets the flag so later settings of this test are skipped, when there is no
        /// test yet or a value cannot be parsed.
        /// </summary>
        bool parseWord(MotorTest motortest, string word, CultureInfo culture)
        {
            if (motortest == null)
            {
                MotorTest.log.Error(
                    "cannot read in value from motortest.txt because motortest tag was not found before (and this means motortest object is null");
                myIsNextSetToBeFound = true;
                return false;
            }

            try
            {
                // An entry without '=' makes the second Substring get a length of -1 and throw,
                // which ends in the catch below.
                string words = word.Substring(word.IndexOf('=') + 1).Trim();
                word = word.Substring(0, word.IndexOf('=')).Trim();

                #region Sequence

                // For Sequence tests only POSITION is read; any other key is ignored and still
                // returns true. Each POSITION adds one more entry in file order.
                if (motortest.TestType == MotorTestType.Sequence)
                {
                    if (word.ToUpperInvariant().Equals("POSITION"))
                    {
                        if (motortest.listMotorPositions == null)
                        {
                            motortest.listMotorPositions = new List<MotorTestPosition>();
                        }

                        // For example, "180|30|180|90" gives carrier 180, excenter 30, spin 180
                        // and wedge 90. Fewer than three '|' makes a Substring throw, so no
                        // position is added.
                        MotorTestPosition motorPos = new MotorTestPosition();

                        // A POSITION value is carrier|excenter|spin|wedge. Each part is read as a
                        // double and truncated toward zero. A '.' is replaced by the decimal
                        // separator of the given culture and parsed with that culture, so "12.7"
                        // becomes 12.
                        string tmp = words.Substring(0, words.IndexOf('|')).Trim();
                        tmp = tmp.Replace(".", culture.NumberFormat.NumberDecimalSeparator);
                        motorPos.carrier = (int) Convert.ToDouble(tmp,culture.NumberFormat);
                        words = words.Substring(words.IndexOf('|') + 1).Trim();

                        tmp = words.Substring(0, words.IndexOf('|')).Trim();
                        tmp = tmp.Replace(".", culture.NumberFormat.NumberDecimalSeparator);
                        motorPos.excenter = (int) Convert.ToDouble(tmp,culture.NumberFormat);
                        words = words.Substring(words.IndexOf('|') + 1).Trim();

                        tmp = words.Substring(0, words.IndexOf('|')).Trim();
                        tmp = tmp.Replace(".", culture.NumberFormat.NumberDecimalSeparator);
                        motorPos.spin = (int) Convert.ToDouble(tmp,culture.NumberFormat);
                        words = words.Substring( words.IndexOf('|') + 1).Trim();

                        // Everything after the third '|' is the wedge value, so a fifth part stays
                        // in this text and makes the conversion fail.
                        tmp = words;
                        tmp = tmp.Replace(".", culture.NumberFormat.NumberDecimalSeparator);
                        motorPos.wedge = (int) Convert.ToDouble(tmp,culture.NumberFormat);

                        
                        motortest.listMotorPositions.Add(motorPos);
                    }
                    return true;
                }

                #endregion

                #region Random

                // Random values are whole numbers read with the current culture, not with the
                // culture passed in; unknown keys are ignored.
                if (motortest.TestType == MotorTestType.Random)
                {
                    if (word.ToUpperInvariant().Equals("ITERATIONS"))
                    {
                        int iterations = Convert.ToInt32(words,CultureInfo.CurrentCulture.NumberFormat);
                        motortest.Iterations = iterations;
                    }
                    else if (word.ToUpperInvariant().Equals("CARRIER"))
                    {
                        // A range is "start|end". For example, "CARRIER=0|360" sets the start to 0
                        // and the end to 360, and "EXCENTER=00|60" gives 0 and 60.
                        string tmp = words.Substring(0, words.IndexOf('|')).Trim();
                        motortest.randCarrierStart = Convert.ToInt32(tmp, CultureInfo.CurrentCulture.NumberFormat);
                        words = words.Substring(words.IndexOf('|') + 1).Trim();
                        motortest.randCarrierEnd = Convert.ToInt32(words, CultureInfo.CurrentCulture.NumberFormat);
                    }
                    else if (word.ToUpperInvariant().Equals("EXCENTER"))
                    {
                        string tmp = words.Substring(0, words.IndexOf('|')).Trim();
                        motortest.randExcenterStart = Convert.ToInt32(tmp, CultureInfo.CurrentCulture.NumberFormat);
                        words = words.Substring(words.IndexOf('|') + 1).Trim();
                        motortest.randExcenterEnd = Convert.ToInt32(words, CultureInfo.CurrentCulture.NumberFormat);
                    }
                    else if (word.ToUpperInvariant().Equals("SPIN"))
                    {
                        string tmp = words.Substring(0, words.IndexOf('|')).Trim();
                        motortest.randSpinStart = Convert.ToInt32(tmp, CultureInfo.CurrentCulture.NumberFormat);
                        words = words.Substring(words.IndexOf('|') + 1).Trim();
                        motortest.randSpinEnd = Convert.ToInt32(words, CultureInfo.CurrentCulture.NumberFormat);
                    }
                    else if (word.ToUpperInvariant().Equals("WEDGE"))
                    {
                        string tmp = words.Substring(0, words.IndexOf('|')).Trim();
                        motortest.randWedgeStart = Convert.ToInt32(tmp, CultureInfo.CurrentCulture.NumberFormat);
                        words = words.Substring(words.IndexOf('|') + 1).Trim();
                        motortest.randWedgeEnd = Convert.ToInt32(words, CultureInfo.CurrentCulture.NumberFormat);
                    }
                    return true;
                }

                #endregion
            }
            catch (Exception ex)
            {
                // The test's own name is logged, while word is already cut down to the key part
                // when the value failed.
                MotorTest.log.Error(ex, "Exception in MotorTestInfo:ParseWord for testset = {0} @ entry = {1}",
                    motortest.Name, word);
                myIsNextSetToBeFound = true;
                return false;
            }

            // Reached for a test whose type is neither Sequence nor Random; its settings are
            // ignored.
            return true;
        }

        /// <summary>
        /// Returns false without writing when the path is null or the file already exists, so an
        /// existing file is never overwritten.
        /// </summary>
        bool createMotorTestFile(FilePath pathToTestFile)
        {
            if (pathToTestFile == null)
            {
                return false;
            }

            MotorTest.log.Debug("creating file {0}", pathToTestFile.Path);

            try
            {
                if (pathToTestFile.FileExists())
                {
                    return false;
                }

                StreamWriter fi = File.CreateText(pathToTestFile.Path);

                if (fi == null)
                {
                    return false;
                }

                fi.WriteLine("// Beispiel 1: Zufälliges Fahren");
                fi.WriteLine("// - Ein Motortest mit zufälligen Achsfahrten.");
                fi.WriteLine("// - Dieser Test wurde automatisch durch die Software erstellt!");
                // The sample holds one RANDOM test with ten iterations and four ranges, and one
                // SEQUENCE test with seven positions. Both use the same syntax that Load parses.
                fi.WriteLine("TESTNAME=Zufälliges Fahren; TESTTYPE=RANDOM; ITERATIONS=10;");
                fi.WriteLine("CARRIER=0|360; EXCENTER=00|60; SPIN=0|360; WEDGE=0|90;");
                fi.WriteLine();
                fi.WriteLine("// Beispiel 2: Positionen abfahren");
                fi.WriteLine("// - Ein Motortest mit vordefinierten Positionen die abgefahren werden.");
                fi.WriteLine("// - Dieser Test wurde automatisch durch die Software erstellt!");
                fi.WriteLine("TESTNAME=Positionen abfahren; TESTTYPE=SEQUENCE;");
                fi.WriteLine("POSITION=0|0|0|0;");
                fi.WriteLine("POSITION=0|0|0|30;");
                fi.WriteLine("POSITION=0|0|0|60;");
                fi.WriteLine("POSITION=0|0|0|90;");
                fi.WriteLine("POSITION=180|30|180|90;");
                fi.WriteLine("POSITION=0|0|0|45;");
                fi.WriteLine("POSITION=0|0|0|0;");

                fi.Close();
            }
            catch (Exception e)
            {
                MotorTest.log.Error(e, "Exception in function CreateMotorTestFile.");
                return false;
            }

            return true;
        }
    }
}
