// Stand-in for HOTween (Holoville.HOTween), the tween engine: one animated field or property of a tween's target (float, Vector3 or Quaternion), found by reflection once per tween.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	internal sealed class TweenProperty
	{
		private enum ValueKind
		{
			Float,
			Vector3,
			Quaternion
		}

		private const BindingFlags MEMBER_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private string m_name;
		private FieldInfo m_field;
		private PropertyInfo m_property;
		private ValueKind m_kind;
		private object m_value;
		private bool m_relative;

		private float[] m_start = new float[3];
		private float[] m_end = new float[3];

		internal TweenProperty(object target, string name, object value, bool relative)
		{
			m_name = name;
			m_value = value;
			m_relative = relative;

			Type memberType = null;
			for (Type type = target.GetType(); type != null && memberType == null; type = type.BaseType)
			{
				PropertyInfo property = type.GetProperty(name, MEMBER_FLAGS);
				if (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
				{
					m_property = property;
					memberType = property.PropertyType;
					break;
				}
				FieldInfo field = type.GetField(name, MEMBER_FLAGS);
				if (field != null)
				{
					m_field = field;
					memberType = field.FieldType;
				}
			}

			if (memberType == null)
			{
				throw new ArgumentException("HOTween: " + target.GetType().Name + " has no writable field or property \"" + name + "\"");
			}

			if (memberType == typeof(float))
			{
				m_kind = ValueKind.Float;
			}
			else if (memberType == typeof(Vector3))
			{
				m_kind = ValueKind.Vector3;
			}
			else if (memberType == typeof(Quaternion))
			{
				m_kind = ValueKind.Quaternion;
			}
			else
			{
				// Any member type other than float, Vector3 or Quaternion throws here, whereas
				// HOTween itself also tweens other types, such as Color, Vector2 and int, through
				// its plugins.
				throw new ArgumentException("HOTween: cannot tween \"" + name + "\" of type " + memberType.Name);
			}
		}

		// Tween to the value: starts at the current value.
		internal void SetupTo(object target)
		{
			Read(target, m_start);
			float[] value = ValueComponents();
			for (int i = 0; i < 3; i++)
			{
				m_end[i] = m_relative ? m_start[i] + value[i] : value[i];
			}
			if (m_kind == ValueKind.Quaternion && !m_relative)
			{
				ShortestAngles(m_start, m_end);
			}
		}

		// Tween from the value: ends at the current value.
		internal void SetupFrom(object target)
		{
			Read(target, m_end);
			float[] value = ValueComponents();
			for (int i = 0; i < 3; i++)
			{
				m_start[i] = m_relative ? m_end[i] + value[i] : value[i];
			}
			if (m_kind == ValueKind.Quaternion && !m_relative)
			{
				ShortestAngles(m_end, m_start);
			}
		}

		// ratio: 0 at the start value, 1 at the end value
		internal void Apply(object target, float ratio)
		{
			float x = m_start[0] + (m_end[0] - m_start[0]) * ratio;
			float y = m_start[1] + (m_end[1] - m_start[1]) * ratio;
			float z = m_start[2] + (m_end[2] - m_start[2]) * ratio;

			object boxed;
			switch (m_kind)
			{
				case ValueKind.Float:
				{
					boxed = x;
					break;
				}
				case ValueKind.Vector3:
				{
					boxed = new Vector3(x, y, z);
					break;
				}
				default:
				{
					boxed = Quaternion.Euler(new Vector3(x, y, z));
					break;
				}
			}

			if (m_property != null)
			{
				m_property.SetValue(target, boxed, null);
			}
			else
			{
				m_field.SetValue(target, boxed);
			}
		}

		private void Read(object target, float[] components)
		{
			object current = m_property != null ? m_property.GetValue(target, null) : m_field.GetValue(target);
			ToComponents(current, components);
		}

		private float[] ValueComponents()
		{
			float[] components = new float[3];
			ToComponents(m_value, components);
			return components;
		}

		private void ToComponents(object value, float[] components)
		{
			components[0] = 0f;
			components[1] = 0f;
			components[2] = 0f;

			if (value is Vector3)
			{
				Vector3 v = (Vector3)value;
				components[0] = v.x;
				components[1] = v.y;
				components[2] = v.z;
			}
			else if (value is Quaternion)
			{
				Vector3 euler = ((Quaternion)value).eulerAngles;
				components[0] = euler.x;
				components[1] = euler.y;
				components[2] = euler.z;
			}
			else if (value is IConvertible && m_kind == ValueKind.Float)
			{
				components[0] = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				throw new ArgumentException("HOTween: value " + value + " does not fit \"" + m_name + "\"");
			}
		}

		// turn the way from 'from' to 'to' into the short way round, per axis
		private static void ShortestAngles(float[] from, float[] to)
		{
			for (int i = 0; i < 3; i++)
			{
				float delta = (to[i] - from[i]) % 360f;
				if (delta > 180f)
				{
					delta -= 360f;
				}
				else if (delta < -180f)
				{
					delta += 360f;
				}
				to[i] = from[i] + delta;
			}
		}
	}
}
