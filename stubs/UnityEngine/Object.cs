// Stand-in for Unity (UnityEngine): Object, the base of everything the engine holds (a destroyed object compares equal to null).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal long creationOrder;
        [NonSerialized] internal string m_Name = "";

        public Object()
        {
            EngineLoop.Register(this);
        }

        /// <summary>
        /// Reading or setting the name of a destroyed object still works in this stub, unlike
        /// Unity, which throws MissingReferenceException.
        /// </summary>
        public string name
        {
            get
            {
                Component component = this as Component;
                if (component != null && component.m_GameObject != null)
                {
                    return component.m_GameObject.m_Name;
                }
                return m_Name;
            }
            set
            {
                Component component = this as Component;
                if (component != null && component.m_GameObject != null)
                {
                    component.m_GameObject.m_Name = value;
                    return;
                }
                m_Name = value;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        // Destroyed at the end of the frame (or after t seconds of scaled time).
        public static void Destroy(Object obj)
        {
            EngineLoop.ScheduleDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineLoop.DestroyNow(obj);
        }

        // Keeps a root object (and its children) alive through SceneManager.LoadScene.
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
            {
                return;
            }
            GameObject gameObject = target as GameObject;
            Component component = target as Component;
            if (component != null)
            {
                gameObject = component.gameObject;
            }
            if (gameObject == null)
            {
                return;
            }
            if (gameObject.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectOfType<T>(false);
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            List<Object> found = EngineLoop.LiveObjects(typeof(T), includeInactive, true);
            return found.Count > 0 ? (T)found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<Object> found = EngineLoop.LiveObjects(typeof(T), includeInactive, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }

        internal static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
