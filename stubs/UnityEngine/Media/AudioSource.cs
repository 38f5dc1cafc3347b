// Stand-in for Unity's engine (UnityEngine.AudioSource): plays a clip (printed when audible), playing until the clip's length has passed in game time, or forever while looping.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private AudioClip m_clip;
		private float m_volume = 1f;
		private bool m_loop;
		private bool m_playOnAwake = true;
		private bool m_playing;
		private float m_playStart;

		public AudioClip clip
		{
			set { m_clip = value; }
		}

		// 0..1
		public float volume
		{
			set { m_volume = Mathf.Clamp01(value); }
		}

		public bool loop
		{
			set { m_loop = value; }
		}

		public bool playOnAwake
		{
			set { m_playOnAwake = value; }
		}

		public bool isPlaying
		{
			get
			{
				if (!m_playing || m_clip == null)
				{
					return false;
				}
				if (m_loop)
				{
					return true;
				}
				return Time.time - m_playStart < m_clip.length;
			}
		}

		// a clone (Instantiate) gets the settings, not the playing state
		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			AudioSource other = (AudioSource)source;
			m_clip = other.m_clip;
			m_volume = other.m_volume;
			m_loop = other.m_loop;
			m_playOnAwake = other.m_playOnAwake;
		}

		// starts the clip from its beginning
		public void Play()
		{
			if (m_clip == null)
			{
				m_playing = false;
				return;
			}
			m_playing = true;
			m_playStart = Time.time;
			if (m_volume > 0f)
			{
				System.Console.WriteLine("[Sound] " + m_clip.name + " vol " + m_volume.ToString("0.##", CultureInfo.InvariantCulture));
			}
		}
	}
}
