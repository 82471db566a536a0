/// <summary>
/// Kinds of touch gesture; the handlers shown act only on Tap.
/// </summary>
public enum GestureType
{
	None,
	Tap,
	Hold,
	Drag,
	DragRelease,
	Zoom,
	ZoomStart
}
