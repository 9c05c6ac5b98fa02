/*
 * Pairs a file name with rescan settings, a colour index and a 16-element transform that starts as
 * identity, and compares such transforms exactly.
 */
namespace ActivityControl
{
    public class ListType
    {
        public string Filename;
        public int RescanGroup = -1;
        public bool IsRescan;
        public float[] trafo;
        public int iColor = -1;

        public ListType(string filename)
        {
            Filename = filename;
            // i % 5 == 0 picks indices 0, 5, 10 and 15, the diagonal of a 4x4 matrix, so the
            // transform starts as identity.
            trafo = new float[16];
            for (var i = 0; i < 16; i++)
                trafo[i] = (i % 5 == 0) ? (float)1.0 : (float)0.0;
        }

        public ListType(string filename, int color)
            : this(filename)
        {
            iColor = color;
        }

        /// <summary>
        /// Exact float comparison that stops at the first mismatch; pTrafo needs at least 16
        /// elements.
        /// </summary>
        public bool TrafoEquals(float[] pTrafo)
        {
            if (null == pTrafo) return false;
            var bEqual = true;
            for (var i = 0; (i < 16) && bEqual; i++)
                if (bEqual)
                    bEqual = (trafo[i] == pTrafo[i]);
            return bEqual;
        }
    }
}
