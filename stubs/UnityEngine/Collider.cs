// Stand-in for Unity's engine: colliders and the trigger check of the player loop.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		internal virtual float Reach { get { return 0f; } }
		internal virtual Vector3 Center { get { return Vector3.zero; } }

		internal Vector3 WorldCenter { get { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, Center); } }

		internal static float MaxAbs(Vector3 s) { return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 Center { get { return center; } }

		// Half of the largest scaled side.
		internal override float Reach {
			get { return MaxAbs(Vector3.Scale(size, transform.lossyScale)) / 2f; }
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Vector3 Center { get { return center; } }
		internal override float Reach { get { return radius * MaxAbs(transform.lossyScale); } }
	}

	// Two enabled colliders on active objects are in contact when their centres are within the sum of
	// their reaches. A new contact sends OnTriggerEnter to both objects if one of them moved since the
	// last check (contacts at placement stay silent); a contact that ends sends OnTriggerExit.
	internal static class Triggers
	{
		internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static Dictionary<Collider, Vector3> lastCenter = new Dictionary<Collider, Vector3>();

		internal static void Check()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject root in EngineHost.roots)
				Collect(root, all);
			Dictionary<Collider, bool> moved = new Dictionary<Collider, bool>();
			Dictionary<Collider, Vector3> centers = new Dictionary<Collider, Vector3>();
			foreach (Collider c in all) {
				Vector3 p = c.WorldCenter, last;
				centers[c] = p;
				moved[c] = lastCenter.TryGetValue(c, out last) && last != p;
			}
			lastCenter = centers;
			contacts.RemoveWhere(p => !centers.ContainsKey(p.Item1) || !centers.ContainsKey(p.Item2));
			// Centres and reaches once per check, and only colliders in a contact can leave one.
			HashSet<Collider> touching = new HashSet<Collider>();
			foreach ((Collider, Collider) p in contacts) {
				touching.Add(p.Item1);
				touching.Add(p.Item2);
			}
			Vector3[] at = new Vector3[all.Count];
			float[] reach = new float[all.Count];
			bool[] inContact = new bool[all.Count];
			for (int i = 0; i < all.Count; i++) {
				at[i] = centers[all[i]];
				reach[i] = all[i].Reach;
				inContact[i] = touching.Contains(all[i]);
			}
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					bool within = Vector3.Distance(at[i], at[j]) <= reach[i] + reach[j];
					if (!within && !(inContact[i] && inContact[j]))
						continue;
					if (a.gameObject == b.gameObject)
						continue;
					(Collider, Collider) pair = (a, b);
					if (within && contacts.Add(pair)) {
						if (moved[a] || moved[b])
							Send(a, b, "OnTriggerEnter");
					} else if (!within && contacts.Remove(pair))
						Send(a, b, "OnTriggerExit");
				}
		}

		static void Collect(GameObject go, List<Collider> all)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is Collider && ((Collider)c).enabled)
					all.Add((Collider)c);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, all);
		}

		static void Send(Collider a, Collider b, string message)
		{
			foreach (Component c in a.gameObject.components.ToArray())
				if (c is MonoBehaviour && a.gameObject.activeInHierarchy)
					EngineHost.Call((MonoBehaviour)c, message, b, true);
			foreach (Component c in b.gameObject.components.ToArray())
				if (c is MonoBehaviour && b.gameObject.activeInHierarchy)
					EngineHost.Call((MonoBehaviour)c, message, a, true);
		}
	}
}
