using System;

namespace DalroTec {
   /// <summary>
   /// Date oriented timestamp for the DalroTec namespace that focuses on the description of a particular month in time.  This is different from the
   /// normal DateTime functionality because it completely ignores the day of the month and just simply represents the month of a year in a discrete form.
   /// Effectively speaking, it represents a particular month's timestamp in the history of the world. Note that each month is representative of a month
   /// timestamp within which any day in that month could be applicable. For this reason, it also contains a discrete timestamp for the 1st day of the month.
   /// </summary>
   public class MonthTimestamp : IComparable<MonthTimestamp> {
      /// <summary>
      /// Any int is accepted for the year. myMonth always holds 1 to 12 because every constructor
      /// goes through initialize.
      /// </summary>
      private int myYear;
      private int myMonth;

      /// <summary>
      /// Month timestamp based off of any given date/time.  All days in the given month are considered included in the MonthTimestamp.
      /// </summary>
      /// <param name="basisDate">Date whose year and month define this MonthTimestamp</param>
      public MonthTimestamp(DateTime basisDate) {
         // DateTime.Month is always 1 to 12, so the range check in initialize cannot fail here.
         // The day and time of day are dropped.
         initialize(basisDate.Year, basisDate.Month);
      }
      /// <summary>
      /// Month timestamp based off of a particular year and month
      /// </summary>
      /// <param name="year">Absolute year such as "2018" or "2019"</param>
      /// <param name="monthInYear">Month of the year within the given year.  This value must be between 1 and 12 and represents ordering in terms of Jan-Dec</param>
      public MonthTimestamp(int year, int monthInYear) {
         // Throws ArgumentException when monthInYear is outside 1 to 12. The year is not checked.
         initialize(year, monthInYear);
      }
      /// <summary>
      /// A month timestamp based on "Now", which is the actual user system time
      /// </summary>
      public static MonthTimestamp Now {
         get {
            return SO_Time.Now;
         }
      }
      /// <summary>
      /// Absolute year that this represents, such as "2018". Use <see cref="GetMonthsSince(MonthTimestamp)"/> to receive
      /// a distance between two monthly timestamps.
      /// </summary>
      /// <seealso cref="GetMonthsSince(MonthTimestamp)"/>
      public int Year {
         get {
            return myYear;
         }
      }
      /// <summary>
      /// Absolute month that this represents in the given year. Use <see cref="GetMonthsSince(MonthTimestamp)"/> to receive
      /// a distance between two monthly timestamps.
      /// </summary>
      /// <seealso cref="GetMonthsSince(MonthTimestamp)"/>
      public int Month {
         get {
            return myMonth;
         }
      }
      /// <summary>
      /// Calculates the number of months that have transpired between this MonthTimestamp and another MonthTimestamp.
      /// </summary>
      /// <param name="startReferenceTime">A "previous" MonthTimestamp to measure from</param>
      /// <returns>Number of months transpired between this and <paramref name="startReferenceTime"/></returns>
      public int GetMonthsSince(MonthTimestamp startReferenceTime) {
         if(null == startReferenceTime) {
            throw new ArgumentNullException("startReferenceTime", "A month timestamp value must be provided to determine how many months have transpired");
         }

         // A start that is earlier than this gives a positive count. For example, March 2019 since
         // October 2018 is 12 * 1 + (3 - 10) = 5, and swapping the two gives -5.
         return (12 * (myYear - startReferenceTime.Year)) + (myMonth - startReferenceTime.Month);
      }
      /// <summary>
      /// Retrieves a MonthTimestamp representing a discrete amount of months in the future.  For example, if the
      /// current MonthTimestamp represents "October 2018" and 1 month in the future is requested,
      /// then a new MonthTimestamp would be returned representing "November 2018".
      /// </summary>
      /// <param name="numMonthsInFuture">Desired number of months in the future from this MonthTimestamp</param>
      /// <returns>MonthTimestamp representing a point in time of numMonthsInFuture into the future</returns>
      public MonthTimestamp GetTimestampInFuture(int numMonthsInFuture) {
         // Subtracting 1 makes the month zero based so that December stays in its own year.
         // Math.Floor rounds negative offsets down rather than toward zero. October plus 3 gives
         // floor(12 / 12) = 1 extra year, and February minus 3 gives floor(-2 / 12) = -1.
         int numAdditionalYears = (int)Math.Floor(((this.myMonth + numMonthsInFuture - 1) / 12f));
         // The resulting month is always 1 to 12. October plus 3 becomes 13 - 12 = 1 of the next
         // year, and February minus 3 becomes -1 + 12 = 11 of the previous year.
         return new MonthTimestamp(this.myYear + numAdditionalYears, this.myMonth + numMonthsInFuture - (numAdditionalYears * 12));
      }
      /// <summary>
      /// Converts this month timestamp to a full system timestamp
      /// </summary>
      /// <returns>A DateTime object that represents this date but at the 1st day of the month</returns>
      public DateTime ToDateTime() {
         // DateTime throws ArgumentOutOfRangeException when the year lies outside 1 to 9999.
         return new DateTime(myYear, myMonth, 1);
      }
      /// <summary>
      /// Determines whether this month timestamp matches another, most likely in an older month.
      /// </summary>
      /// <param name="obj">System object to compare to</param>
      /// <returns>True if the comparison object represents the same month/year, false otherwise</returns>
      public override bool Equals(object obj) {
         // obj is typed as object, so this is a reference check rather than the overloaded
         // operator.
         if(this == obj) {
            return true;
         }
         if(null == obj) {
            return false;
         }
         // Only an exact type match compares months. Any other type falls to object reference
         // equality, which is false here because the references already differed.
         if(this.GetType() == obj.GetType()) {
            return this.CompareTo((MonthTimestamp)obj) == 0;
         }
         return base.Equals(obj);
      }
      /// <summary>
      /// Standard hash code capability of a MonthTimestamp; generally based off of the totality of the month timestamp
      /// </summary>
      /// <returns>A standard hash code with the months of the comparison</returns>
      public override int GetHashCode() {
         // Counts months from year zero, so distinct months never collide and later months give
         // larger values. For example, October 2018 is 2018 * 12 + 10 = 24226.
         return (myYear * 12) + myMonth;
      }
      /// <summary>
      /// Calculates a "less than" value between this MonthTimestamp and a comparable one.
      /// </summary>
      /// <param name="r">MonthTimestamp comparison</param>
      /// <returns>Typical C.CompareTo result.  See <see cref="IComparable{T}.CompareTo(T)"/></returns>
      public int CompareTo(MonthTimestamp r) {
         // The casts to object keep this from calling the overloaded == operator, which itself
         // calls CompareTo.
         if((object)this == (object)r) {
            return 0;
         }
         if(null == (object)r) {
            // A null argument yields the hash, which is positive for any year of 0 or later, so a
            // timestamp then sorts after null.
            return GetHashCode();
         }
         // The difference of the hashes equals GetMonthsSince(r), so its sign gives the order.
         return GetHashCode() - r.GetHashCode();
      }
      /// <summary>
      /// Equals operator overload to determine whether two MonthTimestamps match
      /// </summary>
      /// <param name="l">MonthTimestamp to check</param>
      /// <param name="r">MonthTimestamp to check</param>
      /// <returns>True if the monthly periods timestamp match</returns>
      public static bool operator ==(MonthTimestamp l, MonthTimestamp r) {
         if((object)l == (object)r) {
            return true;
         }
         // A null left with a non-null right is unequal. A null right is left to CompareTo.
         if((object)l == null) {
            return false;
         }
         return l.CompareTo(r) == 0;
      }
      /// <summary>
      /// Not equals operator overload to determine whether two MonthTimestamps do not match
      /// </summary>
      /// <param name="l">MonthTimestamp to check</param>
      /// <param name="r">MonthTimestamp to check</param>
      /// <returns>True if the months mismatch</returns>
      public static bool operator !=(MonthTimestamp l, MonthTimestamp r) {
         return !(l == r);
      }
      /// <summary>
      /// Less than operator overload to determine whether a first MonthTimestamp is in the past beyond a given second
      /// MonthTimestamp.
      /// </summary>
      /// <param name="l">MonthTimestamp to check</param>
      /// <param name="r">MonthTimestamp to compare against</param>
      /// <returns>True if the left MonthTimestamp represents a time in the past or "r"</returns>
      public static bool operator <(MonthTimestamp l, MonthTimestamp r) {
         // A null left operand counts as earlier than any right operand, null included.
         if((object)l == null) {
            return true;
         }
         return l.CompareTo(r) < 0;
      }
      /// <summary>
      /// Less than or equals operator overload to determine whether a first MonthTimestamp is in the past beyond up to and
      /// including a given second MonthTimestamp.
      /// </summary>
      /// <param name="l">MonthTimestamp to check</param>
      /// <param name="r">MonthTimestamp to compare against</param>
      /// <returns>True if the left MonthTimestamp represents a time in the past or "r"</returns>
      public static bool operator <=(MonthTimestamp l, MonthTimestamp r) {
         // Defined as not greater, so a null left operand always gives true.
         return !(l > r);
      }
      /// <summary>
      /// Greater than operator overload to determine whether a MonthTimestamp r is in the past beyond a given first
      /// MonthTimestamp "l".
      /// </summary>
      /// <param name="l">MonthTimestamp to check</param>
      /// <param name="r">MonthTimestamp to compare against</param>
      /// <returns>True if the left MonthTimestamp represents a time beyond "r"</returns>
      public static bool operator >(MonthTimestamp l, MonthTimestamp r) {
         // A null left operand is never later than anything.
         if((object)l == null) {
            return false;
         }
         return l.CompareTo(r) > 0;
      }
      /// <summary>
      /// Greater than or equals operator overload to determine whether a MonthTimestamp r is in the past beyond up to and 
      /// including a given first MonthTimestamp "l".
      /// </summary>
      /// <param name="l">MonthTimestamp to check</param>
      /// <param name="r">MonthTimestamp to compare against</param>
      /// <returns>True if the left MonthTimestamp represents a time beyond "r"</returns>
      public static bool operator >=(MonthTimestamp l, MonthTimestamp r) {
         // Defined as not less, so a null left operand always gives false.
         return !(l < r);
      }

      private void initialize(int year, int monthInYear) {
         if(monthInYear < 1 || monthInYear > 12) {
            throw new ArgumentException(String.Format("The timestamp month provided, \"{0}\", is invalid", monthInYear), "monthInYear");
         }
         this.myYear = year;
         this.myMonth = monthInYear;
      }
   }
}
