// Stand-in for Unity's engine (UnityEngine): serialized fields (public or [SerializeField]) as Unity's serializer sees them: Instantiate's copy, default values, and the clone of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal enum FieldKind
	{
		None,
		Value,      // primitive, enum, string, struct
		ObjectRef,  // UnityEngine.Object
		Array,
		List,
		Class       // [Serializable] class
	}

	internal sealed class SerializedField
	{
		internal FieldInfo field;
		internal FieldKind kind;
		internal Type elementType;
		internal FieldKind elementKind;
	}

	internal static class Serializer
	{
		/// <summary>
		/// Nested [Serializable] classes stop after 7 levels: a deeper copy gives null and a deeper
		/// default is left unset, whereas Unity's serializer allows 10 levels.
		/// </summary>
		private const int MAX_DEPTH = 7;
		private static readonly Dictionary<Type, SerializedField[]> s_plans = new Dictionary<Type, SerializedField[]>();
		private static readonly Dictionary<Type, Dictionary<string, SerializedField>> s_byName = new Dictionary<Type, Dictionary<string, SerializedField>>();

		internal static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine";
		}

		internal static FieldKind KindOf(Type t, out Type elementType)
		{
			elementType = null;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return FieldKind.Value;
			if (typeof(Object).IsAssignableFrom(t))
				return FieldKind.ObjectRef;
			if (t.IsValueType)
				return t.IsGenericType ? FieldKind.None : FieldKind.Value;
			if (t.IsArray)
			{
				if (t.GetArrayRank() != 1)
					return FieldKind.None;
				elementType = t.GetElementType();
				return IsElementType(elementType) ? FieldKind.Array : FieldKind.None;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				elementType = t.GetGenericArguments()[0];
				return IsElementType(elementType) ? FieldKind.List : FieldKind.None;
			}
			if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal)) && !t.IsGenericType)
				return FieldKind.Class;
			return FieldKind.None;
		}

		private static bool IsElementType(Type t)
		{
			Type inner;
			FieldKind k = KindOf(t, out inner);
			return k == FieldKind.Value || k == FieldKind.ObjectRef || k == FieldKind.Class;
		}

		internal static SerializedField[] GetPlan(Type type)
		{
			SerializedField[] plan;
			if (s_plans.TryGetValue(type, out plan))
				return plan;
			List<SerializedField> fields = new List<SerializedField>();
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
				chain.Insert(0, t);
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
						continue;
					Type elementType;
					FieldKind kind = KindOf(f.FieldType, out elementType);
					if (kind == FieldKind.None)
						continue;
					SerializedField sf = new SerializedField();
					sf.field = f;
					sf.kind = kind;
					sf.elementType = elementType;
					if (elementType != null)
					{
						Type unused;
						sf.elementKind = KindOf(elementType, out unused);
					}
					fields.Add(sf);
				}
			}
			plan = fields.ToArray();
			s_plans[type] = plan;
			return plan;
		}

		internal static SerializedField FindField(Type type, string name)
		{
			Dictionary<string, SerializedField> byName;
			if (!s_byName.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, SerializedField>();
				foreach (SerializedField sf in GetPlan(type))
					byName[sf.field.Name] = sf;
				s_byName[type] = byName;
			}
			SerializedField result;
			byName.TryGetValue(name, out result);
			return result;
		}

		#region Copy

		internal static void CopyFields(object source, object target, Func<Object, Object> map, int depth = 0)
		{
			foreach (SerializedField sf in GetPlan(target.GetType()))
			{
				object value = sf.field.GetValue(source);
				sf.field.SetValue(target, CopyValue(value, sf.kind, sf.field.FieldType, sf.elementType, sf.elementKind, map, depth));
			}
		}

		private static object CopyValue(object value, FieldKind kind, Type type, Type elementType, FieldKind elementKind, Func<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			switch (kind)
			{
				case FieldKind.Value:
					return value;
				case FieldKind.ObjectRef:
					return map((Object)value);
				case FieldKind.Array:
				{
					Array source = (Array)value;
					Array copy = Array.CreateInstance(elementType, source.Length);
					for (int i = 0; i < source.Length; i++)
						copy.SetValue(CopyValue(source.GetValue(i), elementKind, elementType, null, FieldKind.None, map, depth), i);
					return copy;
				}
				case FieldKind.List:
				{
					IList source = (IList)value;
					IList copy = (IList)Activator.CreateInstance(type);
					foreach (object item in source)
						copy.Add(CopyValue(item, elementKind, elementType, null, FieldKind.None, map, depth));
					return copy;
				}
				case FieldKind.Class:
				{
					if (depth >= MAX_DEPTH)
						return null;
					object copy = Activator.CreateInstance(type, true);
					CopyFields(value, copy, map, depth + 1);
					return copy;
				}
			}
			return null;
		}

		#endregion

		#region Defaults

		internal static void InitDefaults(object target, int depth = 0)
		{
			Type type = target.GetType();
			if (IsEngineType(type))
				return;
			foreach (SerializedField sf in GetPlan(type))
			{
				object value = sf.field.GetValue(target);
				if (value != null)
				{
					if (sf.kind == FieldKind.Class && depth < MAX_DEPTH)
						InitDefaults(value, depth + 1);
					continue;
				}
				switch (sf.kind)
				{
					case FieldKind.Value:
						if (sf.field.FieldType == typeof(string))
							sf.field.SetValue(target, string.Empty);
						break;
					case FieldKind.Array:
						sf.field.SetValue(target, Array.CreateInstance(sf.elementType, 0));
						break;
					case FieldKind.List:
						sf.field.SetValue(target, Activator.CreateInstance(sf.field.FieldType));
						break;
					case FieldKind.Class:
						if (depth < MAX_DEPTH)
						{
							object instance = Activator.CreateInstance(sf.field.FieldType, true);
							InitDefaults(instance, depth + 1);
							sf.field.SetValue(target, instance);
						}
						break;
				}
			}
		}

		#endregion
	}

	// Instantiate: clones a whole hierarchy like Unity
	internal static class Cloner
	{
		internal static Object Clone(Object original)
		{
			if ((object)original == null || original.m_destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");

			ScriptableObject asset = original as ScriptableObject;
			if (asset != null)
			{
				ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
				Serializer.CopyFields(asset, copy, Identity);
				copy.name = asset.name + "(Clone)";
				return copy;
			}

			GameObject sourceRoot = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceRoot == null && sourceComponent != null)
				sourceRoot = sourceComponent.m_gameObject;
			// Only GameObjects, components and ScriptableObjects can be cloned in this stub,
			// unlike Unity, whose Instantiate also copies other objects such as materials or
			// meshes.
			if (sourceRoot == null)
				throw new NotSupportedException("Instantiate of " + original.GetType().Name + " is not supported");

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject cloneRoot = CloneTree(sourceRoot, null, map, pairs);

			Func<Object, Object> mapper = delegate(Object o)
			{
				Object mapped;
				if ((object)o != null && map.TryGetValue(o, out mapped))
					return mapped;
				return o;
			};

			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				pair.Value.CopyFrom(pair.Key, mapper);
				Serializer.CopyFields(pair.Key, pair.Value, mapper);
				Serializer.InitDefaults(pair.Value);
			}

			cloneRoot.name = sourceRoot.name + "(Clone)";
			Transform rootTransform = cloneRoot.m_transform;
			Transform sourceTransform = sourceRoot.m_transform;
			rootTransform.m_localPosition = sourceTransform.position;
			rootTransform.m_localRotation = sourceTransform.rotation;
			rootTransform.m_localScale = sourceTransform.m_localScale;
			rootTransform.SetParentRaw(null);

			ComputeActive(cloneRoot, true);
			Scene.SetInScene(cloneRoot, true);
			Scene.AwakeHierarchy(cloneRoot);

			return sourceComponent != null ? map[sourceComponent] : cloneRoot;
		}

		private static Object Identity(Object o)
		{
			return o;
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name, false);
			go.layer = source.layer;
			go.tag = source.tag;
			go.m_activeSelf = source.m_activeSelf;
			map[source] = go;
			map[source.m_transform] = go.m_transform;
			pairs.Add(new KeyValuePair<Component, Component>(source.m_transform, go.m_transform));
			if (parent != null)
				go.m_transform.SetParentRaw(parent);

			foreach (Component c in source.m_components)
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}

			foreach (Transform child in source.m_transform.m_children)
			{
				if (!child.m_destroyed)
					CloneTree(child.m_gameObject, go.m_transform, map, pairs);
			}
			return go;
		}

		private static void ComputeActive(GameObject go, bool parentActive)
		{
			go.m_activeInHierarchy = parentActive && go.m_activeSelf;
			foreach (Transform child in go.m_transform.m_children)
				ComputeActive(child.m_gameObject, go.m_activeInHierarchy);
		}
	}
}
