/*
 * Holds two scan-mode flags and maps them to and from an integer bit mask (0x01 CompleteJaw, 0x02
 * CompleteJawFast), which is read from and written back as decimal text.
 */
using System;

namespace DentInfoModul
{
    public sealed class ScanMode
    {
        public bool CompleteJaw { get; set; }
        public bool CompleteJawFast { get; set; }

        public static ScanMode FromString(string s)
        {
            // Null or empty text gives null, not a default all-false instance.
            if (s == null)
            { return null; }

            if (s.Length == 0)
            { return null; }

            // The parsed double is truncated to int, and Init ignores bits above 0x02, so "7" sets
            // both flags.
            int d = (int)MelbeRix.TConvert.ToDoubleCheck(s);
            return new ScanMode(d);
        }

        public ScanMode()
        {
            Init(0);
        }

        public int GetInt()
        {
            int d = 0;
            if (CompleteJaw)
            { d |= 0x01; }
            if (CompleteJawFast)
            { d |= 0x02; }
            return d;
        }

        public override string ToString()
        {
            // With only CompleteJawFast set, this yields "2".
            int d = GetInt();
            return Convert.ToString(d);
        }

        private ScanMode(int d)
        {
            Init(d);
        }

        private void Init(int d)
        {
            CompleteJaw = ((d & 0x01) != 0);
            CompleteJawFast = ((d & 0x02) != 0);
        }
    }
}
