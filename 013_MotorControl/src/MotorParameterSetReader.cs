/*
 * Reads a text file of motor parameter sets and turns it into a list of CustomMotorParameterSet
 * objects, each validated before it is kept. Lines are split into ';'-terminated words. A word
 * beginning "MotorParameter" closes the current set and starts a new one named by the text after
 * '='; any other KEY=integer word is passed to parseWord, which writes the value into the axis
 * most recently selected by an "Achse" word. Two static fields carry parser state between words:
 * the current axis number and a flag that skips words until the next set header. Sets that fail
 * validation are dropped without notice, while any exception during reading is rethrown with the
 * file path added.
 */
namespace MotorControl
{
    using System;
	using System.Collections.Generic;
	using System.Linq;

	using System.IO; // StreamReader etc.

    using BelvoVex; // for file names

	/// <summary>
	/// Provides static methods to read parameter sets of stepper motor parameters such as maximum speed vmax or acceleration amax.
	/// These parameters are applied for different scanner models and different speed and current modes.
	/// </summary>
	public
	class MotorParameterSetReader
	{
        /// <summary>
        /// Returns null for a null path or a file that does not exist, and otherwise a list that
        /// may be empty.
        /// </summary>
        public static
        List< MotorParameterSet > ReadDefinedSets( FilePath pathToSetDefinitions )
		{
			if( pathToSetDefinitions == null )
				return null;

			if( !pathToSetDefinitions.FileExists() )
				return null;

			List<MotorParameterSet> motorparameterSetList = new List<MotorParameterSet>();

			StreamReader file = null;
			string parWertstring;
			string parWort;

			// A line whose trimmed text starts with this marker is skipped whole; a marker later
			// in a line is not treated as a comment.
			string näCom = "//";
			MotorParameterSet thisSet = null;

			try
			{
				file = System.IO.File.OpenText( pathToSetDefinitions.Path );

				if( file == null )
				{
					return null;
				}

				// The static flag could still be set from an earlier call, so it is cleared before
				// the first word is read.
				ourIsNextSetToBeFound = false;

				// Holds the index of the next ';' in the remaining text.
				int pos = -1; // ';'-search position
				// Lines are read one at a time. A set may span many lines because the current set
				// and axis carry over from line to line.
				while( (parWertstring = file.ReadLine()) != null )
				{
					if( parWertstring.Trim().StartsWith( näCom ) ) // reject comment-lines
						continue;
					if( parWertstring.Trim().Length == 0 ) // reject empty lines
						continue;

					// Peels one ';'-terminated word off the front of the line on each pass until
					// the line is used up.
					while( parWertstring.Length > 0 )
					{
						try
						{
							// Every word must end with ';'. With "vmax=100; amax=5" the first pass
							// yields "vmax=100" and leaves "amax=5". On the next pass IndexOf
							// returns -1, Substring throws, and the catch clears both strings, so
							// "amax=5" is dropped and the line ends.
							pos             = parWertstring.IndexOf(';');
							parWort         = parWertstring.Substring(0, pos).Trim();
							parWertstring   = parWertstring.Substring(pos + 1).Trim();
						}
						catch( Exception )
						{
							parWertstring = "";
							parWort       = "";
						}

						// The header check is case-insensitive. For
						// "MotorParameter=Activity880_fixator;" the set is named
						// "Activity880_fixator", and that name's "_FIXATOR" part gives the new set
						// strong power.
						if( parWort.ToUpperInvariant().StartsWith( "MOTORPARAMETER" ) )
						{
							// Reset flag
							ourIsNextSetToBeFound = false;

							// Store set from file content
                            if( thisSet != null && validateParameterSet( thisSet ).Equals( "OK" ) )
								motorparameterSetList.Add( thisSet );

							// Start over
							thisSet = new CustomMotorParameterSet( parWort.Substring( parWort.IndexOf( '=' ) + 1 ).Trim(';').Trim() );
							// Each new set starts without a selected axis, so its first "Achse"
							// word is not validated against an axis of the previous set.
							ourCurrentAxis = -1;
						}
						else if( !ourIsNextSetToBeFound && parWort.Length > 0 )
							parseWord( thisSet, parWort );
					} // Spalten durchlaufen
				} // Zeilen durchlaufen

                // Store set from file content
                if( thisSet != null && validateParameterSet( thisSet ).Equals( "OK" ) )
                    motorparameterSetList.Add( thisSet );
			} // file is successfully opened
			catch( Exception ex )
			{
				// The reader is closed here because the exception leaves the method before the
				// normal Close below.
				if( file != null )
					file.Close();

				// Every failure, including validation exceptions raised by parseWord, surfaces as
				// one exception naming the file, with the original kept as inner exception.
				throw new Exception(string.Format(
                                    "The following error occurred when reading the motor parameters in the motor configuration file \"{0}\": {1}",
                                    pathToSetDefinitions.Path,
                                    ex.Message
                                ), ex );
			}

			file.Close();

			// The caller gets a new list holding the same set objects.
			return new List<MotorParameterSet>( motorparameterSetList );
		} // ReadMotorParameterSets()

