// Stand-in for Unity (UnityEngine): the physics step's trigger messages. Each frame, two active colliders
// of which one is a trigger and whose shapes overlap send OnTriggerEnter (first frame), OnTriggerStay
// (after) and OnTriggerExit (when apart) to the behaviours on both objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class TriggerContacts
    {
        private static List<KeyValuePair<Collider, Collider>> s_Touching = new List<KeyValuePair<Collider, Collider>>();

        // Every collider made, in creation order (the scene holds tens of thousands of other objects).
        private static readonly List<Collider> s_Colliders = new List<Collider>();

        internal static void Register(Collider collider)
        {
            if (collider != null)
            {
                s_Colliders.Add(collider);
            }
        }

        internal static void Run()
        {
            s_Colliders.RemoveAll(collider => collider.destroyed);
            List<Collider> colliders = new List<Collider>();
            foreach (Collider collider in s_Colliders)
            {
                if (collider.gameObject.activeInHierarchy)
                {
                    colliders.Add(collider);
                }
            }
            List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    // Unlike Unity, no Rigidbody is needed on either collider. Overlap is judged
                    // by the distance between transform positions. A collider that is not a
                    // SphereCollider counts as a point with radius 0, whatever its shape.
                    if ((!a.isTrigger && !b.isTrigger) || Vector3.Distance(a.transform.position, b.transform.position) > Radius(a) + Radius(b))
                    {
                        continue;
                    }
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    string message = s_Touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                    touching.Add(pair);
                    Send(a, message, b);
                    Send(b, message, a);
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in s_Touching)
            {
                if (!touching.Contains(pair) && !pair.Key.destroyed && !pair.Value.destroyed)
                {
                    Send(pair.Key, "OnTriggerExit", pair.Value);
                    Send(pair.Value, "OnTriggerExit", pair.Key);
                }
            }
            s_Touching = touching;
        }

        internal static void Reset()
        {
            s_Touching.Clear();
        }

        private static float Radius(Collider collider)
        {
            SphereCollider sphere = collider as SphereCollider;
            return sphere == null ? 0f : sphere.radius;
        }

        // The message goes to every enabled behaviour on the collider's object that has it.
        private static void Send(Collider to, string message, Collider other)
        {
            foreach (Component component in to.gameObject.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                // This skips disabled behaviours, whereas Unity also delivers trigger messages to
                // disabled behaviours.
                if (behaviour == null || behaviour.destroyed || !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(Collider) }, null);
                    if (method != null)
                    {
                        try
                        {
                            method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, new object[] { other }, null);
                        }
                        catch (Exception e)
                        {
                            ConsolePlayer.ReportException(e, EngineLoop.Describe(behaviour) + "." + message);
                        }
                        break;
                    }
                }
            }
        }
    }
}
