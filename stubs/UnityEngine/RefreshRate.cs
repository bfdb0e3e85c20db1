// Stand-in for Unity (UnityEngine): RefreshRate, a display rate as a fraction in hertz.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;

        public double value { get { return denominator == 0 ? 0.0 : (double)numerator / denominator; } }
    }
}
