// Stand-in for NGUI's UIDrawCall: only its clipping kinds are used.
public class UIDrawCall
{
	public enum Clipping
	{
		None,
		SoftClip,
	}
}
