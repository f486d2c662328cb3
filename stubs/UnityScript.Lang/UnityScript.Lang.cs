// Stand-in for the UnityScript runtime (UnityScript.Lang): the dynamic Array and the parseInt built-in.
using System;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly List<object> items = new List<object>();

		public void Push(object value) { items.Add(value); }

		public void Sort(Comparison<object> comparison) { items.Sort(comparison); }

		public System.Array ToBuiltin(Type type)
		{
			System.Array array = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
				array.SetValue(items[i], i);
			return array;
		}
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) { return int.Parse(value); }

		// Drops the fraction.
		public static int parseInt(double value) { return (int)value; }
	}
}
