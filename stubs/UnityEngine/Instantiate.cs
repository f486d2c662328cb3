// Stand-in for Unity's engine: Object.Instantiate, a deep copy of an object tree and its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		public static T Instantiate<T>(T original) where T : Object
		{
			Transform t = ((original as GameObject) ?? ((Component)(Object)original).gameObject).transform;
			return (T)Clone(original, t.position, t.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		// The copy gets the original's fields that Unity serializes (public or [SerializeField]);
		// references into the copied tree point to the copies. Awake/OnEnable run once it is complete.
		static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = (original as GameObject) ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, null, map);
			copy.objectName = src.objectName + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component && !(kv.Key is Transform))
					CopyFields((Component)kv.Key, (Component)kv.Value, map);
			copy.SyncActive();
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.objectName);
			go.hierActive = false;
			go.selfActive = src.selfActive;
			go.tag = src.tag;
			go.layer = src.layer;
			if (parent != null) {
				EngineHost.roots.Remove(go);
				go.transform.parentTr = parent;
				parent.children.Add(go.transform);
			}
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components) {
				if (c is Transform)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = go;
				go.components.Add(cc);
				if (c is Behaviour)
					((Behaviour)cc).enabledFlag = ((Behaviour)c).enabledFlag;
				if (cc is MonoBehaviour)
					EngineHost.behaviours.Add((MonoBehaviour)cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform.children)
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		// Arrays and lists are copied with their items remapped; other values are kept as they are.
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null)
				return map.ContainsKey(o) ? map[o] : o;
			Array array = value as Array;
			if (array != null) {
				Array a = (Array)array.Clone();
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList l = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					l.Add(Remap(item, map));
				return l;
			}
			// Any other reference, such as an instance of a serializable class, is shared with the
			// original here; Unity gives the copy its own instance.
			return value;
		}
	}
}
