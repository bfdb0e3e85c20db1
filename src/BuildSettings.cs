/*
 * Stores a major.minor.iteration build number as an editor asset. Raising one part sets the parts
 * below it to zero, e.g. 1.4.7 becomes 1.5.0 after IncrementMinor, and GetVersion returns the
 * three as a BuildVersion.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "Build Settings", menuName = "Pixel Crushers/Common/Build Settings", order = 1)]
public class BuildSettings : ScriptableObject
{
    public int Major = 0;
    public int Minor = 0;
    public int Iteration = 0;

    public void IncrementMajor()
    {
        Major++;
        Minor = 0;
        Iteration = 0;
    }

    public void IncrementMinor()
    {
        Minor++;
        Iteration = 0;
    }

    public void IncrementIteration()
    {
        Iteration++;
    }

    public BuildVersion GetVersion()
    {
        return new BuildVersion(Major, Minor, Iteration);
    }
}
