// Stand-in for HOTween (Holoville.HOTween), the tween engine: the ease curves a tween can follow, and how a tween loops.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInOutSine,
		EaseOutBack,
		EaseOutBounce,
		EaseOutElastic
	}

	public enum LoopType
	{
		// each loop plays from the start again (the default)
		Restart,
		// every other loop plays backwards
		Yoyo
	}
}
