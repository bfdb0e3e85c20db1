// Stand-in for Unity (UnityEngine): [SerializeField], marks a private field as saved with its object (read by the engine core's field defaults).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
