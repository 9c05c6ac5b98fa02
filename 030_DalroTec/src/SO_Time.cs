/*
 * Time unit conversion constants plus month-precision timestamps for the fixed starting month of
 * January 2000 and the current local month.
 */
using System;

namespace DalroTec;

public class SO_Time
{
	internal const Int32 ourImplementationBeginYear  = 2000;
	private  const Int32 ourImplementationBeginMonth = 1;
	public   const Int32 MonthsInYear                = 12;
	public   const Int32 HoursInDay                  = 24;
	public   const Int32 MinutesPerHour              = 60;
	public   const Int32 SecondsPerMinute            = 60;
	public   const Int32 MillisecondsPerSecond       = 1000;

	/// <summary>
	/// Builds a new MonthTimestamp for January 2000 on every read.
	/// </summary>
	public static MonthTimestamp ImplementationBeginDate
	{
		get { return new MonthTimestamp(ourImplementationBeginYear, ourImplementationBeginMonth); }
	}

	/// <summary>
	/// Takes the local clock rather than UTC and keeps only the year and month, building a new
	/// value on each read.
	/// </summary>
	public static MonthTimestamp Now
	{
		get { return new MonthTimestamp(DateTime.Now.Year, DateTime.Now.Month); }
	}
}
