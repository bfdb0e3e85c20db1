/*
 * Forwards step-sound calls from the camera object to its DungeonRoamer.
 */
using UnityEngine;

public class DungeonRoamerCamera : MonoBehaviour
{
    public DungeonRoamer dungeonRoamer;

    public void MakeStepSound()
    {
        dungeonRoamer.MakeStepSound();
    }
}
