using System;
using System.Collections.Generic;

namespace Tools
{
    public abstract class DentalNotationSystem
    {
        /// <summary>
        ///   The description of the dental notation system.
        /// </summary>
        public virtual string Description { get; }

        /// <summary>
        ///   Converts to tooth index.
        /// </summary>
        ///
        /// <param name="toothNum"> The Dental based Tooth Number to process. </param>
        ///
        /// <returns>
        ///   Tooth Number as integer tooth index 0 to 31
        /// </returns>
        public abstract int ToToothIndex(int toothNum);

        /// <summary>
        ///   Convert Index based tooth number to Dental form number
        /// </summary>
        ///
        /// <param name="toothIndex"> Zero based tooth index (0 to 31) </param>
        ///
        /// <returns>
        ///   Tooth Number in this notation system
        /// </returns>
        public abstract int ToToothNumber(int toothIndex);

        /// <summary>
        ///   Check if toothA is on the left side of toothB when looking at the teeth in the
        ///   toothlist.
        /// </summary>
        ///
        /// <param name="toothIndexA"> The tooth index of tooth a. </param>
        /// <param name="toothIndexB"> The tooth index of tooth b. </param>
        ///
        /// <returns>
        ///   True if left of, false if not.
        /// </returns>
        public abstract bool IsLeftOf(int toothIndexA, int toothIndexB);

        /// <summary>
        ///   Make a copy of this
        /// </summary>
        ///
        /// <returns>
        ///   The copy.
        /// </returns>
        public abstract DentalNotationSystem Clone();


        /// <summary>
        /// Lazily filled, unsynchronised cache of one instance per notation; FromText hands out
        /// clones so callers never share these instances.
        /// </summary>
        private static List<DentalNotationSystem> ourDentalNotations;

        /// <summary>
        /// Builds the list on first use; two threads arriving together may each build one, and the
        /// last assignment wins.
        /// </summary>
        private static List<DentalNotationSystem> getDentalNotations()
        {
            if (null == ourDentalNotations)
            {
                ourDentalNotations = new List<DentalNotationSystem>();
                ourDentalNotations.Add(new FDI());
                ourDentalNotations.Add(new UNS());
            }
            return ourDentalNotations;
        }

        /// <summary>
        ///   Create a dental notation from the given text
        /// </summary>
        ///
        /// <remarks>
        ///   The notation ID may either the formal name or the qualified descriptions
        /// (ignoring case). The allowed values are either "FDI" or "Europe" or "UNS" or "U"
        /// or "Universal" (also ignoring case). An empty string or null input returns null.
        /// An invalid text is also handled by returning null. </remarks>
        ///
        /// <param name="notationID"> ID of the notation. </param>
        ///
        /// <returns>
        ///   The DentalNotationSystem instance matching the given ID or null.
        /// </returns>
        public static DentalNotationSystem FromText(string notationID)
        {
            if (null == notationID)
            {
                return null;
            }
            // The registry is searched first by Name ("FDI", "UNS") and then by Description, both
            // upper-cased, so "FDI (Europe)" style text from the resource manager also matches.
            var notationIter = getDentalNotations().GetEnumerator();
            // Trimming and invariant upper-casing make the match case-insensitive and tolerant of
            // surrounding blanks; an empty string matches nothing and ends in null.
            var trimmedText = notationID.Trim().ToUpperInvariant();
            while (notationIter.MoveNext())
            {
                if (notationIter.Current.Name.ToUpperInvariant().Equals(trimmedText)
                    || notationIter.Current.Description.ToUpperInvariant().Equals(trimmedText))
                {
                    return notationIter.Current.Clone();
                }
            }
            // Fallback aliases not covered by Name or Description, e.g. "Europe", "U" or
            // "Universal", still map to a fresh instance.
            if (trimmedText.Equals("FDI") || trimmedText.Equals("EUROPE"))
            {
                return new FDI();
            }
            else if (trimmedText.Equals("UNS") || trimmedText.Equals("U") || trimmedText.Equals("UNIVERSAL"))
            {
                return new UNS();
            }
            return null;
        }

