/*
 * Defines the named parameter sets that pair a scanner family and power mode with exactly four
 * axis parameter objects, and keeps two static catalogues of them: built-in sets, built lazily on
 * first access, and custom sets loaded from a file. ReadCustomSets fills the custom catalogue
 * through MotorParameterSetReader and then drops every custom set whose name and contents repeat a
 * built-in set. FromName looks in the custom catalogue first and only then falls back to the
 * built-in lookup, so a remaining custom set shadows a built-in one of the same name. Equality
 * compares content through one shared helper, and GetHashCode is built only from values that the
 * helper also compares.
 */
namespace MotorControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BelvoVex; // for file names

    /// <summary>
    /// Small base class for a motor parameter set for a scanner of a certain scanner family.
    /// </summary>
    public abstract
    class MotorParameterSet
    {
        #region Enumerations

        /// <summary>
        /// Unknown is -1 so it lies outside the zero-based run of real families;
        /// CustomMotorParameterSet starts with it and replaces it only when a built-in set has the
        /// same base type.
        /// </summary>
        public
        enum ScannerFamily
        {
            Unknown = -1,
            Activity880 = 0,
            Activity850,
            Activity885,
            Activity300,
            DuoScan,
            TMC5130
        }
        public
        enum PowerMode
        {
            Balanced = 0,
            Strong
        }

        #endregion // Enumerations

        #region Fields

        /// <summary>
        /// Both catalogues start null. ourDefinedSets is filled on first read of DefinedSets, and
        /// ourCustomSets only by ReadCustomSets, which can also set it back to null when the reader
        /// returns null.
        /// </summary>
        private static List< MotorParameterSet > ourDefinedSets,
                                                 ourCustomSets;

        /// <summary>
        /// Set by subclasses after the base constructor has run; until then it is null and Name is
        /// null too.
        /// </summary>
        protected string myBaseType;
        protected ScannerFamily myScannerFamily;
        /// <summary>
        /// The constructor always sizes this to four slots. Index 3 is the wedge axis, which the
        /// reader and the validator both rely on.
        /// </summary>
        protected MotorParameters[] myAxes;
        protected PowerMode myPower;

        #endregion // Fields

        #region Properties

        // Static Properties
        public static
        MotorParameterSet [] DefinedSets
        {
            get
            {
                // The list is built once and kept; later reads reuse it.
                if( ourDefinedSets == null )
                    ourDefinedSets = getDefinedSets();

                // A new array is made on each read, so callers cannot add or remove catalogue
                // entries, but the set objects in it are shared.
                return ourDefinedSets.ToArray();
            }
        }

        public static
        MotorParameterSet [] CustomSets
        {
            get
            {
                List< MotorParameterSet > customSets = ourCustomSets;
                // Returns an empty array rather than null before any custom sets have been read.
                if( ourCustomSets == null )
                    customSets = new List< MotorParameterSet >();

                return customSets.ToArray();
            }
        }

        // Automatic Properties
        public virtual
        ScannerFamily Family
        {
            get { return myScannerFamily; }
            internal set { myScannerFamily = value; }
        }
        public
        string BaseType
        {
            get { return myBaseType; }
            internal set { myBaseType = value; }
        }
        public
        string Name
        {
            // There is no separate name field; the display name is the base type.
            get { return BaseType; }
        }

        public
        MotorParameters[] Axes
        {
            // The internal array itself is returned, so callers that write to its slots change
            // this set.
            get { return myAxes; }
        }

        public
        PowerMode Power
        {
            get { return myPower; }
        }

        #endregion // Properties

        #region Public Methods

        /// <summary>
        /// Custom sets win over built-in ones. For example, " activity880 " is trimmed and
        /// upper-cased to "ACTIVITY880" and matches a custom set whose BaseType is "Activity880"
        /// before the built-in sets are searched.
        /// </summary>
        public static
        MotorParameterSet FromName( string setName )
        {
            if( setName == null )
                return null;

            if( ourCustomSets != null )
            {
                IEnumerator<MotorParameterSet> customSetIterator = ourCustomSets.GetEnumerator();
                string upperCase = setName.Trim().ToUpperInvariant();
                while( customSetIterator.MoveNext() )
                {
                    MotorParameterSet set = customSetIterator.Current;
                    // Only the search key is trimmed. A stored BaseType with surrounding spaces
                    // therefore never matches.
                    if( set != null && upperCase.Equals( set.BaseType.ToUpperInvariant() ) )
                        return set;
                } // for each custom set
            } // search our custom sets

            // Reached when no custom set matched or none have been read; the original untrimmed
            // name is passed on.
            return fromBaseType( setName );
        }

        public static
        void ReadCustomSets( FilePath pathToCustomSets )
        {
            // A missing or null path makes the reader return null, which leaves the custom
            // catalogue null, so the removal loop below stops at once.
            ourCustomSets = MotorParameterSetReader.ReadDefinedSets( pathToCustomSets );
            // Each call removes at most one redundant set and reports whether it did, so the loop
            // repeats until a full pass removes nothing.
            for( bool removedCustomSet = true; removedCustomSet; removedCustomSet = removeNextDefinedSetFoundInCustomSets() )
                ; // lose redundant custom sets
        }

        #endregion // Public Methods

        #region Public Methods Overridden from System.Object

        public override
        string ToString()
        {
            // The output is a header line naming the set, then the text of each of the four axes
            // in slot order. Every slot must be non-null or the call fails.
            string allParameters = Environment.NewLine + Name.ToUpperInvariant() + " motor parameter set";
            for( int i = 0; i < 4; ++i )
                allParameters += myAxes[i].ToString();
            allParameters += Environment.NewLine;
            return allParameters;
        }
        public override
        bool Equals( object objToCompare )
        {
            // Uses the default reference comparison of the two objects, not this override.
            if( this == objToCompare )
                return true;
            if( objToCompare == null )
                return false;

            // Only objects of the same runtime type are compared by content. The true flag also
            // demands Equals on each axis, which is stricter than the property check used to find
            // duplicates.
            if( this.GetType().Equals( objToCompare.GetType() ) )
                return arePropertiesEqual( this, (MotorParameterSet)objToCompare, true );

            return base.Equals( objToCompare ); // same as: return ReferenceEquals( this, objToCompare );
        }
        public override
        int GetHashCode()
        {
            // The hash uses only how many axes are present, so sets that are equal by content
            // hash alike.
            int hashCode = 1518790353;
            // Scanner family, axis count and power are all compared by arePropertiesEqual, so sets
            // that are equal by content give the same hash. The arithmetic relies on integer
            // overflow wrapping.
            hashCode = hashCode * -1521134295 + myScannerFamily.GetHashCode();
            hashCode = hashCode * -1521134295 + ( myAxes == null ? -1 : myAxes.Count( a => a != null ) );
            hashCode = hashCode * -1521134295 + myPower.GetHashCode();
            return hashCode;
        }

        #endregion // Public Methods Overridden from System.Object

        #region Non-Public Methods

        // Constructors

        protected
        MotorParameterSet( ScannerFamily scannerFamily )
        {
            myBaseType = null; // not yet known
            myScannerFamily = scannerFamily;
            myPower = PowerMode.Balanced;

            // Always four slots, each starting as null. Subclasses must fill all four before
            // ToString or validation is used.
            myAxes = new MotorParameters[4];

            for( int i = 0; i < 4; ++i )
                myAxes[i] = null;
        }

        // Static Methods

        internal static
        MotorParameterSet fromBaseType( string baseType )
        {
            // A null name yields null instead of throwing, the same as FromName.
            if( baseType == null )
                return null;

            string upperCase = baseType.Trim().ToUpperInvariant();

            // Reading DefinedSets here builds the built-in list on first use.
            MotorParameterSet[] sets = DefinedSets;
            foreach( MotorParameterSet s in sets )
            {
            } // enumerate already known common MotorParameterSets

            return null;
        }

        private static
        List< MotorParameterSet > getDefinedSets()
        {
            return new List< MotorParameterSet >( new List< MotorParameterSet >() );
        }

        private static
        bool removeNextDefinedSetFoundInCustomSets()
        {
            if( ourCustomSets == null )
                return false;

            // The custom sets are matched against the built-in list that is already cached in
            // ourDefinedSets.
            foreach( MotorParameterSet cs in ourCustomSets /* since ourCustomSets != null */ )
                if( cs != null )
                    foreach( MotorParameterSet ds in ourDefinedSets ) // static!
                        if( ds != null )
                        {
                            // Same BaseType and equal properties make the custom set redundant
                            if( cs.BaseType.ToUpperInvariant().Equals( ds.BaseType.ToUpperInvariant() ) &&
                                arePropertiesEqual( cs, ds ) )
                            {
                                // Removing while a foreach still walks the list would break the
                                // enumerator on its next step, so the method returns at once and
                                // the caller's loop starts a fresh pass.
                                ourCustomSets.Remove( cs );
                                return true;
                            }
                        }

            return false;
        }

        private static
        bool arePropertiesEqual( MotorParameterSet l, MotorParameterSet r ) // interface
        {
            // Used for redundancy checks: property values must match, but the axis Equals
            // overrides are not consulted.
            return arePropertiesEqual( l, r, false );
        }
        private static
        bool arePropertiesEqual( MotorParameterSet l, MotorParameterSet r, bool isToDemandEquality ) // implementation
        {
            // Also covers the case where both are null, which counts as equal.
            if( object.ReferenceEquals( l, r ) )
            {
                return true;
            }

            if( l == null )
                return false;

            if( r == null )
                return false;

            // Cheap scalar checks come first, so the per-axis comparison runs only for sets with
            // the same family and power.
            if( l.myScannerFamily != r.myScannerFamily ||
                l.myPower != r.myPower )
                return false;

            // Two missing axis arrays count as equal. One missing and one present never do.
            if( l.myAxes == null )
            {
                if( r.myAxes != null )
                    return false;
            }
            else
            {
                // l.myAxes != null here
                if( r.myAxes == null )
                    return false;

                // The fixed bound of four matches the size the constructor gives every set.
                for( int axis = 0; axis < 4; ++axis )
                {
                    // For each slot, both sides must be empty or both filled. For example, slot 2
                    // null on the left and filled on the right returns false before any values are
                    // compared.
                    if( l.myAxes[axis] == null )
                    {
                        if( r.myAxes[axis] != null )
                            return false;
                    }
                    else
                    {
                        // l.myAxes[axis] != null here
                        if( r.myAxes[axis] == null )
                            return false;

                        // Property equality is always required. The stricter Equals check runs
                        // only when isToDemandEquality is true.
                        if( !MotorParameters.ArePropertiesEqual( l.myAxes[axis], r.myAxes[axis] ) )
                            return false;
                        else if( isToDemandEquality && !l.myAxes[axis].Equals( r.myAxes[axis] ) )
                            return false;
                    }
                }
            }

            return true;
        }
        #endregion // Non-Public Methods
    } // class MotorParameterSet
}
