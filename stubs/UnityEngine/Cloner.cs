// Part of the UnityEngine stand-in: Object.Instantiate. Copies a GameObject tree with its
// components' field values; references into the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays = false)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)CopyPlain(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);

			Transform t = root.transform;
			if (parent != null)
			{
				root.transformComponent.parentTransform = parent;
				parent.children.Add(t);
				root.SetSceneRecursive(parent.gameObject.sceneHandle);
				if (worldPositionStays) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
			}
			else
			{
				root.SetSceneRecursive(SceneManagement.SceneManager.activeHandle);
				EngineHost.Register(root);
			}
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			EngineHost.HierarchyActivityChanged(root, false);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name, true) { layer = source.layer, tag = source.tag, activeFlag = source.activeFlag };
			go.isAsset = false;
			map[source] = go;
			foreach (Component c in source.components)
			{
				if (c.destroyed) continue;
				Component copy;
				if (c is Transform st)
				{
					if (st.GetType() != typeof(Transform)) go.AddComponent(st.GetType());
					copy = go.transform;
					copy.transform.localPosition = st.localPosition;
					copy.transform.localRotation = st.localRotation;
					copy.transform.localScale = st.localScale;
				}
				else
				{
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(copy);
				}
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transformComponent.parentTransform = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
			for (Type t = from.GetType(); IsUserType(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					// Private fields are copied here whether or not they carry SerializeField, so
					// auto-property backing fields come across too; Unity's Instantiate leaves
					// such fields at the values the constructor gives them.
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					object value = f.GetValue(from);
					// Like Unity, what it cannot serialize (delegates, dictionaries, plain classes)
					// keeps the value that the new component's constructor gave it.
					if (value == null || Copyable(value)) f.SetValue(to, Remap(value, map));
				}
		}

		// Script and component types, as opposed to the engine's bookkeeping in the base classes.
		static bool IsUserType(Type t)
		{
			return t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
				&& t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object);
		}

		static bool Copyable(object value)
		{
			Type type = value.GetType();
			return type.IsValueType || value is string || value is Object || value is Array
				|| type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
				|| type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && !(value is IEnumerable);
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Delegate d)
				return d.Target != null && d.GetInvocationList().Length == 1 && map.TryGetValue(d.Target, out object target)
					? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
			if (value is Object) return value;
			Type type = value.GetType();
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				// Entering the copy in the map before its elements makes an array or list reached
				// from two fields come out as one shared copy, where Unity's serializer gives each
				// field a copy of its own.
				map[value] = copy;
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object item in (IList)value) copy.Add(Remap(item, map));
				return copy;
			}
			return Copyable(value) ? CopyPlain(value, map) : value;
		}

		// A field by field copy of a serializable class (or of an asset), its references remapped;
		// delegates in it follow their target into the copy.
		static object CopyPlain(object value, Dictionary<object, object> map)
		{
			Type type = value.GetType();
			bool constructed = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
			object copy = constructed ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			map[value] = copy;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					object v = f.GetValue(value);
					if (t == typeof(Object)) f.SetValue(copy, v);
					else if (v == null || v is Delegate || Copyable(v)) f.SetValue(copy, Remap(v, map));
					else if (!constructed) f.SetValue(copy, v);
				}
			if (copy is Object o) o.destroyed = false;
			return copy;
		}
	}
}
