// Stand-in for HOTween (Holoville.HOTween), the tween engine: the parameters of a tween (the properties it animates, ease, delay, loops, callbacks).
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only these settings exist in this stub; HOTween's TweenParms also takes others, such as an
	/// id, auto-kill, an update type and an OnUpdate callback.
	/// </summary>
	public class TweenParms
	{
		internal struct PropData
		{
			internal string name;
			internal object value;
			internal bool relative;
		}

		private List<PropData> m_props = new List<PropData>();
		private EaseType m_ease = EaseType.EaseOutQuad;
		private float m_delay;
		private int m_loops = 1;
		private LoopType m_loopType = LoopType.Restart;
		private Action m_onStart;
		private Action m_onComplete;

		internal List<PropData> props { get { return m_props; } }
		internal EaseType ease { get { return m_ease; } }
		internal float delay { get { return m_delay; } }
		internal int loops { get { return m_loops; } }
		internal LoopType loopType { get { return m_loopType; } }
		internal Action onStart { get { return m_onStart; } }
		internal Action onComplete { get { return m_onComplete; } }

		public TweenParms Prop(string propertyName, object endValue)
		{
			return Prop(propertyName, endValue, false);
		}

		public TweenParms Prop(string propertyName, object endValue, bool isRelative)
		{
			PropData data = new PropData();
			data.name = propertyName;
			data.value = endValue;
			data.relative = isRelative;

			// a later Prop on the same name replaces the earlier one
			m_props.RemoveAll(p => p.name == propertyName);
			m_props.Add(data);
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			m_ease = easeType;
			return this;
		}

		public TweenParms Delay(float delay)
		{
			m_delay = delay;
			return this;
		}

		// loops -1: endless
		public TweenParms Loops(int loops, LoopType loopType)
		{
			m_loops = loops;
			m_loopType = loopType;
			return this;
		}

		public TweenParms OnStart(Action callback)
		{
			m_onStart = callback;
			return this;
		}

		public TweenParms OnComplete(Action callback)
		{
			m_onComplete = callback;
			return this;
		}
	}
}
