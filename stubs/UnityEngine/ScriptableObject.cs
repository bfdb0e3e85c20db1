// Stand-in for Unity (UnityEngine): ScriptableObject, a data asset made in code by CreateInstance.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        // Serialized fields get their defaults, then Awake and OnEnable run.
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance;
            try
            {
                instance = (ScriptableObject)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            FieldDefaults.Apply(instance);
            EngineLoop.AwakeAndEnableAsset(instance);
            return instance;
        }
    }
}
