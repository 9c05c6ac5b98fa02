/*
 * Builds a 2D view of a die holder: each slot's location is reduced to X and Y, the average of
 * those points becomes the midpoint, and each slot becomes a circle with its physical radius,
 * placed relative to that midpoint. The second constructor takes already prepared values directly.
 * The first constructor uses the holder radius as both the width and the height of Size.
 */
using System.Drawing;
using ScanModeling.Objects;
using RaltaTor;
using SO_Shapes;
namespace SO_DentalControls
{
    public sealed class VisualizedMultiDieHolder
    {
        private SizeF mySize;

        public VisualizedMultiDieHolder( MultiDieHolder holder)
        {
          

            Size = new SizeF((float)holder.Radius, (float)holder.Radius);
            Midpoint = new Point2D(0f, 0f);
            int slotcount = holder.SlotCount;
            this.SlotCircles = new Circle[slotcount];
            // Calculate Midpoint of Visualization here to be in 2D: is average of slot midpoints
            Point2D slotLocationSummation= new Point2D();
            for (int index = 0; index < slotcount; index++)
            {
                MultiDieSlot slot = holder.GetSlot(index);
                Point2D slotMidpoint = new Point2D(slot.Location.X, slot.Location.Y);
               
                slotLocationSummation += new Vector2D(slotMidpoint.X, slotMidpoint.Y);
            }
            // Averages the summed slot positions; e.g. slots at (0,0), (4,0) and (2,6) sum to
            // (6,6) and give a midpoint of (2,2).
            Midpoint = new Point2D(slotLocationSummation.X/slotcount,slotLocationSummation.Y/ slotcount);

            // now we can create the slots as circles around the midpoint
            for (int index = 0; index < slotcount; index++)
            {
                MultiDieSlot slot = holder.GetSlot(index);
                Point2D slotMidpoint = new Point2D(slot.Location.X, slot.Location.Y);
                // Subtracting the midpoint recentres the slots around the origin, so in that
                // example the slot at (4,0) ends up at (2,-2).
                this.SlotCircles[index] = new Circle(slotMidpoint-new Vector2D(Midpoint.X,Midpoint.Y), slot.PhysicalRadius);
            }
            // The first constructor always uses an inner ring radius of 15, whatever holder it is
            // given.
            this.InnerRingRadius = 15;
        }

        public VisualizedMultiDieHolder(SizeF size,Point2D midpoint, float innerRingRadius,Circle[] slotCircles)
        {
            this.Size = size;
            this.Midpoint = midpoint;
            this.InnerRingRadius =innerRingRadius;
            this.SlotCircles = slotCircles;

        }

        public SizeF Size {
            get => mySize;
            set => mySize = value;
        }


        public Point2D Midpoint { get; set; }
        public float InnerRingRadius { get; }
        public Circle[] SlotCircles { get; }
        public int SlotCount => SlotCircles.Length;
    }
}
