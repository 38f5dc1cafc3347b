// Stand-in for Unity's engine (UnityEngine): the running scene (live object lists, Awake/OnEnable/Start/Update/... by name, SendMessage, coroutines, Destroy, the frame loop's script phases).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class BehaviourInfo
	{
		internal delegate object Invoker(MonoBehaviour target, object arg);

		private static readonly Dictionary<Type, BehaviourInfo> s_cache = new Dictionary<Type, BehaviourInfo>();

		private readonly Type m_type;
		private readonly Dictionary<string, Invoker> m_messages = new Dictionary<string, Invoker>();

		internal readonly Invoker Awake;
		internal readonly Invoker Start;
		internal readonly Invoker Update;
		internal readonly Invoker FixedUpdate;
		internal readonly Invoker LateUpdate;
		internal readonly Invoker OnEnable;
		internal readonly Invoker OnDisable;
		internal readonly Invoker OnDestroy;
		internal readonly Invoker OnApplicationPause;
		internal readonly Invoker OnApplicationQuit;

		private BehaviourInfo(Type type)
		{
			m_type = type;
			Awake = Find("Awake", 0);
			Start = Find("Start", 0);
			Update = Find("Update", 0);
			FixedUpdate = Find("FixedUpdate", 0);
			LateUpdate = Find("LateUpdate", 0);
			OnEnable = Find("OnEnable", 0);
			OnDisable = Find("OnDisable", 0);
			OnDestroy = Find("OnDestroy", 0);
			OnApplicationPause = Find("OnApplicationPause", 1);
			OnApplicationQuit = Find("OnApplicationQuit", 0);
		}

		internal static BehaviourInfo Get(Type type)
		{
			BehaviourInfo info;
			if (!s_cache.TryGetValue(type, out info))
			{
				info = new BehaviourInfo(type);
				s_cache[type] = info;
			}
			return info;
		}

		internal Invoker GetMessage(string name)
		{
			Invoker invoker;
			if (!m_messages.TryGetValue(name, out invoker))
			{
				invoker = Find(name, -1);
				m_messages[name] = invoker;
			}
			return invoker;
		}

		// paramCount -1: a method with 0 or 1 parameter (1 preferred)
		private Invoker Find(string name, int paramCount)
		{
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = m_type; t != null && !Serializer.IsEngineType(t) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo best = null;
				foreach (MethodInfo mi in t.GetMethods(flags))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition)
						continue;
					int count = mi.GetParameters().Length;
					if (paramCount >= 0 ? count != paramCount : count > 1)
						continue;
					if (best == null || count > best.GetParameters().Length)
						best = mi;
				}
				if (best != null)
					return Compile(best);
			}
			return null;
		}

		private static Invoker Compile(MethodInfo mi)
		{
			ParameterExpression target = Expression.Parameter(typeof(MonoBehaviour), "target");
			ParameterExpression arg = Expression.Parameter(typeof(object), "arg");
			Expression instance = Expression.Convert(target, mi.DeclaringType);
			ParameterInfo[] ps = mi.GetParameters();
			Expression call;
			if (ps.Length == 0)
			{
				call = Expression.Call(instance, mi);
			}
			else
			{
				Type pt = ps[0].ParameterType;
				Expression value;
				if (pt.IsValueType)
					value = Expression.Condition(Expression.Equal(arg, Expression.Constant(null)), Expression.Default(pt), Expression.Convert(arg, pt));
				else
					value = Expression.TypeAs(arg, pt);
				call = Expression.Call(instance, mi, value);
			}
			Expression body = mi.ReturnType == typeof(void)
				? (Expression)Expression.Block(call, Expression.Constant(null, typeof(object)))
				: Expression.Convert(call, typeof(object));
			return Expression.Lambda<Invoker>(body, target, arg).Compile();
		}
	}

	internal static class Scene
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Component> s_components = new List<Component>();
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> s_updaters = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> s_fixedUpdaters = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> s_lateUpdaters = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<Object> s_destroyQueue = new List<Object>();
		internal static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		internal static bool s_loaded;

		private static int s_version;
		private static readonly Dictionary<Type, KeyValuePair<int, List<Component>>> s_byType = new Dictionary<Type, KeyValuePair<int, List<Component>>>();

		#region Registration

		internal static void RegisterObject(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static void RegisterComponent(Component c)
		{
			s_components.Add(c);
			s_version++;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
				return;
			s_behaviours.Add(mb);
			BehaviourInfo info = mb.m_info;
			if (info.Update != null)
				s_updaters.Add(mb);
			if (info.FixedUpdate != null)
				s_fixedUpdaters.Add(mb);
			if (info.LateUpdate != null)
				s_lateUpdaters.Add(mb);
			if (info.Start != null && !mb.m_started)
				s_pendingStart.Add(mb);
		}

		private static void UnregisterObject(GameObject go)
		{
			s_objects.Remove(go);
		}

		private static void UnregisterComponent(Component c)
		{
			if (!s_components.Remove(c))
				return;
			s_version++;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
				return;
			s_behaviours.Remove(mb);
			BehaviourInfo info = mb.m_info;
			if (info.Update != null)
				s_updaters.Remove(mb);
			if (info.FixedUpdate != null)
				s_fixedUpdaters.Remove(mb);
			if (info.LateUpdate != null)
				s_lateUpdaters.Remove(mb);
			if (info.Start != null)
				s_pendingStart.Remove(mb);
		}

		// Moves a hierarchy into or out of the running scene (registration only)
		internal static void SetInScene(GameObject go, bool inScene)
		{
			if (go.m_inScene != inScene && !go.m_destroyed)
			{
				go.m_inScene = inScene;
				if (inScene)
				{
					RegisterObject(go);
					foreach (Component c in go.m_components)
					{
						if (!c.m_destroyed)
							RegisterComponent(c);
					}
				}
				else
				{
					foreach (Component c in go.m_components)
					{
						Stop(c as MonoBehaviour);
						UnregisterComponent(c);
					}
					UnregisterObject(go);
				}
			}
			foreach (Transform child in go.m_transform.m_children)
				SetInScene(child.m_gameObject, inScene);
		}

		internal static void MakePrefab(GameObject go)
		{
			if (go.m_transform.m_parent != null)
			{
				go.m_transform.SetParentRaw(null);
				go.RefreshActive();
			}
			SetInScene(go, false);
			if (go.name != null && !s_prefabs.ContainsKey(go.name))
				s_prefabs[go.name] = go;
		}

		internal static bool IsRunning(GameObject go)
		{
			return (object)go != null && !go.m_destroyed && go.m_inScene && go.m_activeInHierarchy;
		}

		private static List<Component> ComponentsOfType(Type type)
		{
			KeyValuePair<int, List<Component>> entry;
			if (s_byType.TryGetValue(type, out entry) && entry.Key == s_version)
				return entry.Value;
			List<Component> list = entry.Value ?? new List<Component>();
			list.Clear();
			foreach (Component c in s_components)
			{
				if (type.IsInstanceOfType(c))
					list.Add(c);
			}
			s_byType[type] = new KeyValuePair<int, List<Component>>(s_version, list);
			return list;
		}

		internal static void ActiveComponents<T>(List<T> result) where T : Component
		{
			result.Clear();
			List<Component> all = ComponentsOfType(typeof(T));
			for (int i = 0; i < all.Count; i++)
			{
				Component c = all[i];
				if (!c.m_destroyed && c.m_gameObject.m_activeInHierarchy)
					result.Add((T)c);
			}
		}

		internal static List<T> ActiveComponents<T>() where T : Component
		{
			List<T> result = new List<T>();
			ActiveComponents(result);
			return result;
		}

		#endregion

		#region Lifecycle

		private static void Call(MonoBehaviour mb, BehaviourInfo.Invoker invoker, object arg)
		{
			try
			{
				object result = invoker(mb, arg);
				IEnumerator routine = result as IEnumerator;
				// Any invoked method that returns an IEnumerator is started as a coroutine in this
				// stub, Awake included, whereas Unity does not run Awake as a coroutine.
				if (routine != null && !mb.m_destroyed)
					mb.StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private static void DoAwake(MonoBehaviour mb)
		{
			if (mb.m_awoken || mb.m_destroyed)
				return;
			mb.m_awoken = true;
			mb.m_enabledFrame = Time.frameCount;
			if (mb.m_info.Awake != null)
				Call(mb, mb.m_info.Awake, null);
			if (mb.m_enabled && !mb.m_destroyed && mb.m_gameObject.m_activeInHierarchy)
				DoEnable(mb);
		}

		private static void DoEnable(MonoBehaviour mb)
		{
			if (mb.m_live)
				return;
			mb.m_live = true;
			mb.m_enabledFrame = Time.frameCount;
			if (mb.m_info.OnEnable != null)
				Call(mb, mb.m_info.OnEnable, null);
		}

		private static void DoDisable(MonoBehaviour mb)
		{
			if (!mb.m_live)
				return;
			mb.m_live = false;
			if (mb.m_info.OnDisable != null)
				Call(mb, mb.m_info.OnDisable, null);
		}

		internal static void LoadScene()
		{
			s_loaded = true;
			for (int i = 0; i < s_behaviours.Count; i++)
			{
				MonoBehaviour mb = s_behaviours[i];
				if (!mb.m_awoken && mb.m_gameObject.m_activeInHierarchy)
					DoAwake(mb);
			}
		}

		// A new component on a scene object (AddComponent)
		internal static void OnComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && s_loaded && mb.m_gameObject.m_activeInHierarchy)
				DoAwake(mb);
		}

		internal static void AwakeHierarchy(GameObject go)
		{
			if (!s_loaded || !go.m_inScene || !go.m_activeInHierarchy || go.m_destroyed)
				return;
			List<Component> components = go.m_components;
			for (int i = 0; i < components.Count; i++)
			{
				MonoBehaviour mb = components[i] as MonoBehaviour;
				if (mb != null && !mb.m_awoken && go.m_activeInHierarchy)
					DoAwake(mb);
			}
			Transform[] children = go.m_transform.m_children.ToArray();
			foreach (Transform child in children)
			{
				if (child.m_parent == go.m_transform)
					AwakeHierarchy(child.m_gameObject);
			}
		}

		internal static void OnObjectActivated(GameObject go)
		{
			if (!s_loaded || !go.m_inScene)
				return;
			List<Component> components = go.m_components;
			for (int i = 0; i < components.Count; i++)
			{
				if (!go.m_activeInHierarchy)
					return;
				MonoBehaviour mb = components[i] as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				if (!mb.m_awoken)
					DoAwake(mb);
				else if (mb.m_enabled)
					DoEnable(mb);
			}
		}

		internal static void OnObjectDeactivated(GameObject go)
		{
			List<Component> components = go.m_components;
			for (int i = 0; i < components.Count; i++)
			{
				Stop(components[i] as MonoBehaviour);
			}
		}

		private static void Stop(MonoBehaviour mb)
		{
			if (mb == null)
				return;
			DoDisable(mb);
			StopCoroutines(mb);
		}

		internal static void OnBehaviourEnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_awoken || mb.m_destroyed || !mb.m_gameObject.m_inScene || !mb.m_gameObject.m_activeInHierarchy)
				return;
			if (mb.m_enabled)
				DoEnable(mb);
			else
				DoDisable(mb);
		}

		internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			if ((object)go == null || go.m_destroyed)
				return;
			bool received = false;
			List<Component> components = go.m_components;
			for (int i = 0; i < components.Count; i++)
			{
				MonoBehaviour mb = components[i] as MonoBehaviour;
				// Only live behaviours receive the message in this stub, unlike Unity, which also
				// calls the method on disabled scripts of an active GameObject.
				if (mb == null || !mb.m_live || mb.m_destroyed)
					continue;
				BehaviourInfo.Invoker invoker = mb.m_info.GetMessage(methodName);
				if (invoker == null)
					continue;
				received = true;
				Call(mb, invoker, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal static void ApplicationPause(bool paused)
		{
			Broadcast(false, paused);
		}

		internal static void ApplicationQuit()
		{
			Broadcast(true, null);
		}

		private static void Broadcast(bool quit, object arg)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				BehaviourInfo.Invoker invoker = quit ? mb.m_info.OnApplicationQuit : mb.m_info.OnApplicationPause;
				if (invoker != null && mb.m_awoken && !mb.m_destroyed && mb.m_gameObject.m_activeInHierarchy)
					Call(mb, invoker, arg);
			}
		}

		#endregion

		#region Frame phases

		internal static void RunStarts()
		{
			int count = s_pendingStart.Count;
			bool any = false;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = s_pendingStart[i];
				if (mb.m_started || !mb.m_live || mb.m_destroyed)
					continue;
				mb.m_started = true;
				any = true;
				Call(mb, mb.m_info.Start, null);
			}
			if (any)
				s_pendingStart.RemoveAll(s_isStarted);
		}

		private static readonly Predicate<MonoBehaviour> s_isStarted = IsStarted;
		private static readonly Predicate<Coroutine> s_isDone = IsDone;

		private static bool IsStarted(MonoBehaviour mb)
		{
			return mb.m_started;
		}

		private static void RunPhase(List<MonoBehaviour> list, int phase)
		{
			int frame = Time.frameCount;
			for (int i = 0; i < list.Count; i++)
			{
				MonoBehaviour mb = list[i];
				if (!mb.m_live || mb.m_enabledFrame >= frame)
					continue;
				BehaviourInfo info = mb.m_info;
				if (!mb.m_started && info.Start != null)
					continue;
				BehaviourInfo.Invoker invoker = phase == 0 ? info.FixedUpdate : phase == 1 ? info.Update : info.LateUpdate;
				Call(mb, invoker, null);
			}
		}

		internal static void RunFixedUpdate()
		{
			RunPhase(s_fixedUpdaters, 0);
		}

		internal static void RunUpdate()
		{
			RunPhase(s_updaters, 1);
		}

		internal static void RunLateUpdate()
		{
			RunPhase(s_lateUpdaters, 2);
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			if (owner.m_coroutines == null)
				owner.m_coroutines = new List<Coroutine>();
			owner.m_coroutines.Add(co);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			List<Coroutine> list = owner.m_coroutines;
			if (list == null || list.Count == 0)
				return;
			foreach (Coroutine co in list)
				co.m_done = true;
			list.Clear();
		}

		private static void Finish(Coroutine co)
		{
			co.m_done = true;
			if (co.m_owner.m_coroutines != null)
				co.m_owner.m_coroutines.Remove(co);
		}

		private static void Step(Coroutine co)
		{
			co.m_lastFrame = Time.frameCount;
			co.m_waitForTime = false;
			co.m_waitFor = null;
			while (true)
			{
				if (co.m_stack.Count == 0)
				{
					Finish(co);
					return;
				}
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_done)
					return;
				if (!moved)
				{
					co.m_stack.Pop();
					continue;
				}
				object yielded = top.Current;
				IEnumerator nested = yielded as IEnumerator;
				if (nested != null)
				{
					co.m_stack.Push(nested);
					continue;
				}
				WaitForSeconds wait = yielded as WaitForSeconds;
				if (wait != null)
				{
					co.m_waitForTime = true;
					co.m_resumeTime = Time.s_time + wait.m_seconds;
					return;
				}
				Coroutine other = yielded as Coroutine;
				if (other != null)
				{
					co.m_waitFor = other;
					return;
				}
				// Any other yielded value, null included, resumes at the next RunCoroutines pass
				// on a later frame, so yields that Unity treats specially, such as waiting for the
				// end of the frame or for the next fixed step, act as a plain one-frame wait in
				// this stub.
				return;
			}
		}

		internal static void RunCoroutines()
		{
			int frame = Time.frameCount;
			double now = Time.s_time;
			int count = s_coroutines.Count;
			bool anyDone = false;
			for (int i = 0; i < count; i++)
			{
				Coroutine co = s_coroutines[i];
				if (co.m_done)
				{
					anyDone = true;
					continue;
				}
				if (co.m_owner.m_destroyed || co.m_owner.m_gameObject == null || co.m_owner.m_gameObject.m_destroyed)
				{
					Finish(co);
					anyDone = true;
					continue;
				}
				if (co.m_lastFrame >= frame)
					continue;
				if (co.m_waitForTime && now + 1e-6 < co.m_resumeTime)
					continue;
				if (co.m_waitFor != null && !co.m_waitFor.m_done)
					continue;
				Step(co);
				if (co.m_done)
					anyDone = true;
			}
			if (anyDone || s_coroutines.Count > count)
				s_coroutines.RemoveAll(s_isDone);
		}

		private static bool IsDone(Coroutine co)
		{
			return co.m_done;
		}

		#endregion

		#region Destroy

		internal static void QueueDestroy(Object obj)
		{
			s_destroyQueue.Add(obj);
		}

		internal static void ProcessDestroyQueue()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object[] items = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object obj in items)
					DestroyNow(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DisableTree(go);
				if (go.m_transform.m_parent != null)
					go.m_transform.SetParentRaw(null);
				DestroyTree(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				Stop(mb);
				if (mb != null && mb.m_awoken && mb.m_info.OnDestroy != null)
					Call(mb, mb.m_info.OnDestroy, null);
				c.m_destroyed = true;
				if (c.m_gameObject != null)
					c.m_gameObject.m_components.Remove(c);
				UnregisterComponent(c);
				return;
			}
			obj.m_destroyed = true;
		}

		private static void DisableTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				Stop(c as MonoBehaviour);
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
				DisableTree(child.m_gameObject);
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.m_transform.m_children.ToArray())
				DestroyTree(child.m_gameObject);
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_awoken && !mb.m_destroyed && mb.m_info.OnDestroy != null)
					Call(mb, mb.m_info.OnDestroy, null);
				c.m_destroyed = true;
				UnregisterComponent(c);
			}
			go.m_destroyed = true;
			UnregisterObject(go);
		}

		#endregion
	}
}
