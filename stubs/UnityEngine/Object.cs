// Part of the plain UnityEngine stand-in: UnityEngine.Object (Unity null semantics, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nNextId;

        internal int m_nId = ++s_nNextId;
        internal bool m_bDestroyed;
        private string m_strName = string.Empty;

        public virtual string name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public override string ToString() => name + " (" + GetType().Name + ")";
        public override int GetHashCode() => m_nId;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);

        internal static bool IsNull(Object o) => o is null || o.m_bDestroyed;

        /// <summary>Unity null semantics: a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        //--------------------------------------------------------------
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        /// <summary>Marks the root object of obj persistent: scene loads keep it.</summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (!IsNull(go))
            {
                go.transform.root.gameObject.m_bPersistent = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        /// <summary>Returns a real array of the element type (so it casts to e.g. LevelElement[]).</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Engine.FindAll(type).ToList();
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }

        //--------------------------------------------------------------
        /// <summary>
        /// Copies an object. A GameObject (or a component's GameObject) is copied with its whole
        /// tree and all component fields; references into the tree point at the copies.
        /// </summary>
        private static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                // A non-GameObject is copied field by field, so its arrays, lists and other
                // reference fields stay shared with the original, unlike Unity, which gives the
                // copy its own serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_nId = ++s_nNextId;
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, null, map);
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            root.transform.position = position ?? source.transform.position;
            root.transform.rotation = rotation ?? source.transform.rotation;
            Engine.AwakeTree(root);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_bActive = source.m_bActive;
            Transform t = copy.transform;
            if (!(parent is null))
            {
                t.m_parent = parent;
                parent.m_listChildren.Add(t);
            }
            t.m_vLocalPosition = source.transform.m_vLocalPosition;
            t.m_qLocalRotation = source.transform.m_qLocalRotation;
            t.m_vLocalScale = source.transform.m_vLocalScale;
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.m_listComponents)
            {
                if (!(c is Transform))
                {
                    Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    Engine.Attach(copy, cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.transform.m_listChildren)
            {
                CopyTree(child.gameObject, t, map);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour))
                {
                    continue;
                }
                // Every instance field is copied, private and non-serialized ones included,
                // whereas Unity copies only serialized fields and leaves the rest at their
                // defaults; fields declared on MonoBehaviour, Component and Component's bases are
                // not copied.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object)
            {
                return map.TryGetValue(value, out object copy) ? copy : value;
            }
            if (value is Array array && array.Rank == 1)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Remap(array.GetValue(i), map), i);
                }
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(Remap(item, map));
                }
                return result;
            }
            // Instances of other reference types are returned as they are, so the clone and the
            // original share them, while Unity copies serializable classes by value.
            return value;
        }
    }
}
