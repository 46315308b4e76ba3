// Stand-in for Unity's Instantiate: deep copy of a GameObject hierarchy with references into it pointed at the copies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		public static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> copies = new List<Component>();
			GameObject root = Copy(original, null, map, copies);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			foreach (Component c in copies)
			{
				// Every instance field declared below Component is remapped, private ones
				// included, while Unity carries only serialized fields into a clone.
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						f.SetValue(c, Remap(f.GetValue(c), map));
					}
				}
			}
			foreach (Component c in copies)
			{
				if (c is MonoBehaviour b)
				{
					EngineHost.behaviours.Add(b);
				}
			}
			foreach (Component c in copies)
			{
				if (c is MonoBehaviour b && root.InScene)
				{
					EngineHost.Send(b, "Awake");
				}
			}
			return root;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o)
			{
				return map.TryGetValue(o, out Object n) ? n : o;
			}
			if (v is Array a && a.Rank == 1)
			{
				a = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
				{
					for (int i = 0; i < a.Length; i++)
					{
						a.SetValue(Remap(a.GetValue(i), map), i);
					}
				}
				return a;
			}
			return v;
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null)
			{
				t.parentT = parent;
				parent.children.Add(t);
			}
			foreach (Component c in src.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					Component k = (Component)c.CloneRaw();
					k.go = go;
					if (k is MonoBehaviour b)
					{
						b.started = false;
					}
					map[c] = k;
					go.components.Add(k);
					copies.Add(k);
				}
			}
			foreach (Transform child in src.transform.children)
			{
				Copy(child.gameObject, t, map, copies);
			}
			return go;
		}
	}
}