        /// <summary>
        ///   Check if two DentalNotationSystems are the same
        /// </summary>
        ///
        /// <param name="l"> The l parameter to process. </param>
        /// <param name="r"> The right instance to process. </param>
        ///
        /// <returns>
        ///   True if the left is right, false if not.
        /// </returns>
        public static bool operator ==(DentalNotationSystem l, DentalNotationSystem r)
        {
            // Reference check first, so two nulls compare equal and the same instance needs no
            // name lookup.
            if (object.ReferenceEquals(l, r))
            {
                return true;
            }
            if (null == l)
            {
                return false;
            }
            if (null == r)
            {
                return false;
            }
            // Equality rests only on Name, so two separate FDI instances compare equal; the base
            // ToString returns an empty string, so subclasses must override it to give distinct
            // names.
            return l.Name != null && l.Name.Equals(r.Name);
        }

        /// <summary>
        ///   Check if two DentalNotationSystems are not the same
        /// </summary>
        ///
        /// <param name="l"> The l parameter to process. </param>
        /// <param name="r"> The right instance to process. </param>
        ///
        /// <returns>
        ///   True if the left differs from the right, false if not.
        /// </returns>
        public static bool operator !=(DentalNotationSystem l, DentalNotationSystem r)
        {
            // Defined through == so that both operators always agree.
            return !(l == r);
        }

        /// <summary>
        ///   Convert FDI form tooth number to zero based tooth index
        /// </summary>
        ///
        /// <param name="fdiToothNum"> FDI based tooth number. </param>
        ///
        /// <returns>
        ///   Tooth index 0..31
        /// </returns>
        public static int FDIToToothIndex(int fdiToothNum)
        {
            // Index order runs along the arch: upper right 18..11 gives 0..7, upper left 21..28
            // gives 8..15, lower left 38..31 gives 16..23, lower right 41..48 gives 24..31.
            // Example: 21 gives 8, 38 gives 16.
            switch (fdiToothNum)
            {
                case 18: return 0;
                case 17: return 1;
                case 16: return 2;
                case 15: return 3;
                case 14: return 4;
                case 13: return 5;
                case 12: return 6;
                case 11: return 7;
                case 21: return 8;
                case 22: return 9;
                case 23: return 10;
                case 24: return 11;
                case 25: return 12;
                case 26: return 13;
                case 27: return 14;
                case 28: return 15;
                case 38: return 16;
                case 37: return 17;
                case 36: return 18;
                case 35: return 19;
                case 34: return 20;
                case 33: return 21;
                case 32: return 22;
                case 31: return 23;
                case 41: return 24;
                case 42: return 25;
                case 43: return 26;
                case 44: return 27;
                case 45: return 28;
                case 46: return 29;
                case 47: return 30;
                case 48: return 31;
                // Any number outside the 32 listed FDI positions, including 19, 20 or 0, throws
                // rather than returning a sentinel.
                default: throw new Exception($"The FDI tooth number \"{fdiToothNum}\" is invalid");
            }
        }

        /// <summary>
        ///   Convert Index based tooth number to FDI form number
        /// </summary>
        ///
        /// <param name="toothIndex"> Zero based tooth index (0 to 31) </param>
        ///
        /// <returns>
        ///   Tooth Number in "FDI" form
        /// </returns>
        public static int ToothIndexToFDI(int toothIndex)
        {
            // Exact inverse of FDIToToothIndex; both tables must be kept in step, so
            // ToothIndexToFDI(FDIToToothIndex(n)) == n for every valid n.
            switch (toothIndex)
            {
                case  0: return 18;
                case  1: return 17;
                case  2: return 16;
                case  3: return 15;
                case  4: return 14;
                case  5: return 13;
                case  6: return 12;
                case  7: return 11;
                case  8: return 21;
                case  9: return 22;
                case 10: return 23;
                case 11: return 24;
                case 12: return 25;
                case 13: return 26;
                case 14: return 27;
                case 15: return 28;
                case 16: return 38;
                case 17: return 37;
                case 18: return 36;
                case 19: return 35;
                case 20: return 34;
                case 21: return 33;
                case 22: return 32;
                case 23: return 31;
                case 24: return 41;
                case 25: return 42;
                case 26: return 43;
                case 27: return 44;
                case 28: return 45;
                case 29: return 46;
                case 30: return 47;
                case 31: return 48;
                default: throw new Exception($"The tooth index \"{toothIndex}\" is invalid");
            }
        }

