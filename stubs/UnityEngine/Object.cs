// Stand-in for Unity's engine: the base Object (names, destroy, null compare) and script attributes.
using System;

namespace UnityEngine
{
	public partial class Object
	{
		internal string objectName = "";
		internal bool destroyed;

		internal virtual bool IsDead { get { return destroyed; } }

		public string name {
			get { Component c = this as Component; return c != null ? c.gameObject.objectName : objectName; }
			set { Component c = this as Component; if (c != null) c.gameObject.objectName = value; else objectName = value; }
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.IsDead)
				return;
			// A Transform is queued like any other component here; Unity refuses to destroy a
			// Transform and logs an error instead.
			EngineHost.destroyQueue.Add(new EngineHost.PendingDestroy { target = obj, at = EngineHost.time + t });
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.IsDead;
			bool bNull = (object)b == null || b.IsDead;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return (object)o != null && !o.IsDead; }

		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && IsDead; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
