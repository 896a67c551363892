// Stand-in for the Unity engine: in place of scenes, a newly added component's null serialized
// references are filled as the plainest scene would hold them: a GameObject or component field gets
// a blank child object named after the field (to a small fixed depth), an art field a blank
// placeholder, a ScriptableObject field the src/Resources data of its type where there is one.
// Strings, lists, arrays and [Serializable] classes are never null, as after Unity's deserialization.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Fill walks a MonoBehaviour's serialized fields and gives each null field a value chosen by
    /// its type in Create; fields that already hold plain data objects are walked in turn. Child
    /// objects record their nesting in fillDepth and are capped by MaxObjectDepth, while nested
    /// data is capped by MaxDataDepth. Cloner first builds an inactive copy of the whole tree and
    /// records each original object against its copy. Only then does it copy serialized fields, so
    /// references into the tree point at the copies and references outside it stay shared. The root
    /// is activated last, after it is parented, and only if the original was active.
    /// </summary>
    internal static class SceneFiller
    {
        const int MaxObjectDepth = 3;
        const int MaxDataDepth = 5;

        public static void Fill(Component component)
        {
            if (!(component is MonoBehaviour)) return;
            FillObject(component, component.gameObject, 0);
        }

        static void FillObject(object target, GameObject owner, int dataDepth)
        {
            if (dataDepth > MaxDataDepth) return;
            foreach (var field in UnitySerializer.SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) is object existing)
                {
                    if (existing is Object) continue;
                    if (IsPlainData(field.FieldType)) FillObject(existing, owner, dataDepth + 1);
                    continue;
                }
                var value = Create(field.FieldType, field.Name, owner, dataDepth);
                if (value != null) field.SetValue(target, value);
            }
        }

        static bool IsPlainData(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsValueType && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static object Create(Type type, string name, GameObject owner, int dataDepth)
        {
            if (type == typeof(string)) return string.Empty;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Resources.FindDataOfType(type);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return ChildFor(type, name, owner);
            if (typeof(Object).IsAssignableFrom(type)) return type.IsAbstract ? null : Resources.Placeholder(type, name);
            if (type.IsValueType || type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var data = Activator.CreateInstance(type, true);
            FillObject(data, owner, dataDepth + 1);
            return data;
        }

        static object ChildFor(Type type, string name, GameObject owner)
        {
            if (owner.fillDepth >= MaxObjectDepth || type.IsAbstract || type.IsInterface) return null;
            var child = new GameObject(name.TrimStart('_')) { fillDepth = owner.fillDepth + 1 };
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return child;
            if (type == typeof(Transform)) return child.transform;
            return child.GetComponent(type) ?? child.AddComponent(type);
        }
    }

    /// <summary>Instantiate's copy of an object tree: serialized fields copied, references inside the tree remapped.</summary>
    internal static class Cloner
    {
        public static GameObject CloneHierarchy(GameObject original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CopyTree(original, map, pairs);
            root.name = original.name + "(Clone)";
            // This runs only after CopyTree has mapped every object, so a field that points at a
            // component later in the tree still finds its copy.
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map, 0);
            bool active = original.activeSelf;
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            if (active) root.SetActive(true);
            return root;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, fillDepth = source.fillDepth };
            copy.SetActive(false);
            if (source.transform is RectTransform rect)
            {
                var copyRect = copy.AddComponent<RectTransform>();
                copyRect.anchorMin = rect.anchorMin; copyRect.anchorMax = rect.anchorMax;
                copyRect.pivot = rect.pivot; copyRect.sizeDelta = rect.sizeDelta;
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                copy.components.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map, pairs);
                childCopy.transform.SetParent(copy.transform, false);
                if (child.gameObject.activeSelf) childCopy.SetActive(true);
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in UnitySerializer.SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (value.GetType().IsValueType || depth > 5) return value;
            var data = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, data, map, depth + 1);
            return data;
        }
    }
}
