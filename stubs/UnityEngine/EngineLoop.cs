// Stand-in for Unity (UnityEngine): the player loop, the engine core's registry of live objects, life cycle, coroutines, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        /// <summary>
        /// Each frame moves the clocks on by a fixed sixtieth of a second (scaled by Time.timeScale
        /// for time), unlike Unity, which uses the real time elapsed between frames.
        /// </summary>
        internal const double FrameSeconds = 1.0 / 60.0;
        private const double Epsilon = 1e-6;

        internal static double time;
        internal static double unscaledTime;
        internal static int frameCount;
        internal static bool inFrame;

        private static long s_NextOrder;
        private static int s_EndOfFramePhases;
        private static bool s_Dirty;
        private static Action s_PendingScene;

        internal static readonly List<Object> objects = new List<Object>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Component> s_Looped = new List<Component>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<double, Object>> s_DelayedDestroys = new List<KeyValuePair<double, Object>>();
        private static readonly Dictionary<Type, MethodInfo[]> s_Methods = new Dictionary<Type, MethodInfo[]>();

        internal static void Register(Object obj)
        {
            obj.creationOrder = s_NextOrder++;
            objects.Add(obj);
        }

        internal static void RegisterComponent(Component component)
        {
            TriggerContacts.Register(component as Collider);
            MethodInfo[] methods = Methods(component.GetType());
            if (methods[Start] != null || methods[Update] != null || methods[LateUpdate] != null)
            {
                s_Looped.Add(component);
            }
        }

        // Live objects of the type in creation order; scene objects on inactive GameObjects only when asked (first only when asked).
        internal static List<Object> LiveObjects(Type type, bool includeInactive, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            for (int i = 0; i < objects.Count; i++)
            {
                Object obj = objects[i];
                if (obj.destroyed || !type.IsInstanceOfType(obj))
                {
                    continue;
                }
                if (!includeInactive)
                {
                    Component component = obj as Component;
                    GameObject gameObject = component != null ? component.m_GameObject : obj as GameObject;
                    if ((component != null && gameObject == null) || (gameObject != null && !gameObject.activeInHierarchy))
                    {
                        continue;
                    }
                }
                found.Add(obj);
                if (firstOnly)
                {
                    break;
                }
            }
            return found;
        }

        // ---- life cycle ----

        private const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, LateUpdate = 4, OnDisable = 5, OnDestroy = 6;
        /// <summary>
        /// Only these seven messages are looked up and sent; Unity also sends others, such as
        /// FixedUpdate, which this loop never calls.
        /// </summary>
        private static readonly string[] s_MethodNames = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" };

        // The type's life-cycle methods, indexed by Awake..OnDestroy (null where it has none).
        private static MethodInfo[] Methods(Type type)
        {
            MethodInfo[] methods;
            if (!s_Methods.TryGetValue(type, out methods))
            {
                methods = new MethodInfo[s_MethodNames.Length];
                for (int i = 0; i < methods.Length; i++)
                {
                    methods[i] = Find(type, s_MethodNames[i]);
                }
                s_Methods[type] = methods;
            }
            return methods;
        }

        // The most derived parameterless instance method of that name, private or public, inherited too.
        private static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == 0 && !method.IsGenericMethodDefinition)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        private static void Call(Object target, MethodInfo method)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour behaviour = target as MonoBehaviour;
                if (routine != null && behaviour != null)
                {
                    StartCoroutine(behaviour, routine);
                }
            }
            catch (Exception e)
            {
                ConsolePlayer.ReportException(e, Describe(target) + "." + method.Name);
            }
        }

        internal static string Describe(Object target)
        {
            Component component = target as Component;
            if (component != null && component.m_GameObject != null)
            {
                return target.GetType().Name + " on " + Path(component.m_GameObject);
            }
            return target.GetType().Name + " '" + target.m_Name + "'";
        }

        internal static string Path(GameObject gameObject)
        {
            string path = gameObject.m_Name;
            for (Transform t = gameObject.m_Transform.m_Parent; t != null; t = t.m_Parent)
            {
                path = t.m_GameObject.m_Name + "/" + path;
            }
            return path;
        }

        private static bool IsEnabled(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            return behaviour == null || behaviour.enabled;
        }

        // Awake (once), then OnEnable when enabled: for a component on an object that is active in the hierarchy.
        internal static void AwakeAndEnable(Component component)
        {
            GameObject gameObject = component.m_GameObject;
            MethodInfo[] methods = Methods(component.GetType());
            if (!component.awakeCalled)
            {
                component.awakeCalled = true;
                Call(component, methods[Awake]);
            }
            if (!component.destroyed && !component.enableCalled && IsEnabled(component) && gameObject.activeInHierarchy)
            {
                component.enableCalled = true;
                Call(component, methods[OnEnable]);
            }
        }

        internal static void AwakeAndEnableAsset(ScriptableObject asset)
        {
            MethodInfo[] methods = Methods(asset.GetType());
            Call(asset, methods[Awake]);
            Call(asset, methods[OnEnable]);
        }

        private static void Disable(Component component)
        {
            if (component.enableCalled)
            {
                component.enableCalled = false;
                Call(component, Methods(component.GetType())[OnDisable]);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour.destroyed || behaviour.m_GameObject == null || !behaviour.m_GameObject.activeInHierarchy || !behaviour.awakeCalled)
            {
                return;
            }
            if (behaviour.enabled && !behaviour.enableCalled)
            {
                behaviour.enableCalled = true;
                Call(behaviour, Methods(behaviour.GetType())[OnEnable]);
            }
            else if (!behaviour.enabled)
            {
                Disable(behaviour);
            }
        }

        // After SetActive or SetParent: wakes or sends to sleep the part of the hierarchy whose activity changed.
        internal static void ActivityChanged(GameObject gameObject, bool wasActive)
        {
            bool now = gameObject.activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(gameObject);
            }
            else if (!now && wasActive)
            {
                Deactivate(gameObject);
            }
        }

        private static void Activate(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }
                if (!component.destroyed && component.m_GameObject == gameObject)
                {
                    AwakeAndEnable(component);
                }
            }
            foreach (Transform child in gameObject.m_Transform.children.ToArray())
            {
                if (!child.destroyed && child.m_GameObject.activeInHierarchy)
                {
                    Activate(child.m_GameObject);
                }
            }
        }

        private static void Deactivate(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (!component.destroyed)
                {
                    Disable(component);
                    StopCoroutines(component as MonoBehaviour, null);
                }
            }
            foreach (Transform child in gameObject.m_Transform.children.ToArray())
            {
                if (!child.destroyed && child.m_GameObject.m_ActiveSelf)
                {
                    Deactivate(child.m_GameObject);
                }
            }
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (delay > 0f)
            {
                s_DelayedDestroys.Add(new KeyValuePair<double, Object>(time + delay, obj));
            }
            else if (!s_DestroyQueue.Contains(obj))
            {
                s_DestroyQueue.Add(obj);
            }
        }

        internal static void ProcessDestroys()
        {
            for (int i = s_DelayedDestroys.Count - 1; i >= 0; i--)
            {
                if (s_DelayedDestroys[i].Key <= time + Epsilon)
                {
                    s_DestroyQueue.Add(s_DelayedDestroys[i].Value);
                    s_DelayedDestroys.RemoveAt(i);
                }
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            s_Dirty = true;
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                bool wasActive = gameObject.activeInHierarchy;
                if (wasActive)
                {
                    Deactivate(gameObject);
                }
                DestroyTree(gameObject);
                gameObject.m_Transform.Relink(null);
                roots.Remove(gameObject);
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + component.name + "'. Destroy the GameObject instead.");
                    return;
                }
                Disable(component);
                StopCoroutines(component as MonoBehaviour, null);
                if (component.awakeCalled)
                {
                    Call(component, Methods(component.GetType())[OnDestroy]);
                }
                component.destroyed = true;
                if (component.m_GameObject != null)
                {
                    component.m_GameObject.components.Remove(component);
                }
                return;
            }
            MethodInfo[] methods = Methods(obj.GetType());
            if (obj is ScriptableObject)
            {
                Call(obj, methods[OnDisable]);
                Call(obj, methods[OnDestroy]);
            }
            obj.destroyed = true;
        }

        private static void DestroyTree(GameObject gameObject)
        {
            foreach (Transform child in gameObject.m_Transform.children.ToArray())
            {
                DestroyTree(child.m_GameObject);
            }
            foreach (Component component in gameObject.components.ToArray())
            {
                StopCoroutines(component as MonoBehaviour, null);
                if (component.awakeCalled)
                {
                    Call(component, Methods(component.GetType())[OnDestroy]);
                }
                component.destroyed = true;
            }
            gameObject.destroyed = true;
        }

        // ---- scenes ----

        internal static void LoadScene(Action build)
        {
            if (inFrame)
            {
                s_PendingScene = build;
                return;
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.keepOnLoad)
                {
                    DestroyNow(root);
                }
            }
            build();
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            s_Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner == null)
            {
                return;
            }
            foreach (Coroutine coroutine in s_Coroutines)
            {
                if (coroutine.owner == (object)owner && (routine == null || coroutine.routine == routine))
                {
                    coroutine.done = true;
                }
            }
        }

        // Runs the coroutine up to its next yield and notes what it waits on.
        private static void Advance(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    coroutine.done = true;
                    ConsolePlayer.ReportException(e, "coroutine of " + Describe(coroutine.owner));
                    return;
                }
                if (coroutine.done)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        coroutine.done = true;
                        ResumeWaitersOf(coroutine);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.yieldFrame = frameCount;
                coroutine.wait = CoroutineWait.NextFrame;
                if (current is WaitForSeconds)
                {
                    coroutine.wait = CoroutineWait.ScaledSeconds;
                    coroutine.resumeAt = time + ((WaitForSeconds)current).seconds;
                }
                else if (current is WaitForSecondsRealtime)
                {
                    coroutine.wait = CoroutineWait.RealtimeSeconds;
                    coroutine.resumeAt = unscaledTime + ((WaitForSecondsRealtime)current).seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    coroutine.wait = CoroutineWait.EndOfFrame;
                    coroutine.endOfFrameTicket = s_EndOfFramePhases;
                }
                else if (current is Coroutine)
                {
                    if (((Coroutine)current).done)
                    {
                        continue;
                    }
                    coroutine.wait = CoroutineWait.OtherCoroutine;
                    coroutine.waitingOn = (Coroutine)current;
                }
                return;
            }
        }

        // A coroutine waiting on one that just finished goes on at once.
        private static void ResumeWaitersOf(Coroutine finished)
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.wait == CoroutineWait.OtherCoroutine && coroutine.waitingOn == finished && Alive(coroutine))
                {
                    coroutine.waitingOn = null;
                    coroutine.wait = CoroutineWait.NextFrame;
                    Advance(coroutine);
                }
            }
        }

        private static bool Alive(Coroutine coroutine)
        {
            MonoBehaviour owner = coroutine.owner;
            if (!coroutine.done && (owner.destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy))
            {
                coroutine.done = true;
            }
            return !coroutine.done;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (!Alive(coroutine))
                {
                    continue;
                }
                bool ready = false;
                switch (coroutine.wait)
                {
                    case CoroutineWait.NextFrame:
                        ready = coroutine.yieldFrame < frameCount;
                        break;
                    case CoroutineWait.ScaledSeconds:
                        ready = coroutine.yieldFrame < frameCount && time + Epsilon >= coroutine.resumeAt;
                        break;
                    case CoroutineWait.RealtimeSeconds:
                        ready = coroutine.yieldFrame < frameCount && unscaledTime + Epsilon >= coroutine.resumeAt;
                        break;
                    case CoroutineWait.OtherCoroutine:
                        ready = coroutine.waitingOn.done;
                        break;
                }
                if (ready)
                {
                    Advance(coroutine);
                }
            }
        }

        private static void RunEndOfFrameCoroutines()
        {
            s_EndOfFramePhases++;
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (Alive(coroutine) && coroutine.wait == CoroutineWait.EndOfFrame && coroutine.endOfFrameTicket < s_EndOfFramePhases)
                {
                    Advance(coroutine);
                }
            }
        }

        // ---- the frame ----

        internal static void RunFrame()
        {
            frameCount++;
            unscaledTime += FrameSeconds;
            time += FrameSeconds * Time.timeScale;
            inFrame = true;
            try
            {
                foreach (Component component in s_Looped.ToArray())
                {
                    if (!component.destroyed && !component.startCalled && component.enableCalled)
                    {
                        component.startCalled = true;
                        Call(component, Methods(component.GetType())[Start]);
                    }
                }
                TriggerContacts.Run();
                foreach (Component component in s_Looped.ToArray())
                {
                    if (!component.destroyed && component.startCalled && component.enableCalled)
                    {
                        Call(component, Methods(component.GetType())[Update]);
                    }
                }
                ProcessDestroys();
                RunCoroutines();
                ProcessDestroys();
                foreach (Component component in s_Looped.ToArray())
                {
                    if (!component.destroyed && component.startCalled && component.enableCalled)
                    {
                        Call(component, Methods(component.GetType())[LateUpdate]);
                    }
                }
                ProcessDestroys();
                // Unity resumes WaitForEndOfFrame waits after rendering; nothing is rendered here,
                // so they resume straight after LateUpdate and the destroys that follow it.
                RunEndOfFrameCoroutines();
                ProcessDestroys();
            }
            finally
            {
                inFrame = false;
            }
            if (s_PendingScene != null)
            {
                Action build = s_PendingScene;
                s_PendingScene = null;
                try
                {
                    LoadScene(build);
                }
                catch (Exception e)
                {
                    ConsolePlayer.ReportException(e, "scene load");
                }
            }
            Compact();
        }

        private static void Compact()
        {
            s_Coroutines.RemoveAll(c => c.done);
            if (s_Dirty)
            {
                s_Dirty = false;
                objects.RemoveAll(o => o.destroyed);
                s_Looped.RemoveAll(c => c.destroyed);
            }
        }

        // Forgets every object (no callbacks) and starts the clock again.
        internal static void Reset()
        {
            foreach (Object obj in objects)
            {
                obj.destroyed = true;
            }
            objects.Clear();
            roots.Clear();
            s_Looped.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_DelayedDestroys.Clear();
            s_PendingScene = null;
            TriggerContacts.Reset();
            time = 0;
            unscaledTime = 0;
            frameCount = 0;
            s_EndOfFramePhases = 0;
            Time.timeScale = 1f;
        }
    }
}
