// Stand-in for HOTween (Holoville.HOTween), the tween engine: what tweeners and sequences share (played by HOTween's frame update, killed, paused, complete).
namespace Holoville.HOTween
{
	public abstract class TweenComponent
	{
		internal const float EPSILON = 0.0001f;

		internal bool m_killed;
		internal bool m_paused;
		internal bool m_complete;

		// playing: neither killed, nor complete, nor paused
		internal virtual bool IsRunning()
		{
			return !m_killed && !m_complete && !m_paused;
		}

		// one frame of the global update
		internal abstract void Update(float dt);

		// a callback that throws is logged, the tweens go on
		internal static void Invoke(System.Action callback)
		{
			if (callback == null)
			{
				return;
			}
			try
			{
				callback();
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}

		internal static bool IsDestroyed(object target)
		{
			UnityEngine.Object unityObject = target as UnityEngine.Object;
			return !ReferenceEquals(unityObject, null) && unityObject == null;
		}
	}
}
