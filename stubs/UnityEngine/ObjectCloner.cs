// Stand-in for Unity (UnityEngine): Instantiate's copy of an object or a whole hierarchy, references inside the original pointed at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject originalObject = original as GameObject;
            Component originalComponent = original as Component;
            if (originalComponent != null)
            {
                originalObject = originalComponent.m_GameObject;
            }
            if (originalObject == null)
            {
                Object copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, original.GetType(), map);
                copy.m_Name = original.m_Name + "(Clone)";
                ScriptableObject asset = copy as ScriptableObject;
                if (asset != null)
                {
                    EngineLoop.AwakeAndEnableAsset(asset);
                }
                return copy;
            }

            GameObject root = CreateTree(originalObject, map);
            root.m_Name = originalObject.m_Name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
            Transform transform = root.m_Transform;
            if (parent != null)
            {
                transform.Relink(parent);
            }
            if (placed)
            {
                transform.position = position;
                transform.rotation = rotation;
            }
            else if (parent != null && worldPositionStays)
            {
                transform.position = originalObject.m_Transform.position;
                transform.rotation = originalObject.m_Transform.rotation;
            }
            EngineLoop.ActivityChanged(root, false);
            return originalComponent != null ? (Object)map[originalComponent] : root;
        }

        // The GameObjects and blank components of the copy, linked as in the original, without any callback.
        private static GameObject CreateTree(GameObject original, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(original.m_Name);
            copy.m_ActiveSelf = original.m_ActiveSelf;
            copy.m_Tag = original.m_Tag;
            map[original] = copy;
            if (original.m_Transform is RectTransform)
            {
                copy.EnsureRectTransform();
            }
            map[original.m_Transform] = copy.m_Transform;
            foreach (Component component in original.components)
            {
                if (component.destroyed || component is Transform)
                {
                    continue;
                }
                Component made = (Component)New(component.GetType());
                copy.AttachInternal(made);
                map[component] = made;
            }
            foreach (Transform child in original.m_Transform.children)
            {
                if (child.destroyed)
                {
                    continue;
                }
                GameObject childCopy = CreateTree(child.m_GameObject, map);
                childCopy.m_Transform.Relink(copy.m_Transform);
            }
            return copy;
        }

        private static object New(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // The stand-ins' own fields are all copied (their state is what Unity would serialize); the game's only where Unity serializes them.
        private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsLiteral)
                    {
                        continue;
                    }
                    if (!standIn && !FieldDefaults.IsSerialized(field))
                    {
                        continue;
                    }
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null list, array or plain serializable class held in a game's serialized field
            // stays null in the copy, whereas Unity's serializer gives the clone an empty
            // instance.
            if (value == null)
            {
                return null;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate || value is Type)
            {
                return value;
            }
            object copy;
            // A plain serializable class instance reached from two fields stays one shared
            // instance in the copy, whereas Unity's serializer stores such instances by value, so
            // its clone holds two separate instances.
            if (map.TryGetValue(value, out copy))
            {
                return copy;
            }
            if (value is Object)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array newArray = (Array)array.Clone();
                map[value] = newArray;
                if (array.Rank == 1)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                }
                return newArray;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map));
                }
                return list;
            }
            // A dictionary reached here is copied entry by entry, whereas Unity never serializes
            // dictionaries, so its clone keeps only what the field initializer sets.
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary newDictionary = (IDictionary)Activator.CreateInstance(type);
                map[value] = newDictionary;
                foreach (DictionaryEntry entry in dictionary)
                {
                    newDictionary[CopyValue(entry.Key, map)] = CopyValue(entry.Value, map);
                }
                return newDictionary;
            }
            if (FieldDefaults.IsSerializableClass(type) || (type.Assembly == typeof(Object).Assembly && type.IsClass))
            {
                object newObject = New(type);
                map[value] = newObject;
                CopyFields(value, newObject, type, map);
                return newObject;
            }
            return value;
        }
    }
}
