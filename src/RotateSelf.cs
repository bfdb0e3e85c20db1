/*
 * Turns the object by rotateSpeed on every frame, so its turning speed depends on the frame rate.
 */
using UnityEngine;

public class RotateSelf : MonoBehaviour
{

    public Vector3 rotateSpeed;

   private void Update()
    {
        transform.Rotate(rotateSpeed);
    }



}