        /// <summary>
        ///   Convert FDI form tooth number to UNS Number
        /// </summary>
        ///
        /// <param name="fdiToothNum"> FDI based tooth number. </param>
        ///
        /// <returns>
        ///   The tooth number in "UNS" form.
        /// </returns>
        public static int FDIToUNS(int fdiToothNum)
        {
            // Same order as the index table shifted by one, so FDIToUNS(n) == FDIToToothIndex(n) +
            // 1. Example: 11 gives 8, 48 gives 32.
            switch (fdiToothNum)
            {
                case 18: return 1;
                case 17: return 2;
                case 16: return 3;
                case 15: return 4;
                case 14: return 5;
                case 13: return 6;
                case 12: return 7;
                case 11: return 8;
                case 21: return 9;
                case 22: return 10;
                case 23: return 11;
                case 24: return 12;
                case 25: return 13;
                case 26: return 14;
                case 27: return 15;
                case 28: return 16;
                case 38: return 17;
                case 37: return 18;
                case 36: return 19;
                case 35: return 20;
                case 34: return 21;
                case 33: return 22;
                case 32: return 23;
                case 31: return 24;
                case 41: return 25;
                case 42: return 26;
                case 43: return 27;
                case 44: return 28;
                case 45: return 29;
                case 46: return 30;
                case 47: return 31;
                case 48: return 32;
                default: throw new Exception($"The FDI tooth number \"{fdiToothNum}\" is invalid");
            }
        }

        /// <summary>
        ///   Convert UNS tooth number to zero based tooth index
        /// </summary>
        ///
        /// <param name="unsToothNum"> UNS based tooth number (in the range 1 to 32) </param>
        ///
        /// <returns>
        ///   Zero based tooth index (0 to 31).
        /// </returns>
        public static int UNSToToothIndex(int unsToothNum)
        {
            // Unchecked: 0 or 33 give -1 or 32, which are not valid indexes; callers passing these
            // get out-of-range values instead of an exception.
            return unsToothNum - 1;
        }

        /// <summary>
        ///   Convert Index based tooth number to UNS (Universal) form number
        /// </summary>
        ///
        /// <param name="toothIndex"> Zero based tooth index (0 to 31) </param>
        ///
        /// <returns>
        ///   Tooth Number in UNS/Universal form
        /// </returns>
        public static int ToothIndexToUNS(int toothIndex)
        {
            // Unchecked like UNSToToothIndex; only indexes 0..31 give valid UNS numbers 1..32.
            return toothIndex + 1;
        }

        /// <summary>
        ///   Convert UNS form tooth number to FDI
        /// </summary>
        ///
        /// <param name="unsToothNum"> UNS based tooth number. </param>
        ///
        /// <returns>
        ///   The tooth number in "FDI" form.
        /// </returns>
        public static int UNSToFDI(int unsToothNum)
        {
            // Inverse of FDIToUNS; 0 or anything above 32 throws.
            switch (unsToothNum)
            {
                case 1:  return 18;
                case 2:  return 17;
                case 3:  return 16;
                case 4:  return 15;
                case 5:  return 14;
                case 6:  return 13;
                case 7:  return 12;
                case 8:  return 11;
                case 9:  return 21;
                case 10: return 22;
                case 11: return 23;
                case 12: return 24;
                case 13: return 25;
                case 14: return 26;
                case 15: return 27;
                case 16: return 28;
                case 17: return 38;
                case 18: return 37;
                case 19: return 36;
                case 20: return 35;
                case 21: return 34;
                case 22: return 33;
                case 23: return 32;
                case 24: return 31;
                case 25: return 41;
                case 26: return 42;
                case 27: return 43;
                case 28: return 44;
                case 29: return 45;
                case 30: return 46;
                case 31: return 47;
                case 32: return 48;
                default: throw new Exception($"The UNS tooth number \"{unsToothNum}\" is invalid");
            }
        }


        protected DentalNotationSystem() { }

        /// <summary>
        ///   Gets a name of the dental notation
        /// </summary>
        ///
        /// <value>
        ///   The name of the dental notation.
        /// </value>
        public string Name
        {
            get
            {
                // Name is the ToString result, so equality, hashing and FromText matching all
                // depend on each subclass overriding ToString.
                return this.ToString();
            }
        }

