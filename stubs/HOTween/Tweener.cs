// Stand-in for HOTween (Holoville.HOTween), the tween engine: a tween of one target's fields or properties over time (To, From, Shake), played by itself or by a Sequence.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only Kill, Reverse and IsTweening are public in this stub; HOTween's Tweener also has Play,
	/// Pause, Restart and Complete.
	/// </summary>
	public class Tweener : TweenComponent
	{
		private object m_target;
		private float m_duration;
		private float m_delay;
		private float m_delayLeft;
		private EaseType m_ease;
		private float m_amplitude;
		private float m_period;
		private int m_loops;
		private LoopType m_loopType;
		private Action m_onStart;
		private Action m_onComplete;
		private TweenProperty[] m_properties;
		private bool m_isFrom;
		private bool m_started;
		private bool m_reversed;
		// time played, 0 .. duration * loops
		private float m_position;
		// the sequence that drives this tweener (null: HOTween's update drives it)
		private Sequence m_sequence;

		internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}
			if (parms == null)
			{
				throw new ArgumentNullException("parms");
			}

			m_target = target;
			m_duration = Math.Max(0f, duration);
			m_delay = Math.Max(0f, parms.delay);
			m_delayLeft = m_delay;
			m_ease = parms.ease;
			m_loops = parms.loops == 0 ? 1 : parms.loops;
			m_loopType = parms.loopType;
			m_onStart = parms.onStart;
			m_onComplete = parms.onComplete;
			m_isFrom = isFrom;

			List<TweenParms.PropData> props = parms.props;
			m_properties = new TweenProperty[props.Count];
			for (int i = 0; i < props.Count; i++)
			{
				m_properties[i] = new TweenProperty(target, props[i].name, props[i].value, props[i].relative);
			}

			if (m_isFrom)
			{
				foreach (TweenProperty property in m_properties)
				{
					property.SetupFrom(m_target);
				}
				Apply(0f);
			}
		}

		internal object target
		{
			get { return m_target; }
		}

		internal Sequence sequence
		{
			get { return m_sequence; }
			set { m_sequence = value; }
		}

		// delay and every loop (one loop when endless): the time a sequence gives it
		internal float fullDuration
		{
			get { return m_delay + PlaySpan(); }
		}

		// shake: an elastic From with its own amplitude and period
		internal void SetElastic(float amplitude, float period)
		{
			m_ease = EaseType.EaseOutElastic;
			m_amplitude = amplitude;
			m_period = period;
		}

		#region Public
		public bool IsTweening(object target)
		{
			return ReferenceEquals(target, m_target) && IsRunning();
		}

		public void Kill()
		{
			m_killed = true;
		}

		// plays backwards from where it is
		public void Reverse()
		{
			m_reversed = !m_reversed;
		}
		#endregion

		internal override bool IsRunning()
		{
			if (m_killed)
			{
				return false;
			}
			if (m_sequence != null)
			{
				return m_sequence.IsRunning();
			}
			return !m_complete && !m_paused;
		}

		internal bool IsTargetDestroyed()
		{
			return IsDestroyed(m_target);
		}

		internal override void Update(float dt)
		{
			if (!IsRunning())
			{
				return;
			}
			if (IsTargetDestroyed())
			{
				m_killed = true;
				return;
			}

			if (m_delayLeft > 0f)
			{
				m_delayLeft -= dt;
				if (m_delayLeft > EPSILON)
				{
					return;
				}
				dt = Math.Max(0f, -m_delayLeft);
				m_delayLeft = 0f;
			}

			if (!Begin())
			{
				return;
			}

			float span = PlaySpan();
			m_position += m_reversed ? -dt : dt;

			if (m_reversed && m_position <= EPSILON)
			{
				Finish(0f);
			}
			else if (!m_reversed && m_loops > 0 && m_position >= span - EPSILON)
			{
				Finish(span);
			}
			else
			{
				if (m_loops < 0 && m_duration > 0f)
				{
					// endless: keep the position small, on the same loop parity
					float period = m_loopType == LoopType.Yoyo ? m_duration * 2f : m_duration;
					while (m_position >= period)
					{
						m_position -= period;
					}
				}
				Apply(m_position);
			}
		}

		internal void GoTo(float time)
		{
			if (m_killed)
			{
				return;
			}
			if (time < m_delay - EPSILON && !m_started)
			{
				return;
			}
			if (!Begin())
			{
				return;
			}

			float span = PlaySpan();
			float position = Math.Min(Math.Max(0f, time - m_delay), span);
			m_position = m_reversed ? span - position : position;
			Apply(m_position);

			bool atEnd = position >= span - EPSILON;
			if (atEnd && !m_complete)
			{
				m_complete = true;
				Invoke(m_onComplete);
			}
			else if (!atEnd)
			{
				m_complete = false;
			}
		}

		private bool Begin()
		{
			if (!m_started)
			{
				m_started = true;
				if (!m_isFrom)
				{
					foreach (TweenProperty property in m_properties)
					{
						property.SetupTo(m_target);
					}
				}
				Invoke(m_onStart);
			}
			return !m_killed;
		}

		private void Finish(float position)
		{
			m_position = position;
			Apply(position);
			m_complete = true;
			Invoke(m_onComplete);
		}

		private float PlaySpan()
		{
			return m_loops < 0 ? m_duration : m_duration * m_loops;
		}

		private void Apply(float position)
		{
			float ratio;
			if (m_duration <= 0f)
			{
				ratio = 1f;
			}
			else
			{
				int loop = (int)Math.Floor(position / m_duration);
				float local = position - loop * m_duration;
				if (m_loops > 0 && loop >= m_loops)
				{
					loop = m_loops - 1;
					local = m_duration;
				}
				if (m_loopType == LoopType.Yoyo && loop % 2 == 1)
				{
					local = m_duration - local;
				}
				ratio = Ease.Evaluate(m_ease, local / m_duration, m_duration, m_amplitude, m_period);
			}

			foreach (TweenProperty property in m_properties)
			{
				property.Apply(m_target, ratio);
			}
		}
	}
}
