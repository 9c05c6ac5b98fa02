/*
 * Holds fixed integer keys, and do-methods that XOR the current tick count with a key to form an
 * unlock code that carries the time it was made. NamedKey.setFeatureStatus undoes the XOR with its
 * own copy of the key and accepts the code only within 200 ms, so getRI and getPgD must stay equal
 * to NamedKey's copies. Where a get-method reads the tick count, the reading is overwritten or
 * unused, so every get-method returns a constant.
 */
namespace Tools
{
    using System;
   
    public static class PGDK
    {
        public static int getPgD() 
        {
            int i = Environment.TickCount / 3;
            i = 52000;
            i += 500 * i;
            return i + 7;
        }
        /// <summary>
        /// Passed with feature 256 to NamedKey.setFeatureStatus within 200 ms, this code clears
        /// that feature's lock bit. The cast back to int keeps the low 32 bits, which equal
        /// TickCount ^ getPgD().
        /// </summary>
        public static int doPgD() { return  (int) (((UInt32)Environment.TickCount) ^ getPgD() ); }
        
        public static int getSE() 
        {
            int i = 10400;
            i += 699 * i;
            return i + 12476;
        }

        public static int getCr() 
        {
            int i = (Int32)(Environment.TickCount * 0.2);
            i = 60000;
            i += 299 * i;
            i += i / 10;
            return i- 109695;
        }

        public static int doCr() { return  (int) (((UInt32)Environment.TickCount) ^ getCr() ); }

        public static int getCrCd() 
        {
            int t = Environment.TickCount;
            int i = unchecked(17340000 + 55550 + 101 - 27);
            return i;
        }

        public static int getCrC() 
        {
            int i = (Int32)(Environment.TickCount * 0.074);
            i = 40600;
            i += 1499 * i;
            i += 42000;
            return i - 177;
        }

        public static int getSS() 
        {
            int i = 123400;
            i += 199 * i;
            i += i / 10000;
            return i + 10359;
        }

        public static int doSS() { return (int) (((UInt32)Environment.TickCount ) ^ getSS() ); }

        public static int getPCE() 
        { 
            var input = 341663971;
            return input;
        }
        public static int doPCE() { return Environment.TickCount ^ getPCE() ; }

        public static int getMc() 
        {
        return 28452839;
        }
        public static int doMc() { return  Environment.TickCount ^ getMc() ; }

        public static int getCc() 
        {
        return 27217893;
        }
        public static int doCc() { return  Environment.TickCount ^ getCc() ; }

        public static int getSOc() 
        {
        return 18107421;
        }
        public static int doSOc() { return getSOc() ^  Environment.TickCount ; }

        public static int getRI() 
        {
            return 71031937;
        }
        /// <summary>
        /// Passed with feature 1 to NamedKey.setFeatureStatus within 200 ms, this code clears that
        /// feature's lock bit.
        /// </summary>
        public static int doRI() { return  getRI() ^ Environment.TickCount ; }

        public static int getCM() 
        {
        return 43279249;
        }
        public static int doCM() { return getCM() ^  Environment.TickCount ; }
    }
}
