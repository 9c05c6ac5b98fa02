/*
 * Keeps one integer of bit flags for each cell of a width-by-height grid in a single row-major
 * array, and reads, overwrites, ORs in or tests the flags of one cell at a time.
 */
namespace Tools
{
    public class BitCodeField
    {
        private int[] myBitCodeField;
        private int myWidth;

        public BitCodeField(int width, int height)
        {
            this.myWidth = width;
            this.myBitCodeField = new int[width * height];
            this.myBitCodeField.Initialize();
        }

        public int getBitCode(int x, int y)
        {
            // The index is y * width + x, so cell (2, 1) in a grid 4 wide is element 6; x is not
            // checked against the width, so an x too large reads a cell of the next row.
            return this.myBitCodeField[y * this.myWidth + x];
        }

        public void setBitCode(int x, int y, int code)
        {
            this.myBitCodeField[y * this.myWidth + x] = code;
        }

        public void addBitCode(int x, int y, int code)
        {
            this.myBitCodeField[y * this.myWidth + x] |= code;
        }

        public bool containsBitCode(int x, int y, int code)
        {
            return (this.myBitCodeField[y * this.myWidth + x] & code) > 0;
        }
    }
}
