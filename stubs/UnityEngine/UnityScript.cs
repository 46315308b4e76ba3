// Stand-in for the UnityScript runtime (UnityScript.Lang): Array, parseFloat, late-bound calls, string length.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		List<object> items = new List<object>();
		public int length => items.Count;

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Add(object value) => items.Add(value);
		public void Clear() => items.Clear();
		public IEnumerator GetEnumerator() => items.GetEnumerator();

		public System.Array ToBuiltin(Type type)
		{
			System.Array a = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				a.SetValue(items[i] is IConvertible && type.IsPrimitive ? Convert.ChangeType(items[i], type, CultureInfo.InvariantCulture) : items[i], i);
			}
			return a;
		}
	}

	public class UnityBuiltins
	{
		public static float parseFloat(string value)
		{
			return float.TryParse((value ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN;
		}

		public static float parseFloat(int value) => value;
	}

	public class UnityRuntimeServices
	{
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			Type type = target as Type ?? target.GetType();
			BindingFlags flags = BindingFlags.Public | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo m in type.GetMethods(flags))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != name || ps.Length != args.Length)
				{
					continue;
				}
				bool fits = true;
				for (int i = 0; i < ps.Length; i++)
				{
					fits &= args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
				}
				if (fits)
				{
					object result = m.Invoke(target is Type ? null : target, args);
					if (result is IEnumerator e && target is MonoBehaviour mb)
					{
						mb.StartCoroutine_Auto(e);
					}
					return result;
				}
			}
			throw new MissingMethodException(type.Name, name);
		}

		public static object GetProperty(object target, string name)
		{
			Type type = target as Type ?? target.GetType();
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
			object self = target is Type ? null : target;
			PropertyInfo p = type.GetProperty(name, flags);
			if (p != null)
			{
				return p.GetValue(self);
			}
			FieldInfo f = type.GetField(name, flags);
			if (f != null)
			{
				return f.GetValue(self);
			}
			throw new MissingMemberException(type.Name, name);
		}
	}

	public static class Extensions
	{
		public static int get_length(string s) => s.Length;
	}
}
