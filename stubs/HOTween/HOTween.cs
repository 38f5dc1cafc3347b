// Stand-in for HOTween (Holoville.HOTween), the tween engine: creates tweens (To, From, Shake), finds and kills them by target, and plays them every frame of the host.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		// tweeners not owned by a sequence, and sequences
		private static List<TweenComponent> s_components = new List<TweenComponent>();

		#region Public
		// from the current values to the ones in parms
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms, false);
			AddComponent(tweener);
			return tweener;
		}

		// from the values in parms (at once) to the current ones
		public static Tweener From(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms, true);
			AddComponent(tweener);
			return tweener;
		}

		public static Tweener Shake(object target, float duration, TweenParms parms, float shakeAmplitude, float shakePeriod)
		{
			Tweener tweener = new Tweener(target, duration, parms, true);
			tweener.SetElastic(shakeAmplitude, shakePeriod);
			AddComponent(tweener);
			return tweener;
		}

		public static int Kill(object target)
		{
			List<Tweener> tweeners = GetTweenersByTarget(target, true);
			foreach (Tweener tweener in tweeners)
			{
				tweener.Kill();
			}
			return tweeners.Count;
		}

		public static int Kill(Tweener tweener)
		{
			if (tweener == null || tweener.m_killed)
			{
				return 0;
			}
			tweener.Kill();
			return 1;
		}

		public static bool IsTweening(object target)
		{
			foreach (Tweener tweener in GetTweenersByTarget(target, true))
			{
				if (tweener.IsRunning())
				{
					return true;
				}
			}
			return false;
		}

		public static List<Tweener> GetTweenersByTarget(object target, bool includeNestedTweens)
		{
			List<Tweener> found = new List<Tweener>();
			foreach (TweenComponent component in s_components)
			{
				if (component.m_killed)
				{
					continue;
				}
				Tweener tweener = component as Tweener;
				if (tweener != null)
				{
					if (ReferenceEquals(tweener.target, target) && !found.Contains(tweener))
					{
						found.Add(tweener);
					}
					continue;
				}
				Sequence sequence = component as Sequence;
				if (sequence != null && includeNestedTweens)
				{
					foreach (Tweener nested in sequence.Tweeners())
					{
						if (ReferenceEquals(nested.target, target) && !found.Contains(nested))
						{
							found.Add(nested);
						}
					}
				}
			}
			return found;
		}
		#endregion

		#region Host
		/// <summary>
		/// Nothing moves unless the host calls this with the frame's elapsed time. HOTween itself
		/// updates its tweens from a component it creates for itself, and it offers update types
		/// such as LateUpdate and FixedUpdate, which this stub lacks.
		/// </summary>
		internal static void Update(float dt)
		{
			TweenComponent[] current = s_components.ToArray();
			foreach (TweenComponent component in current)
			{
				if (component.m_killed || component.m_complete)
				{
					continue;
				}
				Tweener tweener = component as Tweener;
				if (tweener != null && tweener.sequence != null)
				{
					continue;
				}
				component.Update(dt);
			}
			s_components.RemoveAll(IsFinished);
		}

		internal static void AddComponent(TweenComponent component)
		{
			s_components.Add(component);
		}

		internal static void RemoveComponent(TweenComponent component)
		{
			s_components.Remove(component);
		}

		private static bool IsFinished(TweenComponent component)
		{
			if (component.m_killed || component.m_complete)
			{
				return true;
			}
			Tweener tweener = component as Tweener;
			return tweener != null && tweener.sequence != null;
		}
		#endregion
	}
}