        /// <summary>
        ///   Gets the left neighbors.
        /// </summary>
        ///
        /// <param name="currentFirstToothNum"> The current first tooth number. </param>
        /// <param name="globalFirstToothNum">  The global first tooth number. </param>
        /// <param name="numNeighbors">         The number of neighbors. </param>
        ///
        /// <returns>
        ///   The left neighbors string.
        /// </returns>
        public string GetLeftNeighbors(int currentFirstToothNum, int globalFirstToothNum, int numNeighbors)
        {
            int idxA = ToToothIndex(currentFirstToothNum);
            int idxB = ToToothIndex(globalFirstToothNum);
            // Empty result when the global first tooth is not before the current one, including
            // when they are the same tooth.
            if (idxB < idxA)
            {
                // When the gap is at least numNeighbors, the range ends just before the current
                // tooth and spans exactly numNeighbors teeth.
                if (idxA - idxB >= numNeighbors)
                {
                    return $"{ToToothNumber(idxA - numNeighbors)}-{ToToothNumber(idxA - 1)}";
                }
                else if (idxA - idxB > 1)
                {
                    return $"{ToToothNumber(idxB)}-{ToToothNumber(idxA - 1)}";
                }
                else
                {
                    // Gap of exactly one tooth, so a single number is returned instead of a range.
                    // A numNeighbors of one or less still goes through the first branch, which
                    // with one gives "n-n" and with zero gives a reversed range.
                    return ToToothNumber(idxA - 1).ToString();
                }
            }
            return "";
        }

        /// <summary>
        ///   Gets the right neighbors.
        /// </summary>
        ///
        /// <param name="currentLastToothNum">  The current last tooth number. </param>
        /// <param name="globalLastToothNum">   The global last tooth number. </param>
        /// <param name="numNeighbors">         The number of neighbors. </param>
        ///
        /// <returns>
        ///   The right neighbors string.
        /// </returns>
        public string GetRightNeighbors(int currentLastToothNum, int globalLastToothNum, int numNeighbors)
        {
            int idxA = ToToothIndex(currentLastToothNum);
            int idxB = ToToothIndex(globalLastToothNum);
            if (idxB > idxA)
            {
                if (idxB - idxA >= numNeighbors)
                {
                    return $"{ToToothNumber(idxA + 1)}-{ToToothNumber(idxA + numNeighbors)}";
                }
                else if (idxB - idxA > 1)
                {
                    return $"{ToToothNumber(idxA + 1)}-{ToToothNumber(idxB)}";
                }
                else
                {
                    return ToToothNumber(idxA + 1).ToString();
                }
            }
            return "";
        }
        
        /// <summary>
        ///   Converts this object to a string representation.
        /// </summary>
        ///
        /// <returns>
        ///   A string that represents this object.
        /// </returns>
        public override string ToString()
        {
            // Empty name from the base class; a subclass without an override would compare equal
            // to any other such subclass under ==.
            return "";
        }

        /// <summary>
        ///   Compares this object to another for equality
        /// </summary>
        ///
        /// <param name="objToCompare"> The object to compare this instance to. </param>
        ///
        /// <returns>
        ///   True if the objects are considered equal, false if they are not.
        /// </returns>
        public override bool Equals(object objToCompare)
        {
            if (object.ReferenceEquals(this, objToCompare))
            {
                return true;
            }
            if (objToCompare == null)
            {
                return false;
            }
            // Same runtime type compares by Name; mixed types fall back to reference equality,
            // which is false here as the references already differ.
            if (this.GetType().Equals(objToCompare.GetType()))
            {
                DentalNotationSystem castObject = (DentalNotationSystem)objToCompare;
                return (this.Name != null) && this.Name.Equals(castObject.Name);
            }
            return base.Equals(objToCompare);
        }

        public override int GetHashCode()
        {
            // Hash depends only on Name, matching Equals so equal instances hash alike.
            int hashCode = 539060726;
            hashCode += EqualityComparer<string>.Default.GetHashCode(this.Name);
            return hashCode;
        }
    }


    public class FDI : DentalNotationSystem
    {
        /// <summary>
        /// Shared resource manager used only to localise the Description text.
        /// </summary>
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        public FDI()
        { }

        public override string Description
        {
            get
            {
                return $"FDI ({s_resources.Europe})";
            }
        }

        /// <summary>
        ///   Convert FDI form tooth number to Index based tooth number. Assumes 'toothNum' is in
        ///   a valid format - any other value will throw an exception.
        /// </summary>
        ///
        /// <param name="toothNum"> FDI based tooth number. </param>
        ///
        /// <returns>
        ///   Tooth integer index [0, 31]
        /// </returns>
        public override int ToToothIndex(int toothNum)
        {
            return FDIToToothIndex(toothNum);
        }

        /// <summary>
        ///   Convert Index based tooth number to FDI form number
        /// </summary>
        ///
        /// <param name="toothIndex"> Zero based tooth index (0 to 31) </param>
        ///
        /// <returns>
        ///   Tooth Number in "FDI" form
        /// </returns>
        public override int ToToothNumber(int toothIndex)
        {
            return ToothIndexToFDI(toothIndex);
        }

