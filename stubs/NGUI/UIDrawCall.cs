// Stands in for NGUI's UIDrawCall: the render queue a widget is drawn in.
public class UIDrawCall
{
	public int renderQueue;
}
