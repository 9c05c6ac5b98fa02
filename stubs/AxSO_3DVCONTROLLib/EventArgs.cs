// Stands in for the event-argument classes and handler delegates of the 3D viewer control's AxHost
// wrapper (AxSO_3DVCONTROLLib); field names follow the parameters of the control's events.
namespace AxSO_3DVCONTROLLib
{
	public class _DSO_3DVControlEvents_SelectObjCoordsEvent
	{
		public short idx;
		public float px;
		public float py;
		public float pz;
		public int shiftModifiers;
		public int mouseX;
		public int mouseY;

		public _DSO_3DVControlEvents_SelectObjCoordsEvent(short idx, float px, float py, float pz, int shiftModifiers, int mouseX, int mouseY)
		{
			this.idx = idx;
			this.px = px;
			this.py = py;
			this.pz = pz;
			this.shiftModifiers = shiftModifiers;
			this.mouseX = mouseX;
			this.mouseY = mouseY;
		}
	}

	public delegate void _DSO_3DVControlEvents_SelectObjCoordsEventHandler(object sender, _DSO_3DVControlEvents_SelectObjCoordsEvent e);

	public class _DSO_3DVControlEvents_NeedleCreatedEvent
	{
		public int id;
		public _DSO_3DVControlEvents_NeedleCreatedEvent(int id) { this.id = id; }
	}

	public delegate void _DSO_3DVControlEvents_NeedleCreatedEventHandler(object sender, _DSO_3DVControlEvents_NeedleCreatedEvent e);

	public class _DSO_3DVControlEvents_NeedleSelectedEvent
	{
		public int id;
		public _DSO_3DVControlEvents_NeedleSelectedEvent(int id) { this.id = id; }
	}

	public delegate void _DSO_3DVControlEvents_NeedleSelectedEventHandler(object sender, _DSO_3DVControlEvents_NeedleSelectedEvent e);

	public class _DSO_3DVControlEvents_NeedleDeletedEvent
	{
		public int id;
		public _DSO_3DVControlEvents_NeedleDeletedEvent(int id) { this.id = id; }
	}

	public delegate void _DSO_3DVControlEvents_NeedleDeletedEventHandler(object sender, _DSO_3DVControlEvents_NeedleDeletedEvent e);

	public class _DSO_3DVControlEvents_CustomKeyDownEvent
	{
		public int nChar;
		public int nRepCnt;
		public int nFlags;
		public _DSO_3DVControlEvents_CustomKeyDownEvent(int nChar, int nRepCnt, int nFlags)
		{
			this.nChar = nChar;
			this.nRepCnt = nRepCnt;
			this.nFlags = nFlags;
		}
	}

	public delegate void _DSO_3DVControlEvents_CustomKeyDownEventHandler(object sender, _DSO_3DVControlEvents_CustomKeyDownEvent e);

	public class _DSO_3DVControlEvents_PickPointCountChangedEvent
	{
		public int newCount;
		public _DSO_3DVControlEvents_PickPointCountChangedEvent(int newCount) { this.newCount = newCount; }
	}

	public delegate void _DSO_3DVControlEvents_PickPointCountChangedEventHandler(object sender, _DSO_3DVControlEvents_PickPointCountChangedEvent e);
}
