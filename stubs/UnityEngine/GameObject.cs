// Stand-in for Unity's engine: GameObject (tree of named objects, components, activation, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool hierActive;	// last activation state that callbacks were sent for
		Transform tr;

		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
		/// project is set.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here; Unity only accepts layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			objectName = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			EngineHost.roots.Add(this);
			hierActive = true;
		}

		public Transform transform { get { return tr; } }
		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy {
			get { return !destroyed && selfActive && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (destroyed || selfActive == value)
				return;
			selfActive = value;
			SyncActive();
		}

		// Sends Awake/OnEnable or OnDisable down the subtree where the state changed, parents first.
		internal void SyncActive()
		{
			bool now = activeInHierarchy;
			if (now != hierActive) {
				hierActive = now;
				foreach (Component c in components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed)
						continue;
					if (now)
						mb.Activate();
					else {
						mb.RefreshLive();
						EngineHost.StopCoroutinesOf(mb);
					}
					if (activeInHierarchy != now)
						return;
				}
			}
			foreach (Transform child in tr.children.ToArray())
				child.go.SyncActive();
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type)
					return c;
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				EngineHost.behaviours.Add(mb);
				if (activeInHierarchy)
					mb.Activate();
			}
			return c;
		}

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = (rooted ? name.Substring(1) : name).Split('/');
			foreach (GameObject root in EngineHost.roots.ToArray()) {
				GameObject found = FindActive(root, parts, rooted);
				if (found != null)
					return found;
			}
			return null;
		}

		static GameObject FindActive(GameObject go, string[] parts, bool rooted)
		{
			if (!go.activeInHierarchy)
				return null;
			if (go.objectName == parts[parts.Length - 1] && MatchesUp(go.tr, parts, rooted))
				return go;
			foreach (Transform child in go.tr.children) {
				GameObject found = FindActive(child.go, parts, rooted);
				if (found != null)
					return found;
			}
			return null;
		}

		static bool MatchesUp(Transform t, string[] parts, bool rooted)
		{
			for (int i = parts.Length - 1; i >= 0; i--) {
				if (t == null || t.go.objectName != parts[i])
					return false;
				t = t.parentTr;
			}
			return !rooted || t == null;
		}

		public void SendMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }

		/// <summary>
		/// The method is called even while this object is inactive; Unity sends no messages to an
		/// inactive object.
		/// </summary>
		void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && EngineHost.Call(mb, methodName, value, hasValue))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
