// Stand-in for Unity (UnityEngine): what Unity's loader leaves in serialized fields, applied by the engine core when a component or ScriptableObject is created.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Fills the null serialized fields of each new component or ScriptableObject with what Unity's
    /// serializer leaves there: an empty string, an empty one-dimensional array or List, or a new
    /// [Serializable] instance whose own fields are filled in turn, stopping where a class type
    /// repeats along the chain. Unity leaves object reference fields null, but this stub can fill a
    /// field of a concrete engine type with a new object named after the field; for a GameObject or
    /// a component, that object sits on a new child of the owner's object.
    /// </summary>
    internal static class FieldDefaults
    {
        // The types whose defaults are being applied right now (guards engine types that would make themselves again).
        private static readonly List<Type> s_Making = new List<Type>();

        internal static void Apply(Object target)
        {
            Type type = target.GetType();
            s_Making.Add(type);
            try
            {
                ApplyFields(target, type, target as Component, new List<Type>());
            }
            finally
            {
                s_Making.RemoveAt(s_Making.Count - 1);
            }
        }

        // Public and [SerializeField] instance fields, not static, readonly, const or [NonSerialized].
        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        yield return field;
                    }
                }
            }
        }

        // A [Serializable] class of the game or of the stand-ins (not the runtime's own collections).
        internal static bool IsSerializableClass(Type type)
        {
            if (!type.IsClass || type.IsAbstract || typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.Assembly == typeof(object).Assembly || (type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal)))
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static void ApplyFields(object target, Type type, Component owner, List<Type> chain)
        {
            chain.Add(type);
            foreach (FieldInfo field in SerializedFields(type))
            {
                Type fieldType = field.FieldType;
                object value = field.GetValue(target);
                if (value != null)
                {
                    if (!(value is Object) && IsSerializableClass(value.GetType()) && !chain.Contains(value.GetType()))
                    {
                        ApplyFields(value, value.GetType(), owner, chain);
                    }
                    continue;
                }
                object made = Make(field, owner, chain);
                if (made != null)
                {
                    field.SetValue(target, made);
                }
            }
            chain.RemoveAt(chain.Count - 1);
        }

        private static object Make(FieldInfo field, Component owner, List<Type> chain)
        {
            Type type = field.FieldType;
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return MakeEngineObject(field, owner);
            }
            if (IsSerializableClass(type) && !chain.Contains(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object instance = Activator.CreateInstance(type, true);
                ApplyFields(instance, type, owner, chain);
                return instance;
            }
            return null;
        }

        // Engine and UI types of the stand-ins only: the game's own components and assets are the start's.
        private static Object MakeEngineObject(FieldInfo field, Component owner)
        {
            Type type = field.FieldType;
            if (type.Assembly != typeof(Object).Assembly || type.IsAbstract || s_Making.Contains(type) || field.IsDefined(typeof(HideInInspector), true))
            {
                return null;
            }
            if (type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(ScriptableObject))
            {
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (owner == null || owner.m_GameObject == null)
                {
                    return null;
                }
                GameObject child = new GameObject(field.Name);
                if (owner.transform is RectTransform)
                {
                    child.EnsureRectTransform();
                }
                child.transform.Relink(owner.transform);
                if (type == typeof(GameObject))
                {
                    return child;
                }
                s_Making.Add(type);
                try
                {
                    return child.AddComponent(type);
                }
                finally
                {
                    s_Making.RemoveAt(s_Making.Count - 1);
                }
            }
            if (type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            Object made = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type);
            made.name = field.Name;
            return made;
        }
    }
}
