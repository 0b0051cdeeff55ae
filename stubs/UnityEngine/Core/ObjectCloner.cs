// Stand-in for the Unity engine (UnityEngine): Instantiate's copying. A GameObject is cloned with its children and
// components; a component's serialized fields (public or [SerializeField]) are copied as Unity's serializer would,
// and references into the cloned hierarchy are pointed at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private const BindingFlags k_Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int k_MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? placement)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // an asset-like object (material, scriptable object): a copy of its fields
                Object copy = original.MemberwiseCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(sourceGo, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, typeof(Component), map, 0);
                }
            }
            clone.name = sourceGo.name + "(Clone)";

            Transform t = clone.transform;
            Transform src = sourceGo.transform;
            t.SetParentSilently(parent, false);
            if (placement.HasValue)
            {
                t.position = placement.Value.Item1;
                t.rotation = placement.Value.Item2;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = src.position;
                t.rotation = src.rotation;
            }
            if (clone.activeInHierarchy)
            {
                GameObject.Activate(clone);
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, source.transform is RectTransform);
            clone.SetActiveSilently(source.activeSelf);
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            Transform srcT = source.transform;
            Transform t = clone.transform;
            srcT.CopyLocalTo(t);
            map[srcT] = t;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || !c)
                {
                    continue;
                }
                Component copy = (Component)CreateInstance(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).SetEnabledSilently(b.enabled);
                }
                clone.Attach(copy);
                map[c] = copy;
            }
            for (int i = 0; i < srcT.childCount; i++)
            {
                GameObject child = CloneTree(srcT.GetChild(i).gameObject, map);
                child.transform.SetParentSilently(t, false);
            }
            return clone;
        }

        private static object CreateInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static void CopyFields(object from, object to, Type stopAt, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = from.GetType(); type != null && type != stopAt && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(k_Fields))
                {
                    if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializedField(field) || !IsSerializable(field.FieldType))
                    {
                        continue;
                    }
                    field.SetValue(to, CloneValue(field.GetValue(from), map, depth));
                }
            }
        }

        private static bool IsSerializedField(FieldInfo field)
        {
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static bool IsSerializable(Type type)
        {
            // Every struct passes this check and is later copied whole, private fields included.
            // Unity's serializer takes only structs marked [Serializable] and its own built-in
            // types, and copies only their serialized fields.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the clone here. Unity's serializer keeps no null for a
            // field of a plain [Serializable] class and gives the clone a new default instance
            // there.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object obj)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            if (depth >= k_MaxDepth)
            {
                return null;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CloneValue(item, map, depth + 1));
                }
                return copy;
            }
            // The copy is built from the value's runtime type. Unity's serializer builds plain
            // classes from the field's declared type, so it turns a subclass instance into the
            // base type.
            object clone = CreateInstance(value.GetType());
            CopyFields(value, clone, typeof(object), map, depth + 1);
            return clone;
        }
    }
}
