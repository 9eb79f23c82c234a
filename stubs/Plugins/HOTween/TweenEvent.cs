// Stand-in for HOTween's TweenEvent: what a tween passes to its update and completion callbacks.
namespace Holoville.HOTween
{
	public delegate void TweenCallbackWParms(TweenEvent p_callbackData);

	public class TweenEvent
	{
		internal TweenEvent()
		{
		}
	}
}
