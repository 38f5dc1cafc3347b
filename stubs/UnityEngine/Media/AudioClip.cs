// Stand-in for Unity's engine (UnityEngine.AudioClip): a sound asset: a name and a length in seconds (the host makes silent placeholders with Create).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private float m_length;

		private AudioClip()
		{
		}

		// seconds
		public float length
		{
			get { return m_length; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (frequency <= 0)
			{
				throw new ArgumentException("AudioClip.Create: frequency must be positive");
			}
			if (channels <= 0)
			{
				throw new ArgumentException("AudioClip.Create: channels must be positive");
			}
			AudioClip clip = new AudioClip();
			clip.name = name;
			// Unity throws when lengthSamples is below 1; this stub gives such a clip length 0.
			clip.m_length = Math.Max(0, lengthSamples) / (float)frequency;
			return clip;
		}
	}
}