        #region Non-Public Methods

        // only used in local method below
        private static bool ourIsNextSetToBeFound = false;
        /// <summary>
        /// Index into the current set's Axes array, and -1 while no "Achse" word has been seen for
        /// the current set.
        /// </summary>
        private static int ourCurrentAxis = -1;

        private static
        void parseWord( MotorParameterSet set, string word )
        {
            // Words that come before the first set header have no set to go into. The flag makes
            // the caller skip further words until a header appears.
            if( set == null )
            {
                ourIsNextSetToBeFound = true;
                return;
            }

            // The axis is captured before the word is handled, so when a new "Achse" word arrives
            // this still names the previous axis for validation.
            int axNo = ourCurrentAxis;
            // Everything after the first '=' must be an integer. "vmax=1200" gives i = 1200 and
            // key "vmax". A word without '=' makes the parse or the substring below throw, which
            // ends the read.
            int i = int.Parse( word.Substring( word.IndexOf( '=' ) + 1 ) );
            word = word.Substring( 0, word.IndexOf( '=' ) );

            if( word.ToUpperInvariant().StartsWith( "ACHSE" ) )
            {
                // Validate previous axis
                int nextAxis = i;
                // Validation runs only when the axis really changes; repeating "Achse=1" under
                // axis 1 does not validate it again.
                if( -1 != ourCurrentAxis && // not for the first axis (previous axis unknown)
                    nextAxis != ourCurrentAxis )
                {
                    // A failing axis aborts the whole file through the caller's catch, unlike a
                    // failing set, which is only dropped.
                    string err = validateAxisParameters( set.Axes[axNo] );
                    if( !err.Equals( "OK" ) )
                    {
                        ourIsNextSetToBeFound = true;

                        throw new Exception( String.Format(
                                             "Validation of axis #{0} in the \"{1} \"parameter set failed due to the following error: {2}",
                                             axNo,
                                             set.BaseType,
                                             err
                                         ));
                    }
                }

                // Begin future validation for the current axis
                ourCurrentAxis = nextAxis;
            }
            else if( word.ToUpperInvariant().Equals( "VMIN" ) )
                set.Axes[axNo].vmin = i;
            else if( word.ToUpperInvariant().Equals( "VMAX" ) )
                set.Axes[axNo].vmax = i;
            else if( word.ToUpperInvariant().Equals( "AMAX" ) )
                set.Axes[axNo].amax = i;
            else if( word.ToUpperInvariant().Equals( "VMIN_REF" ) )
                set.Axes[axNo].vmin_ref = i;
            else if( word.ToUpperInvariant().Equals( "VMAX_REF" ) )
                set.Axes[axNo].vmax_ref = i;
            else if( word.ToUpperInvariant().Equals( "AMAX_REF" ) )
                set.Axes[axNo].amax_ref = i;
            else if( word.ToUpperInvariant().Equals( "REF_STEP" ) )
                set.Axes[axNo].ref_step = i;
            else if( word.ToUpperInvariant().Equals( "REF_DIFF" ) )
                set.Axes[axNo].ref_diff = i;
            else if( word.ToUpperInvariant().Equals( "AXISTYPE" ) )
                set.Axes[axNo].axistype = i;
            else if( word.ToUpperInvariant().Equals( "GEAR_RATIO" ) )
                set.Axes[axNo].gear_ratio = i;
            else if( word.ToUpperInvariant().Equals( "STEPS_PER_REV" ) )
                set.Axes[axNo].steps_per_rev = i;
            else if( word.ToUpperInvariant().Equals( "A_THRESHOLD" ) )
                set.Axes[axNo].a_threshold = i;
            else if( word.ToUpperInvariant().Equals( "IS_V0" ) )
                set.Axes[axNo].is_v0 = i;
            else if( word.ToUpperInvariant().Equals( "IS_AGTAT" ) )
                set.Axes[axNo].is_agtat = i;
            else if( word.ToUpperInvariant().Equals( "IS_ALEAT" ) )
                set.Axes[axNo].is_aleat = i;
            else if( word.ToUpperInvariant().Equals( "RM" ) )
                set.Axes[axNo].rm = i;
            else if( word.ToUpperInvariant().Equals( "REFCONF" ) )
                set.Axes[axNo].refconf = i;
            else if( word.ToUpperInvariant().Equals( "STEPPARAMETER" ) )
                set.Axes[axNo].stepparameter = i;
            else if( word.ToUpperInvariant().Equals( "PULDIV" ) )
                set.Axes[axNo].puldiv = i;
            else if( word.ToUpperInvariant().Equals( "RMPDIV" ) )
                set.Axes[axNo].rmpdiv = i;

            // depending on MotorParameters derived type:
            else if( word.ToUpperInvariant().Equals( "VMIN00" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[ 0] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN01" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[ 1] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN02" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[ 2] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN03" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[ 3] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN04" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[ 4] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN05" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[ 5] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN06" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[ 6] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN07" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[ 7] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN08" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[ 8] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN09" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[ 9] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN10" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[10] = i;
            else if( word.ToUpperInvariant().Equals( "VMIN11" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmin_lookup[11] = i;

            else if( word.ToUpperInvariant().Equals( "VMAX00" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[ 0] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX01" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[ 1] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX02" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[ 2] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX03" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[ 3] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX04" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[ 4] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX05" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[ 5] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX06" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[ 6] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX07" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[ 7] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX08" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[ 8] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX09" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[ 9] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX10" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[10] = i;
            else if( word.ToUpperInvariant().Equals( "VMAX11" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).vmax_lookup[11] = i;

            else if( word.ToUpperInvariant().Equals( "AMAX00" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[ 0] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX01" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[ 1] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX02" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[ 2] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX03" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[ 3] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX04" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[ 4] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX05" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[ 5] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX06" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[ 6] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX07" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[ 7] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX08" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[ 8] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX09" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[ 9] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX10" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[10] = i;
            else if( word.ToUpperInvariant().Equals( "AMAX11" ) )
                ( set.Axes[axNo] as WedgeAxisMotorParameters ).amax_lookup[11] = i;
        }

        // Methods returning error message or "OK"
        private static
        string validateParameterSet( MotorParameterSet setToValidate )
        {
            // Every failure path returns a text that explains it, and only a fully valid set
            // returns "OK". The caller compares against that text.
            if( setToValidate == null )
                return "No motor parameter set was provided to be validated";

            if( setToValidate.BaseType == null ||
                setToValidate.BaseType.Length <= 0 )
                return "MotorParameter set has no base type";

            // All four axes are checked, so a set whose file named fewer axes fails if the
            // untouched axes still hold negative values.
            for( int i = 0; i < 4; ++i )
            {
                string err = validateAxisParameters( setToValidate.Axes[i] );
                if( !err.Equals( "OK" ) )
                    return String.Format( "Axis #{0} of the motor parameter set \"{1}\" could not be validated due to the following error: {2}",
                                          i,
                                          setToValidate.BaseType,
                                          err );
            }

            return "OK";
        } // validate motor parameter set

        private static
        string validateAxisParameters( MotorParameters paramsToValidate )
        {
            if( paramsToValidate == null )
                return "No axis parameters were provided to be validated";

            // Each check rejects a negative value, so a field left at a negative starting value
            // fails until the file assigns it.
            if( paramsToValidate.achse < 0 )
                return "The axis parameters have not been assigned a number";

            if( paramsToValidate.vmin < 0 )
                return "The axis parameters have an invalid vmin";

            if( paramsToValidate.vmax < 0 )
                return "The axis parameters have an invalid vmax";

            if( paramsToValidate.amax < 0 )
                return "The axis parameters have an invalid amax";

            if( paramsToValidate.vmin_ref < 0 )
                return "The axis parameters have an invalid vmin_ref";

            if( paramsToValidate.vmax_ref < 0 )
                return "The axis parameters have an invalid vmax_ref";

            if( paramsToValidate.amax_ref < 0 )
                return "The axis parameters have an invalid amax_ref";

            if( paramsToValidate.ref_step < 0 )
                return "The axis parameters have an invalid ref_step";

            if( paramsToValidate.ref_diff < 0 )
                return "The axis parameters have an invalid ref_diff";

            if( paramsToValidate.axistype < 0 )
                return "The axis parameters have an invalid axistype";

            if( paramsToValidate.gear_ratio < 0 )
                return "The axis parameters have an invalid gear_ratio";

            if( paramsToValidate.steps_per_rev < 0 )
                return "The axis parameters have an invalid steps_per_rev";

            if( paramsToValidate.a_threshold < 0 )
                return "The axis parameters have an invalid a_threshold";

            if( paramsToValidate.is_v0 < 0 )
                return "The axis parameters have an invalid is_v0";

            if( paramsToValidate.is_agtat < 0 )
                return "The axis parameters have an invalid is_agtat";

            if( paramsToValidate.is_aleat < 0 )
                return "The axis parameters have an invalid is_aleat";

            if( paramsToValidate.rm < 0 )
                return "The axis parameters have an invalid rm";

            if( paramsToValidate.refconf < 0 )
                return "The axis parameters have an invalid refconf";

            if( paramsToValidate.stepparameter < 0 )
                return "The axis parameters have an invalid stepparameter";

            if( paramsToValidate.puldiv < 0 )
                return "The axis parameters have an invalid puldiv";

            if( paramsToValidate.rmpdiv < 0 )
                return "The axis parameters have an invalid rmpdiv";

            // Axis 3 is treated as the wedge axis and cast directly. This relies on slot 3 holding
            // a WedgeAxisMotorParameters, as CustomMotorParameterSet provides.
            if( 3 == paramsToValidate.achse )
            {
                WedgeAxisMotorParameters wedgeParams = (WedgeAxisMotorParameters)paramsToValidate;
                {
                    string number;
                    // All twelve entries of all three tables are checked. The wedge constructor
                    // starts every entry at -1, so a wedge axis that sets vmin00 to vmin11 but no
                    // vmax entries fails with "invalid vmax00".
                    for( int overallNo = 0; overallNo < 12; ++overallNo )
                    {
                        // Formats the index as two digits so that messages use the same key names
                        // as the file, for example 7 becomes "07".
                        number = overallNo.ToString("00");
                        if( wedgeParams.vmin_lookup[overallNo] < 0 )
                            return String.Format( "The wedge axis parameters have an invalid vmin{0}", number );

                        if( wedgeParams.vmax_lookup[overallNo] < 0 )
                            return String.Format( "The wedge axis parameters have an invalid vmax{0}", number );

                        if( wedgeParams.amax_lookup[overallNo] < 0 )
                            return String.Format( "The wedge axis parameters have an invalid amax{0}", number );
                    } // foreach possible lookup value
                } // allocate string for lookup value number
            }

            return "OK";
        } // validate axis parameters
        #endregion // Non-Public Methods
    } // class MotorParameterSetReader
}
