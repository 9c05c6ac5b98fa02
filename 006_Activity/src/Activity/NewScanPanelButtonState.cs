/*
 * Holds a measurement, starting as null, and an instruction index that starts at -1 and is exposed
 * through InstructionIndex.
 */
namespace Activity
{
    public class NewScanPanelButtonState
    {
        protected Measurement measurement;
        protected int instructionIndex;

        public NewScanPanelButtonState()
        {
            measurement = null;
            instructionIndex = -1;
        }

        public int InstructionIndex
        {
            get { return instructionIndex; }
            set { instructionIndex = value; }
        }
    }
}
