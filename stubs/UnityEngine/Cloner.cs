// Stand-in for the Unity engine: Object.Instantiate. Copies a GameObject hierarchy with its components' serialized
// fields (public or [SerializeField]); references into the copied hierarchy point to the copies, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			// Only a GameObject can be copied here, and passing a component throws an invalid
			// cast. Unity instead clones the component's GameObject and returns the copied
			// component.
			GameObject source = (GameObject)original;
			var map = new Dictionary<object, object>();
			GameObject copy = CopyObjects(source, null, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, pair.Key.GetType());
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (!position.HasValue) copy.transform.position = source.transform.position;
			if (!rotation.HasValue) copy.transform.rotation = source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			if (copy.live) Engine.ApplyLiveStates(copy, new Dictionary<Component, bool>());
			return copy;
		}

		static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(source.name);
			g.activeSelfField = false;
			map[source] = g;
			map[source.transform] = g.transform;
			g.tag = source.tag;
			g.layer = source.layer;
			if (parent != null) g.transform.SetParent(parent, false);
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.Attach(g);
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children.ToList())
				if (!child.destroyed) CopyObjects(child.gameObject, g.transform, map);
			g.activeSelfField = source.activeSelfField;
			return g;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static void CopyFields(object from, object to, Dictionary<object, object> map, Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object v;
					if (CloneValue(f.GetValue(from), map, engine, out v)) f.SetValue(to, v);
				}
			}
			if (from is Behaviour) ((Behaviour)to).SetEnabledSilently(((Behaviour)from).enabled);
		}

		static bool CloneValue(object v, Dictionary<object, object> map, bool engine, out object result)
		{
			result = v;
			// A null field stays null in the copy. Unity's serializer instead gives a null field
			// of a serializable custom class a new instance with default values.
			if (v == null) return true;
			Type t = v.GetType();
			if (v is Object)
			{
				object mapped;
				if (map.TryGetValue(v, out mapped)) result = mapped;
				return true;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return true;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; CloneValue(a.GetValue(i), map, engine, out e); n.SetValue(e, i); }
				result = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c; CloneValue(e, map, engine, out c); n.Add(c); }
				result = n;
				return true;
			}
			if (engine) return true;
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(t);
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
						object e; if (CloneValue(f.GetValue(v), map, engine, out e)) f.SetValue(n, e);
					}
				result = n;
				return true;
			}
			return false;
		}
	}
}
