/*
 * At start, sets the Y rotation to 0, 90, 180 or 270 degrees, replacing the previous Y angle.
 */
using UnityEngine;

public class RandomY : MonoBehaviour
{
    void Start()
    {
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, 90 * Random.Range(0, 4), transform.eulerAngles.z);
    }
}
