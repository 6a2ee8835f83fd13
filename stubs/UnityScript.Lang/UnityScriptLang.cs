// Replacement for the UnityScript runtime members the converted scripts use: the growable Array
// and the parse builtins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
	/// <summary>
	/// UnityScript's Array also offers Add, Clear, RemoveAt and more, which this stub lacks.
	/// </summary>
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
}
