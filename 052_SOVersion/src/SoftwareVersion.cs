using System.Collections.Generic;

namespace SO.Version
{
	/// <summary>
	/// Class that represents versions in the form of major.patch .
	/// The class is not publicly mutable and thus is immutable also from the outside.
	/// </summary>
	public sealed class SoftwareVersion
	{
		/// <summary>
		/// Constructor for <see cref="SoftwareVersion"/>.
		/// </summary>
		public SoftwareVersion(int major, int patch)
		{
			this.Major = major;
			this.Patch = patch;
		}

		/// <summary>
		/// The major number.
		/// </summary>
		public int Major { get; }

		/// <summary>
		/// The patch number.
		/// </summary>
		public int Patch { get; }

		/// <summary>
		/// Overridden method of the base class.
		/// </summary>
		public override int GetHashCode()
		{
			// Uses both fields, so equal versions always hash alike; * binds tighter than ^, e.g.
			// 1.2 gives (1 * 397) ^ 2 = 399. Overflow wraps unless checked arithmetic is enabled.
			return Major * 397 ^ Patch;
		}

		/// <summary>
		/// Overridden method of the base class.
		/// Returns a version in the form of <c>Major</c>.<c>Patch</c>.
		/// </summary>
		public override string ToString()
		{
			return $"{Major}.{Patch}";
		}

		/// <summary>
		/// Generates a list[2] representing this version.
		/// </summary>
		public IList<int> AsInts()
		{
			return new List<int>
			{
				Major,
				Patch
			};
		}

		/// <summary>
		/// Overridden method of the base class.
		/// An object is equal to another if both are of the same type and have the same major and patch numbers.
		/// </summary>
		public override bool Equals(object obj)
		{
			// A null argument or any other type is never equal.
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}

			SoftwareVersion other = obj as SoftwareVersion;
			return other != null
			       && other.Major == Major
			       && other.Patch == Patch;
		}

		/// <summary>
		/// Implementation of the equals operator.
		/// Returns <c>true</c> if both objects are equal (and for this it calls <see cref="Equals"/>).
		/// </summary>
		public static bool operator ==(SoftwareVersion a, SoftwareVersion b)
		{
			// The casts keep these null tests from calling this operator again and recursing.
			if ((object) a == null && (object) b == null)
			{
				return true;
			}

			// Null on only one side is unequal.
			return (object) a != null && a.Equals(b);
		}

		/// <summary>
		/// Inverse form of the equals operator.
		/// </summary>
		public static bool operator !=(SoftwareVersion a, SoftwareVersion b)
		{
			return !(a == b);
		}

		/// <returns><c>true</c> if a is older than b.</returns>
		public static bool operator <(SoftwareVersion a, SoftwareVersion b)
		{
			// Throws NullReferenceException if a or b is null; equal versions give false for both
			// < and >.
			return a.IsOlderThan(b, true);
		}

		/// <returns><c>true</c> if a is newer than b.</returns>
		public static bool operator >(SoftwareVersion a, SoftwareVersion b)
		{
			return a.IsNewerThan(b, true);
		}

		/// <returns><c>true</c> if <c>this</c> is older than b.</returns>
		public bool IsOlderThan(SoftwareVersion b, bool includePatch)
		{
			// otherNums holds this version's numbers and thisNums holds b's, so the result reads
			// as "this < b".
			IList<int> otherNums = AsInts();
			IList<int> thisNums = b.AsInts();
			// With includePatch false only Major is compared, so 2.1 and 2.5 count as neither
			// older nor newer.
			int size = includePatch ? 2 : 1;
			for (int i = 0; i < size; i++)
			{
				if (otherNums[i] != thisNums[i])
				{
					return otherNums[i] < thisNums[i];
				}
			}

			// Equal in all compared parts.
			return false;
		}

		/// <returns><c>true</c> if <c>this</c> is newer than b.</returns>
		public bool IsNewerThan(SoftwareVersion b, bool includePatch)
		{
			IList<int> otherNums = AsInts();
			IList<int> thisNums = b.AsInts();
			int size = includePatch ? 2 : 1;

			for (int i = 0; i < size; i++)
			{
				if (otherNums[i] != thisNums[i])
				{
					return otherNums[i] > thisNums[i];
				}
			}

			return false;
		}
	}
}
