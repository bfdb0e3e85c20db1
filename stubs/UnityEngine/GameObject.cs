// Stand-in for Unity (UnityEngine): GameObject, a named node of the scene holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object still answers here: activeInHierarchy gives false, SetActive does
    /// nothing, and the GetComponent calls search as before. Unity instead throws
    /// MissingReferenceException on any use of a destroyed GameObject.
    /// </summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] internal string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            m_Name = name ?? "";
            m_Transform = new Transform();
            AttachInternal(m_Transform);
            EngineLoop.roots.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored here, unlike Unity, which throws a UnityException for a tag not
            // defined in the Tag Manager.
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag)
        {
            // This is only a string comparison, unlike Unity, which logs an error when the tag is
            // not defined.
            return m_Tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            EngineLoop.ActivityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return EnsureRectTransform();
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                throw new ArgumentException("AddComponent: " + componentType.FullName + " is not a concrete Component type");
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.requiredComponent != null && GetComponent(require.requiredComponent) == null)
                {
                    AddComponent(require.requiredComponent);
                }
            }
            // UI parts live on RectTransforms, as in a Canvas.
            if (componentType.Assembly == typeof(Object).Assembly && (componentType.Namespace == "UnityEngine.UI" || componentType.Namespace == "TMPro"))
            {
                EnsureRectTransform();
            }
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            AttachInternal(component);
            FieldDefaults.Apply(component);
            if (activeInHierarchy && !component.destroyed)
            {
                EngineLoop.AwakeAndEnable(component);
            }
            return component;
        }

        internal void AttachInternal(Component component)
        {
            component.m_GameObject = this;
            components.Add(component);
            EngineLoop.RegisterComponent(component);
        }

        // Unity swaps a plain Transform for a RectTransform when one is added.
        internal RectTransform EnsureRectTransform()
        {
            RectTransform rect = m_Transform as RectTransform;
            if (rect != null)
            {
                return rect;
            }
            Transform old = m_Transform;
            rect = new RectTransform();
            rect.m_GameObject = this;
            rect.m_LocalPosition = old.m_LocalPosition;
            rect.m_LocalRotation = old.m_LocalRotation;
            rect.m_LocalScale = old.m_LocalScale;
            rect.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int index = old.m_Parent.children.IndexOf(old);
                old.m_Parent.children[index] = rect;
            }
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children)
            {
                child.m_Parent = rect;
            }
            old.children.Clear();
            old.destroyed = true;
            components[components.IndexOf(old)] = rect;
            m_Transform = rect;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        // Depth first, this object first; inactive objects only when asked.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            if (gameObject.destroyed || (!includeInactive && !gameObject.activeInHierarchy))
            {
                return;
            }
            foreach (Component component in gameObject.components)
            {
                if (!component.destroyed && component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            foreach (Transform child in gameObject.m_Transform.children.ToArray())
            {
                CollectInChildren(child.m_GameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (t.m_GameObject.activeInHierarchy)
                {
                    T found = t.m_GameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }
    }
}
