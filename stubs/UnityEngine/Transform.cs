// Stand-in for Unity's engine: Transform (parent/children tree, local and world position, rotation, scale).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lpos = Vector3.zero;
		Quaternion lrot = Quaternion.identity;
		Vector3 lscale = Vector3.one;

		/// <summary>
		/// Read-only in this stub; Unity's parent also has a setter, which reparents as
		/// SetParent(p) does.
		/// </summary>
		public Transform parent { get { return parentTr; } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 wpos = position;
			Quaternion wrot = rotation;
			Vector3 wscale = lossyScale;
			if (parentTr != null)
				parentTr.children.Remove(this);
			else
				EngineHost.roots.Remove(go);
			parentTr = p;
			if (p != null)
				p.children.Add(this);
			else
				EngineHost.roots.Add(go);
			if (worldPositionStays) {
				position = wpos;
				rotation = wrot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				lscale = new Vector3(Div(wscale.x, ps.x), Div(wscale.y, ps.y), Div(wscale.z, ps.z));
			}
			go.SyncActive();
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		// Path of child names; inactive children are found too.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.go.objectName == part) {
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }

		public Vector3 lossyScale {
			get { return parentTr == null ? lscale : Vector3.Scale(parentTr.lossyScale, lscale); }
		}

		public Vector3 position {
			get { return parentTr == null ? lpos : parentTr.rotation * Vector3.Scale(parentTr.lossyScale, lpos) + parentTr.position; }
			set {
				if (parentTr == null) {
					lpos = value;
					return;
				}
				Vector3 p = Quaternion.Inverse(parentTr.rotation) * (value - parentTr.position);
				Vector3 s = parentTr.lossyScale;
				lpos = new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
			}
		}

		public Quaternion rotation {
			get { return parentTr == null ? lrot : parentTr.rotation * lrot; }
			set { lrot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(float xAngle, float yAngle, float zAngle) { lrot = lrot * Quaternion.Euler(xAngle, yAngle, zAngle); }
	}
}
