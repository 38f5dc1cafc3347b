// Stand-in for HOTween (Holoville.HOTween), the tween engine: a timeline of tweeners, intervals and callbacks, played (paused until Play) and looped as one.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only Play and Kill control playback in this stub; HOTween's Sequence also has Pause,
	/// Restart, Rewind and Complete.
	/// </summary>
	public class Sequence : TweenComponent
	{
		private sealed class Item
		{
			internal float time;
			internal float end;
			internal Tweener tweener;
			internal Action callback;
		}

		private List<Item> m_items = new List<Item>();
		private float m_duration;
		// position on the timeline, 0 .. duration
		private float m_position;
		private int m_loops = 1;
		private LoopType m_loopType = LoopType.Restart;
		private int m_loopsDone;
		private bool m_backwards;
		// at the very start of a forward pass: callbacks at the start time fire too
		private bool m_atPassStart = true;

		public Sequence()
		{
			m_paused = true;
			HOTween.AddComponent(this);
		}

		#region Public
		// -1: endless
		public int loops
		{
			set { m_loops = value; }
		}

		public LoopType loopType
		{
			set { m_loopType = value; }
		}

		// Adds the tweener at the end; returns the new duration.
		public float Append(Tweener tweener)
		{
			return Insert(m_duration, tweener);
		}

		public float AppendInterval(float interval)
		{
			m_duration += Math.Max(0f, interval);
			return m_duration;
		}

		public float AppendCallback(Action callback)
		{
			return InsertCallback(m_duration, callback);
		}

		public float Insert(float time, Tweener tweener)
		{
			if (tweener == null)
			{
				return m_duration;
			}
			tweener.sequence = this;
			HOTween.RemoveComponent(tweener);

			Item item = new Item();
			item.time = Math.Max(0f, time);
			item.end = item.time + tweener.fullDuration;
			item.tweener = tweener;
			m_items.Add(item);

			m_duration = Math.Max(m_duration, item.end);
			return m_duration;
		}

		public float InsertCallback(float time, Action callback)
		{
			if (callback == null)
			{
				return m_duration;
			}
			Item item = new Item();
			item.time = Math.Max(0f, time);
			item.end = item.time;
			item.callback = callback;
			m_items.Add(item);

			m_duration = Math.Max(m_duration, item.time);
			return m_duration;
		}

		public void Play()
		{
			m_paused = false;
		}

		// kills it and the tweeners in it
		public void Kill()
		{
			m_killed = true;
			foreach (Item item in m_items)
			{
				if (item.tweener != null)
				{
					item.tweener.Kill();
				}
			}
		}
		#endregion

		// the tweeners it holds, killed ones left out
		internal IEnumerable<Tweener> Tweeners()
		{
			List<Tweener> tweeners = new List<Tweener>();
			foreach (Item item in m_items)
			{
				if (item.tweener != null && !item.tweener.m_killed && !tweeners.Contains(item.tweener))
				{
					tweeners.Add(item.tweener);
				}
			}
			return tweeners;
		}

		internal override void Update(float dt)
		{
			if (!IsRunning())
			{
				return;
			}

			// tweeners of destroyed targets are dropped
			foreach (Item item in m_items)
			{
				if (item.tweener != null && !item.tweener.m_killed && item.tweener.IsTargetDestroyed())
				{
					item.tweener.Kill();
				}
			}

			if (m_duration <= 0f)
			{
				MoveTo(0f, 0f);
				if (IsRunning())
				{
					m_complete = true;
				}
				return;
			}

			float remaining = dt;
			while (remaining > 0f && IsRunning())
			{
				float from = m_position;
				float to;
				bool atEdge = false;

				if (!m_backwards)
				{
					to = from + remaining;
					remaining = 0f;
					if (to >= m_duration - EPSILON)
					{
						remaining = Math.Max(0f, to - m_duration);
						to = m_duration;
						atEdge = true;
					}
				}
				else
				{
					to = from - remaining;
					remaining = 0f;
					if (to <= EPSILON)
					{
						remaining = Math.Max(0f, -to);
						to = 0f;
						atEdge = true;
					}
				}

				m_position = to;
				MoveTo(from, to);

				if (!atEdge || !IsRunning())
				{
					continue;
				}

				m_loopsDone++;
				if (m_loops >= 0 && m_loopsDone >= Math.Max(1, m_loops))
				{
					m_complete = true;
					break;
				}

				if (m_loopType == LoopType.Yoyo)
				{
					m_backwards = !m_backwards;
				}
				else
				{
					Rewind();
					m_position = 0f;
					m_atPassStart = true;
				}
			}
		}

		private void MoveTo(float from, float to)
		{
			bool forward = to >= from;
			List<Item> ordered = new List<Item>(m_items);
			List<KeyValuePair<int, Item>> indexed = new List<KeyValuePair<int, Item>>();
			for (int i = 0; i < ordered.Count; i++)
			{
				indexed.Add(new KeyValuePair<int, Item>(i, ordered[i]));
			}
			indexed.Sort((a, b) =>
			{
				int byTime = a.Value.time.CompareTo(b.Value.time);
				if (byTime == 0)
				{
					byTime = a.Key.CompareTo(b.Key);
				}
				return forward ? byTime : -byTime;
			});

			foreach (KeyValuePair<int, Item> pair in indexed)
			{
				Item item = pair.Value;
				if (item.tweener == null || item.tweener.m_killed)
				{
					continue;
				}
				bool crossed = forward
					? (item.end > from || (m_atPassStart && item.end >= from)) && item.time <= to
					: item.time < from && item.end >= to;
				if (crossed)
				{
					item.tweener.GoTo(Math.Min(Math.Max(0f, to - item.time), item.end - item.time));
					if (!IsRunning())
					{
						return;
					}
				}
			}

			foreach (KeyValuePair<int, Item> pair in indexed)
			{
				Item item = pair.Value;
				if (item.callback == null)
				{
					continue;
				}
				bool passed = forward
					? (item.time > from || (m_atPassStart && item.time >= from)) && item.time <= to
					: item.time < from && item.time >= to;
				if (passed)
				{
					Invoke(item.callback);
					if (!IsRunning())
					{
						return;
					}
				}
			}

			m_atPassStart = false;
		}

		// back to the start for the next loop, without callbacks
		private void Rewind()
		{
			for (int i = m_items.Count - 1; i >= 0; i--)
			{
				Item item = m_items[i];
				if (item.tweener != null && !item.tweener.m_killed)
				{
					item.tweener.GoTo(0f);
				}
			}
		}
	}
}
