/*
 * Parameters for axis 3 that add three tables of twelve entries each (minimum speed, maximum speed
 * and maximum acceleration) on top of the common axis values. Every entry starts at -1, so the
 * reader's validation rejects the axis until each entry is set. Entries can be filled by writing
 * into the arrays returned by the properties (which the file reader does), by name through
 * OverrideSetting, or by copying the scalar vmin, vmax and amax into all of them. Subclasses
 * choose which table filling to use through the virtual establishCustomWedgeAxisLookupValues.
 */
namespace MotorControl
{
    using System;

    /// <summary>
    /// Holds all data of a motor control board for an wedge axis.
    /// </summary>
    public abstract
    class WedgeAxisMotorParameters : MotorParameters
    {
        /// <summary>
        /// The axis number is always 3, the slot that parameter sets and the reader reserve for the
        /// wedge axis.
        /// </summary>
        protected WedgeAxisMotorParameters()
                : base( 3 )
        {
            myVminLookupValues = null;
            myVmaxLookupValues = null;
            myAmaxLookupValues = null;

            // One entry per lookup index, NumLookupValues long.
            myVminLookupValues = new int[NumLookupValues];
            myVmaxLookupValues = new int[NumLookupValues];
            myAmaxLookupValues = new int[NumLookupValues];
            for( uint i = 0; i < NumLookupValues; ++i )
            {
                myVminLookupValues[i] = -1;
                myVmaxLookupValues[i] = -1;
                myAmaxLookupValues[i] = -1;
            }
        }
        /// <summary>
        /// The array itself is returned, so writing to an element changes this object. The reader
        /// fills the tables this way.
        /// </summary>
        public int[] vmin_lookup
        {
            get
            { return myVminLookupValues; }
        }
        public int[] vmax_lookup
        {
            get
            { return myVmaxLookupValues; }
        }
        public int[] amax_lookup
        {
            get
            { return myAmaxLookupValues; }
        }
        public override
        string ToString()
        {
            // Base values first, then one line of twelve entries for each table, in the same
            // "key=value;" form the file reader splits.
            string allParameters = base.ToString() + string.Format("vmin00={0}; vmin01={1}; vmin02={2};", myVminLookupValues[0], myVminLookupValues[1], myVminLookupValues[2]) +
                                                    string.Format(" vmin03={0}; vmin04={1}; vmin05={2};", myVminLookupValues[3], myVminLookupValues[4], myVminLookupValues[5]) +
                                                    string.Format(" vmin06={0}; vmin07={1}; vmin08={2};", myVminLookupValues[6], myVminLookupValues[7], myVminLookupValues[8]) +
                                                    string.Format(" vmin09={0}; vmin10={1}; vmin11={2};", myVminLookupValues[9], myVminLookupValues[10], myVminLookupValues[11]) + Environment.NewLine +
                                                  string.Format("vmax00={0}; vmax01={1}; vmax02={2};", myVmaxLookupValues[0], myVmaxLookupValues[1], myVmaxLookupValues[2]) +
                                                    string.Format(" vmax03={0}; vmax04={1}; vmax05={2};", myVmaxLookupValues[3], myVmaxLookupValues[4], myVmaxLookupValues[5]) +
                                                    string.Format(" vmax06={0}; vmax07={1}; vmax08={2};", myVmaxLookupValues[6], myVmaxLookupValues[7], myVmaxLookupValues[8]) +
                                                    string.Format(" vmax09={0}; vmax10={1}; vmax11={2};", myVmaxLookupValues[9], myVmaxLookupValues[10], myVmaxLookupValues[11]) + Environment.NewLine +
                                                  string.Format("amax00={0}; amax01={1}; amax02={2};", myAmaxLookupValues[0], myAmaxLookupValues[1], myAmaxLookupValues[2]) +
                                                    string.Format(" amax03={0}; amax04={1}; amax05={2};", myAmaxLookupValues[3], myAmaxLookupValues[4], myAmaxLookupValues[5]) +
                                                    string.Format(" amax06={0}; amax07={1}; amax08={2};", myAmaxLookupValues[6], myAmaxLookupValues[7], myAmaxLookupValues[8]) +
                                                    string.Format(" amax09={0}; amax10={1}; amax11={2};", myAmaxLookupValues[9], myAmaxLookupValues[10], myAmaxLookupValues[11]);
            return allParameters;
        }

        public override
        bool OverrideSetting( string settingToOverride, uint newValue )
        {
            // Common settings are tried first, so a lookup key is handled here only when the base
            // does not accept it.
            if( base.OverrideSetting( settingToOverride, newValue ) )
                return true;
            if( settingToOverride == null )
                return false;

            // Override lookup table settings
            string upperCase = settingToOverride.Trim().ToUpperInvariant();
            {
                string number;
                // For "vmax07" the trimmed, upper-cased key "VMAX07" matches at overallNo 7 and
                // sets myVmaxLookupValues[7]. Keys outside 00 to 11 match nothing and return
                // false.
                for( int overallNo = 0; overallNo < 12; ++overallNo )
                {
                    number = overallNo.ToString( "00" );
                    if( upperCase.Equals( "VMIN" + number ) )
                    {
                        myVminLookupValues[overallNo] = (int)newValue;
                        return true;
                    }
                    else if( upperCase.Equals( "VMAX" + number ) )
                    {
                        myVmaxLookupValues[overallNo] = (int)newValue;
                        return true;
                    }
                    else if( upperCase.Equals( "AMAX" + number ) )
                    {
                        myAmaxLookupValues[overallNo] = (int)newValue;
                        return true;
                    }
                } // foreach possible lookup value
            } // allocate string for lookup value number

            return false;
        }
        /// <summary>
        /// Fills every table entry with the current scalar value, so vmin must already be set
        /// before this is called.
        /// </summary>
        protected
        void establishStandardWedgeAxisLookupValues()
        {
            for( uint i = 0; i < NumLookupValues; ++i )
            {
                myVminLookupValues[i] = vmin;
                myVmaxLookupValues[i] = vmax;
                myAmaxLookupValues[i] = amax;
            }
        }

        /// <summary>
        /// Subclasses can override this to supply their own tables. By default it gives the same
        /// flat tables as the standard method.
        /// </summary>
        protected
        virtual void establishCustomWedgeAxisLookupValues()
        {
            establishStandardWedgeAxisLookupValues();
        }

        /// <summary>
        /// The loops in OverrideSetting, ToString and the reader's validation use a fixed 12, so
        /// changing this count alone would make them disagree with the array size.
        /// </summary>
        internal
        const uint NumLookupValues = 12;
        private
        int[] myVminLookupValues,
              myVmaxLookupValues,
              myAmaxLookupValues;
    }
}
