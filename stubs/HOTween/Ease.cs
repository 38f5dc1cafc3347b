// Stand-in for HOTween (Holoville.HOTween), the tween engine: the ease equations (Robert Penner's), on a normalized time.
using System;

namespace Holoville.HOTween
{
	internal static class Ease
	{
		private const float BACK_OVERSHOOT = 1.70158f;

		internal static float Evaluate(EaseType ease, float t, float duration, float amplitude, float period)
		{
			if (t <= 0f)
			{
				return 0f;
			}
			if (t >= 1f)
			{
				return 1f;
			}

			switch (ease)
			{
				case EaseType.EaseInQuad:
				{
					return t * t;
				}
				case EaseType.EaseOutQuad:
				{
					return -t * (t - 2f);
				}
				case EaseType.EaseInOutQuad:
				{
					float s = t * 2f;
					if (s < 1f)
					{
						return 0.5f * s * s;
					}
					s -= 1f;
					return -0.5f * (s * (s - 2f) - 1f);
				}
				case EaseType.EaseInOutSine:
				{
					return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
				}
				case EaseType.EaseOutBack:
				{
					float s = t - 1f;
					return s * s * ((BACK_OVERSHOOT + 1f) * s + BACK_OVERSHOOT) + 1f;
				}
				case EaseType.EaseOutBounce:
				{
					return OutBounce(t);
				}
				case EaseType.EaseOutElastic:
				{
					return OutElastic(t, duration, amplitude, period);
				}
				default:
				{
					return t;
				}
			}
		}

		private static float OutBounce(float t)
		{
			if (t < 1f / 2.75f)
			{
				return 7.5625f * t * t;
			}
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		// The change is normalized to 1: an amplitude below it is raised to it.
		private static float OutElastic(float t, float duration, float amplitude, float period)
		{
			if (duration <= 0f)
			{
				return 1f;
			}
			float p = period > 0f ? period : duration * 0.3f;
			float a = amplitude;
			float s;
			if (a < 1f)
			{
				a = 1f;
				s = p / 4f;
			}
			else
			{
				s = p / (2f * (float)Math.PI) * (float)Math.Asin(1f / a);
			}
			return a * (float)Math.Pow(2.0, -10.0 * t) * (float)Math.Sin((t * duration - s) * (2.0 * Math.PI) / p) + 1f;
		}
	}
}
