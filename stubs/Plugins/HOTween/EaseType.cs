// Stand-in for HOTween's EaseType: the ease curves the game picks.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		EaseOutQuad,
		EaseInOutQuad,
		EaseInCirc,
		EaseInOutSine,
		EaseOutCubic,
		EaseOutBack,
	}
}
