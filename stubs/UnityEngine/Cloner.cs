// Stand-in for Unity's serialization as Instantiate and AddComponent use it: Instantiate copies a
// hierarchy with its public and [SerializeField] fields (serializable classes, lists and arrays
// deep-copied; references to objects inside the copied hierarchy pointed at the copies); other
// fields keep their initial values. A new component's serialized strings, arrays, lists and
// serializable classes start empty instead of null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object NoCopy = new object();
        private static Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool asset = Engine.s_BuildingAsset;
            Vector3 worldPos = srcRoot.transform.position;
            Engine.s_BuildingAsset = true;
            GameObject root;
            try
            {
                root = CloneTree(srcRoot, map);
                foreach (KeyValuePair<object, object> pair in map)
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, map, 0);
            }
            finally
            {
                Engine.s_BuildingAsset = asset;
            }
            root.name = srcRoot.name + "(Clone)";
            if (!asset)
                Transform.SetAsset(root, false);
            if (parent != null)
                root.transform.SetParent(parent, false);
            else
            {
                if (!asset)
                    Engine.AddRoot(root);
                root.transform.position = worldPos;
            }
            if (!asset)
                Engine.RegisterClone(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            map[src] = dst;
            if (src.m_Transform is RectTransform)
                dst.m_Transform.ReplaceWith(new RectTransform());
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed)
                    continue;
                if (c is Transform)
                {
                    map[c] = dst.m_Transform;
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = dst;
                dst.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (child.m_Destroyed)
                    continue;
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = dst.m_Transform;
                dst.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return dst;
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral)
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    bool ours = t.Assembly == typeof(Object).Assembly;
                    if (!ours && (f.FieldType == typeof(object) || f.FieldType.IsInterface || typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        continue;
                    list.Add(f);
                }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), map, depth);
                if (v != NoCopy)
                    f.SetValue(dst, v);
            }
        }

        private static bool IsPlainClass(Type t)
        {
            return t.IsSerializable && !t.IsArray && !t.IsPrimitive && t != typeof(string)
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.FullName ?? "").StartsWith("System.");
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
                return value;
            if (depth > 10)
                return NoCopy;
            // Arrays nested in arrays or lists are deep-copied here as well; Unity's serializer
            // leaves such nested containers out, so in Unity the clone keeps its initial value for
            // them.
            if (value is Array arr)
            {
                if (arr.Rank != 1)
                    return NoCopy;
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object v = CopyValue(arr.GetValue(i), map, depth + 1);
                    copy.SetValue(v == NoCopy ? null : v, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    object v = CopyValue(item, map, depth + 1);
                    copy.Add(v == NoCopy ? null : v);
                }
                return copy;
            }
            // Any struct is copied whole, with or without [Serializable]; Unity serializes a
            // custom struct only when it is marked [Serializable].
            if (t.IsValueType)
            {
                object boxed = value;
                CopyFields(value, boxed, map, depth + 1);
                return boxed;
            }
            if (!IsPlainClass(t))
                return NoCopy;
            // The copy takes the value's runtime type, so an instance of a derived class stays
            // derived; Unity's default serialization is not polymorphic and rebuilds the field's
            // declared type, losing the derived fields.
            object obj = New(t);
            CopyFields(value, obj, map, depth + 1);
            return obj;
        }

        private static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void ApplyDefaults(object target, int depth = 0)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null)
                    continue;
                Type t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(target, "");
                else if (t.IsArray && t.GetArrayRank() == 1)
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (!t.IsValueType && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && IsPlainClass(t))
                {
                    object obj = New(t);
                    ApplyDefaults(obj, depth + 1);
                    f.SetValue(target, obj);
                }
            }
        }
    }
}