        /// <summary>
        ///   Check if toothA is on the left side of toothB when looking at the teeth in the
        ///   toothlist [18, 17, ..., 21, 22, ...]. Assumes valid tooth indexes.
        /// </summary>
        ///
        /// <param name="toothIndexA"> The tooth index of tooth a. </param>
        /// <param name="toothIndexB"> The tooth index of tooth b. </param>
        ///
        /// <returns>
        ///   True if left of, false if not.
        /// </returns>
        public override bool IsLeftOf(int toothIndexA, int toothIndexB)
        {
            // These bounds are FDI tooth numbers, not 0..31 indexes, despite the parameter names;
            // UNS.IsLeftOf passes FDI numbers here too. Values in no quadrant range return false.
            if (toothIndexA >= 11 && toothIndexA <= 18)
            {
                // Upper right quadrant
                return toothIndexB > 18 || toothIndexA > toothIndexB;
            }
            else if (toothIndexA >= 31 && toothIndexA <= 38)
            {
                // Lower left quadrant
                if (toothIndexB <= 28)
                {
                    // A lower left tooth is never left of an upper tooth.
                    return false;
                }
                return toothIndexB > 38 || toothIndexA > toothIndexB;
            }
            else if (toothIndexA >= 21 && toothIndexA <= 28)
            {
                // Upper left quadrant
                if (toothIndexB <= 18)
                {
                    // An upper left tooth is never left of an upper right tooth.
                    return false;
                }
                return toothIndexA < toothIndexB;
            }
            else if (toothIndexA >= 41 && toothIndexA <= 48)
            {
                // Lower right quadrant
                if (toothIndexB <= 38)
                {
                    return false;
                }
                // In quadrants 2 and 4 numbers grow towards the right end of the list, so a
                // smaller number is further left.
                return toothIndexA < toothIndexB;
            }
            return false;
        }


        /// <summary>
        ///   Converts this object to a string representation.
        /// </summary>
        ///
        /// <returns>
        ///   A string that represents this object.
        /// </returns>
        public override string ToString()
        {
            return "FDI";
        }

        /// <summary>
        ///   Make a copy of this DentalNotationSystem
        /// </summary>
        ///
        /// <returns>
        ///   The copy.
        /// </returns>
        public override DentalNotationSystem Clone()
        {
            return new FDI();
        }
    }


    public class UNS : DentalNotationSystem
    {
        public UNS()
        { }

        public override string Description
        {
            get
            {
                return "UNS (US)";
            }
        }

        /// <summary>
        ///   Convert UNS form tooth number to 0-based tooth index
        /// </summary>
        ///
        /// <param name="toothNum"> UNS based tooth number (in the range 1 to 32) </param>
        ///
        /// <returns>
        ///   0-based tooth index in the range [0, 31]
        /// </returns>
        public override int ToToothIndex(int toothNum)
        {
            return UNSToToothIndex(toothNum);
        }

        /// <summary>
        ///   Convert 0-based tooth index to UNS number(Universal)
        /// </summary>
        ///
        /// <param name="toothIndex"> Zero based tooth index (0 to 31) </param>
        ///
        /// <returns>
        ///   Tooth Number in UNS form
        /// </returns>
        public override int ToToothNumber(int toothIndex)
        {
            return ToothIndexToUNS(toothIndex);
        }

        /// <summary>
        ///   Check if toothA is on the left side of toothB when looking at the teeth in the
        ///   toothlist.
        /// </summary>
        ///
        /// <param name="toothIndexA"> The tooth index of tooth a. </param>
        /// <param name="toothIndexB"> The tooth index of tooth b. </param>
        ///
        /// <returns>
        ///   True if left of, false if not.
        /// </returns>
        public override bool IsLeftOf(int toothIndexA, int toothIndexB)
        {
            // UNS does not change the underlying structure - just the numbering convention, so we
            // delegate the heavy lifting to FDI in this implementation to avoid the need for any
            // additional testing.
            return new FDI().IsLeftOf(UNSToFDI(toothIndexA), UNSToFDI(toothIndexB));
        }


        /// <summary>
        ///   Converts this object to a string representation.
        /// </summary>
        ///
        /// <returns>
        ///   A string that represents this object.
        /// </returns>
        public override string ToString()
        {
            return "UNS";
        }

        /// <summary>
        ///   Make a copy of this DentalNotationSystem
        /// </summary>
        ///
        /// <returns>
        ///   The copy.
        /// </returns>
        public override DentalNotationSystem Clone()
        {
            return new UNS();
        }
    }
}
