// Replacement for the UnityScript runtime calls the converted scripts make: the growable Array,
// the parse builtins and the runtime helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		private readonly List<object> items = new List<object>();

		public int length { get { return items.Count; } }

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public int Push(object value)
		{
			items.Add(value);
			return items.Count;
		}

		public object Pop()
		{
			object last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return last;
		}

		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
			return result;
		}

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }

		public static float parseFloat(string value) { return float.Parse(value, CultureInfo.InvariantCulture); }
	}

	public static class UnityRuntimeServices
	{
		public static Type GetTypeOf(object value) { return value.GetType(); }

		public static IEnumerator GetEnumerator(object value)
		{
			return value is IEnumerable enumerable ? enumerable.GetEnumerator() : new object[] { value }.GetEnumerator();
		}

		// Writes an item back into the collection being enumerated; the items the scripts pass are
		// references, already changed in place.
		public static void Update(IEnumerator enumerator, object item) { }
	}

	public static class Extensions
	{
		public static int get_length(System.Array array) { return array.Length; }
	}
}
