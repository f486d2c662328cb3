// Stand-in for Unity's engine: the player loop, driven by the host (frames, seconds, reset, input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		const double FrameSeconds = 1.0 / 60.0;

		public static bool RealTime = true;
		public static bool QuitRequested;
		public static Vector3 MousePosition;

		internal struct PendingDestroy { public Object target; public double at; }

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
		internal static double time, deltaTime;
		internal static int frameCount;
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrameWall;
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static double RealSeconds { get { return RealTime ? clock.Elapsed.TotalSeconds : time; } }

		public static void Frame()
		{
			deltaTime = FrameSeconds;
			if (RealTime) {
				double wait = lastFrameWall + FrameSeconds - clock.Elapsed.TotalSeconds;
				if (wait > 0)
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				deltaTime = Math.Min(clock.Elapsed.TotalSeconds - lastFrameWall, 1.0 / 3.0);
			}
			lastFrameWall = clock.Elapsed.TotalSeconds;
			time += deltaTime;
			frameCount++;
			keysDown = keysPressed;
			keysPressed = new HashSet<KeyCode>();

			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.started) {
					mb.started = true;
					Call(mb, "Start", null, false);
				}
			// FixedUpdate runs exactly once per frame here, with Time.deltaTime set to the frame's
			// delta. Unity runs it on its own fixed step (0.02 s by default), zero or several
			// times per frame, and Time.deltaTime inside it is that step.
			Each("FixedUpdate");
			Each("Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.waitingOn == null && frameCount >= co.readyFrame && time >= co.resumeAt)
					Step(co);
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				Animator animator = mb.live && mb.started ? mb.gameObject.GetComponent<Animator>() : null;
				if (animator != null && animator.enabled)
					Call(mb, "OnAnimatorMove", null, false);
			}
			Each("LateUpdate");
			Application.WriteScreenshot();
			Triggers.Check();
			for (int i = 0; i < destroyQueue.Count; i++)
				if (destroyQueue[i].at <= time) {
					Object target = destroyQueue[i].target;
					destroyQueue.RemoveAt(i--);
					DestroyNow(target);
				}
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && mb.started)
					Call(mb, method, null, false);
		}

		public static void Run(float seconds)
		{
			double end = time + seconds - 1e-9;
			while (time < end)
				Frame();
		}

		public static bool RunUntil(Func<bool> done, float timeoutSeconds)
		{
			double end = time + timeoutSeconds;
			while (!done()) {
				if (time >= end)
					return false;
				Frame();
			}
			return true;
		}

		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray())
				DestroyNow(go);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			keysDown = new HashSet<KeyCode>();
			keysPressed = new HashSet<KeyCode>();
			time = deltaTime = 0;
			frameCount = 0;
			clock.Restart();
			lastFrameWall = 0;
			QuitRequested = false;
			MousePosition = Vector3.zero;
			Triggers.contacts.Clear();
			Application.dataFolder = Application.screenshot = null;
			PlayerPrefs.Load();
		}

		public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused, true); }

		public static void PressKey(KeyCode key) { keysPressed.Add(key); }

		internal static void SendToAll(string method, object arg = null, bool hasArg = false)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.gameObject.activeInHierarchy)
					Call(mb, method, arg, hasArg);
		}

		// Calls a method of that name (any access level, inherited too) with zero or one parameter;
		// an IEnumerator result runs as a coroutine. Returns whether the behaviour has such a method.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			if (mb.destroyed)
				return false;
			MethodInfo[] methods = Methods(mb.GetType(), name);
			if (methods.Length == 0)
				return false;
			MethodInfo m = null;
			foreach (MethodInfo candidate in methods) {
				ParameterInfo[] ps = candidate.GetParameters();
				if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) {
					m = candidate;
					break;
				}
				if (ps.Length == 0 && m == null)
					m = candidate;
			}
			if (m == null) {
				Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + (hasArg ? ": the argument does not fit" : ": calling function " + name + " with no parameters but the function requires 1."));
				return true;
			}
			try {
				object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { arg } : null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null)
					mb.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine until its next yield; nested IEnumerators run in place, a yielded
		// Coroutine is waited for, an exception is logged and ends this coroutine and its waiters.
		static void Step(Coroutine co)
		{
			while (!co.done) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					Finish(co, true);
					return;
				}
				if (co.done)
					return;
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count == 0) {
						Finish(co, false);
						return;
					}
					continue;
				}
				object yielded = top.Current;
				co.readyFrame = frameCount + 1;
				co.resumeAt = 0;
				if (yielded is IEnumerator) {
					co.stack.Push((IEnumerator)yielded);
					continue;
				}
				Coroutine inner = yielded as Coroutine;
				if (inner != null) {
					if (inner.failed) {
						Finish(co, true);
						return;
					}
					if (!inner.done) {
						co.waitingOn = inner;
						inner.waiters.Add(co);
					}
					return;
				}
				WaitForSeconds wait = yielded as WaitForSeconds;
				if (wait != null)
					co.resumeAt = time + wait.seconds;
				return;
			}
		}

		static void Finish(Coroutine co, bool failed)
		{
			co.done = true;
			co.failed = failed;
			coroutines.Remove(co);
			foreach (Coroutine waiter in co.waiters.ToArray()) {
				waiter.waitingOn = null;
				if (waiter.done)
					continue;
				if (failed)
					Finish(waiter, true);
				else
					Step(waiter);
			}
		}

		internal static void StopCoroutinesOf(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == mb) {
					co.done = true;
					coroutines.Remove(co);
				}
		}

		static void DestroyNow(Object target)
		{
			if (target.IsDead)
				return;
			GameObject go = target as GameObject;
			if (go != null) {
				go.SetActive(false);
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c);
				Transform parent = go.transform.parentTr;
				if (parent != null)
					parent.children.Remove(go.transform);
				else
					roots.Remove(go);
				go.destroyed = true;
				return;
			}
			DestroyComponent((Component)target);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				mb.enabled = false;
				StopCoroutinesOf(mb);
				if (mb.awoken)
					Call(mb, "OnDestroy", null, false);
				behaviours.Remove(mb);
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}
	}
}
