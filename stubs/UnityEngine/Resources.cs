// Stand-in for Unity's engine (UnityEngine): ScriptableObject and Resources (assets the host registers, and the JSON data assets under Resources folders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}

	public static class Resources
	{
		private static readonly StringComparer s_comparer = StringComparer.OrdinalIgnoreCase;

		// path (relative to a Resources folder, no extension) -> asset
		private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>(s_comparer);
		/// <summary>
		/// The by-name tables use the default case-sensitive comparer, unlike the path tables, so a
		/// reference by name must match case exactly. Registering a path again replaces the asset
		/// by path, but the old asset stays in its name list.
		/// </summary>
		private static readonly Dictionary<string, List<Object>> s_registeredByName = new Dictionary<string, List<Object>>();
		// path -> JSON file, name -> paths
		private static readonly Dictionary<string, string> s_jsonFiles = new Dictionary<string, string>(s_comparer);
		private static readonly Dictionary<string, List<string>> s_jsonByName = new Dictionary<string, List<string>>();
		private static readonly Dictionary<string, Object> s_jsonLoaded = new Dictionary<string, Object>(s_comparer);

		#region Host side

		internal static void AddResourcesFolder(string dir)
		{
			if (!Directory.Exists(dir))
			{
				Debug.LogWarning("Resources: no folder " + dir);
				return;
			}
			List<string> roots = new List<string>();
			if (string.Equals(Path.GetFileName(Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar)), "Resources", StringComparison.Ordinal))
				roots.Add(dir);
			roots.AddRange(Directory.GetDirectories(dir, "Resources", SearchOption.AllDirectories));
			foreach (string root in roots)
			{
				string[] files = Directory.GetFiles(root, "*.json", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
					string path = relative.Substring(0, relative.Length - ".json".Length);
					// When two Resources folders hold the same relative path, the first folder
					// scanned keeps it. Files are sorted ordinally, so the order within a name
					// list does not depend on the file system.
					if (s_jsonFiles.ContainsKey(path))
						continue;
					s_jsonFiles[path] = file;
					string name = Path.GetFileNameWithoutExtension(file);
					List<string> paths;
					if (!s_jsonByName.TryGetValue(name, out paths))
					{
						paths = new List<string>();
						s_jsonByName[name] = paths;
					}
					paths.Add(path);
				}
			}
		}

		internal static void RegisterAsset(string path, Object asset)
		{
			if (string.IsNullOrEmpty(asset.name))
			{
				int slash = path.LastIndexOf('/');
				asset.name = slash < 0 ? path : path.Substring(slash + 1);
			}
			GameObject go = asset as GameObject;
			if (go != null && go.inScene)
				Scene.MakePrefab(go);
			s_registered[path] = asset;
			List<Object> list;
			if (!s_registeredByName.TryGetValue(asset.name, out list))
			{
				list = new List<Object>();
				s_registeredByName[asset.name] = list;
			}
			list.Add(asset);
		}

		#endregion

		#region Load

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			Object asset;
			if (s_registered.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset))
				return asset;
			if (s_jsonFiles.ContainsKey(path))
			{
				asset = LoadJson(path);
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
				result[i] = (T)all[i];
			return result;
		}

		// Every asset in the folder at path and its subfolders, by path
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string folder = (path ?? string.Empty).Trim('/');
			string prefix = folder.Length == 0 ? string.Empty : folder + "/";
			SortedDictionary<string, Object> found = new SortedDictionary<string, Object>(StringComparer.Ordinal);
			foreach (KeyValuePair<string, Object> kv in s_registered)
			{
				if (InFolder(kv.Key, folder, prefix) && systemTypeInstance.IsInstanceOfType(kv.Value))
					found[kv.Key] = kv.Value;
			}
			foreach (string jsonPath in new List<string>(s_jsonFiles.Keys))
			{
				if (found.ContainsKey(jsonPath) || !InFolder(jsonPath, folder, prefix))
					continue;
				Object asset = LoadJson(jsonPath);
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
					found[jsonPath] = asset;
			}
			return new List<Object>(found.Values).ToArray();
		}

		private static bool InFolder(string assetPath, string folder, string prefix)
		{
			return prefix.Length == 0 || string.Equals(assetPath, folder, StringComparison.OrdinalIgnoreCase)
				|| assetPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
		}

		#endregion

		#region JSON assets

		private static Object LoadJson(string path)
		{
			Object asset;
			if (s_jsonLoaded.TryGetValue(path, out asset))
				return asset;
			string file = s_jsonFiles[path];
			// A null entry is cached before parsing, so a file that fails is logged once and never
			// read again. The instance is cached before Populate, so a reference back to this
			// asset by name, directly or through another JSON asset, gets this same partly filled
			// object instead of loading it again.
			s_jsonLoaded[path] = null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				{
					JsonElement root = doc.RootElement;
					JsonElement script;
					if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("script", out script) || script.ValueKind != JsonValueKind.String)
					{
						Debug.LogError("Resources: " + file + " has no \"script\"");
						return null;
					}
					Type type = FindScriptableType(script.GetString());
					if (type == null)
					{
						Debug.LogError("Resources: " + file + ": no ScriptableObject class " + script.GetString());
						return null;
					}
					ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
					instance.name = Path.GetFileNameWithoutExtension(file);
					s_jsonLoaded[path] = instance;
					Populate(instance, root, instance.name, 0);
					Serializer.InitDefaults(instance);
					return instance;
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Resources: could not load " + file + ": " + e.Message);
				return s_jsonLoaded[path];
			}
		}

		private static readonly Dictionary<string, Type> s_scriptTypes = new Dictionary<string, Type>();

		private static Type FindScriptableType(string name)
		{
			Type found;
			if (s_scriptTypes.TryGetValue(name, out found))
				return found;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					// The first match in assembly order wins, by short or full name. Only found
					// types are cached, so an unknown name rescans every assembly on each load.
					if (t != null && (t.Name == name || t.FullName == name) && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract)
					{
						found = t;
						break;
					}
				}
				if (found != null)
					break;
			}
			if (found != null)
				s_scriptTypes[name] = found;
			return found;
		}

		private static void Populate(object target, JsonElement json, string context, int depth)
		{
			Type type = target.GetType();
			foreach (JsonProperty property in json.EnumerateObject())
			{
				if (depth == 0 && property.Name == "script")
					continue;
				SerializedField sf = Serializer.FindField(type, property.Name);
				if (sf == null)
				{
					Debug.LogWarning("Resources: " + context + ": " + type.Name + " has no serialized field " + property.Name);
					continue;
				}
				object value = ReadValue(property.Value, sf.field.FieldType, sf.kind, sf.elementType, sf.elementKind, context + "." + property.Name, depth);
				if (value == null && sf.field.FieldType.IsValueType)
					continue;
				sf.field.SetValue(target, value);
			}
		}

		private static object ReadValue(JsonElement json, Type type, FieldKind kind, Type elementType, FieldKind elementKind, string context, int depth)
		{
			if (json.ValueKind == JsonValueKind.Null || json.ValueKind == JsonValueKind.Undefined)
				return null;
			switch (kind)
			{
				case FieldKind.Value:
					return ReadPlainValue(json, type, context);
				case FieldKind.ObjectRef:
					if (json.ValueKind != JsonValueKind.String)
					{
						Debug.LogWarning("Resources: " + context + ": a reference is an object's name (a string)");
						return null;
					}
					return FindReference(json.GetString(), type, context);
				case FieldKind.Array:
				case FieldKind.List:
				{
					if (json.ValueKind != JsonValueKind.Array)
					{
						Debug.LogWarning("Resources: " + context + ": expected an array");
						return null;
					}
					List<object> items = new List<object>();
					int index = 0;
					foreach (JsonElement item in json.EnumerateArray())
					{
						Type inner;
						FieldKind innerKind = Serializer.KindOf(elementType, out inner);
						items.Add(ReadValue(item, elementType, innerKind, null, FieldKind.None, context + "[" + index + "]", depth));
						index++;
					}
					if (kind == FieldKind.Array)
					{
						Array array = Array.CreateInstance(elementType, items.Count);
						for (int i = 0; i < items.Count; i++)
						{
							if (items[i] != null)
								array.SetValue(items[i], i);
						}
						return array;
					}
					IList list = (IList)Activator.CreateInstance(type);
					foreach (object item in items)
						list.Add(item ?? (elementType.IsValueType ? Activator.CreateInstance(elementType) : null));
					return list;
				}
				case FieldKind.Class:
				{
					if (json.ValueKind != JsonValueKind.Object)
					{
						Debug.LogWarning("Resources: " + context + ": expected an object");
						return null;
					}
					object instance = Activator.CreateInstance(type, true);
					Populate(instance, json, context, depth + 1);
					return instance;
				}
			}
			return null;
		}

		private static object ReadPlainValue(JsonElement json, Type type, string context)
		{
			try
			{
				if (type == typeof(string))
					return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
				if (type.IsEnum)
				{
					if (json.ValueKind == JsonValueKind.String)
						return Enum.Parse(type, json.GetString(), true);
					return Enum.ToObject(type, json.GetInt64());
				}
				if (type == typeof(bool))
					return json.ValueKind == JsonValueKind.True || (json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0);
				if (type.IsPrimitive)
				{
					double number = json.ValueKind == JsonValueKind.String
						? double.Parse(json.GetString(), CultureInfo.InvariantCulture)
						: json.GetDouble();
					if (type == typeof(float))
						return (float)number;
					if (type == typeof(double))
						return number;
					// Whole-number fields round half to even: 2.5 gives 2 and 3.5 gives 4. A
					// number out of range for the field throws, is logged, and leaves the field
					// unset.
					return Convert.ChangeType(Math.Round(number), type, CultureInfo.InvariantCulture);
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("Resources: " + context + ": cannot read " + json.GetRawText() + " as " + type.Name + " (" + e.Message + ")");
				return null;
			}
			Debug.LogWarning("Resources: " + context + ": cannot read " + json.GetRawText() + " as " + type.Name);
			return null;
		}

		private static Object FindReference(string name, Type type, string context)
		{
			GameObject prefab;
			// A name is looked up in prefabs first, then in registered assets, then in JSON
			// assets. For a Component-typed field, a game object that is found gives its component
			// of that type.
			if (Scene.s_prefabs.TryGetValue(name, out prefab))
			{
				Object match = Match(prefab, type);
				if (match != null)
					return match;
			}
			List<Object> registered;
			if (s_registeredByName.TryGetValue(name, out registered))
			{
				foreach (Object asset in registered)
				{
					Object match = Match(asset, type);
					if (match != null)
						return match;
				}
			}
			List<string> paths;
			if (s_jsonByName.TryGetValue(name, out paths))
			{
				foreach (string path in paths)
				{
					Object asset = LoadJson(path);
					if (asset != null && type.IsInstanceOfType(asset))
						return asset;
				}
			}
			Debug.LogWarning("Resources: " + context + ": no " + type.Name + " named " + name);
			return null;
		}

		private static Object Match(Object candidate, Type type)
		{
			if (type.IsInstanceOfType(candidate))
				return candidate;
			GameObject go = candidate as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}

		#endregion
	}
}
