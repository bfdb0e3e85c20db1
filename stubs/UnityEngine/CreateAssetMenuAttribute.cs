// Stand-in for Unity (UnityEngine): [CreateAssetMenu], an editor-only menu entry for a ScriptableObject class.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
