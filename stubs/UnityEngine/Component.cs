// Stand-in for Unity's engine: Component, Behaviour and MonoBehaviour (lifecycle and coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		internal override bool IsDead { get { return destroyed || go == null || go.destroyed; } }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }

		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
					mb.RefreshLive();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		// Awake once (the first time the object is active), then OnEnable if enabled.
		internal void Activate()
		{
			if (!awoken) {
				awoken = true;
				EngineHost.Call(this, "Awake", null, false);
			}
			RefreshLive();
		}

		internal void RefreshLive()
		{
			bool shouldLive = enabledFlag && !destroyed && go.activeInHierarchy;
			if (shouldLive == live)
				return;
			live = shouldLive;
			EngineHost.Call(this, live ? "OnEnable" : "OnDisable", null, false);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineHost.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopAllCoroutines() { EngineHost.StopCoroutinesOf(this); }
	}
}
