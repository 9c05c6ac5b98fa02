/*
 * Describes an inclusive range of tooth indices and offers a copy constructor.
 */
namespace DentInfoModul
{
  public sealed class Segment
  {
    public int IndexOfLastTooth { get; set; }

    public int IndexOfFirstTooth { get; set; }

    public Segment(int indexOfFirstTooth, int indexOfLastTooth)
    {
      this.IndexOfFirstTooth = indexOfFirstTooth;
      this.IndexOfLastTooth = indexOfLastTooth;
    }

    public Segment(Segment seg)
    {
      this.IndexOfFirstTooth = seg.IndexOfFirstTooth;
      this.IndexOfLastTooth = seg.IndexOfLastTooth;
    }

    /// <summary>
    /// Both ends count, so a segment from 3 to 5 has size 3 and a single-tooth segment has size 1.
    /// </summary>
    public int SegmentSize() => this.IndexOfLastTooth - this.IndexOfFirstTooth + 1;

    public bool Contains(int index) => index >= this.IndexOfFirstTooth && index <= this.IndexOfLastTooth;
  }
}
