/*
 * Lets an object hide or destroy itself through public methods, such as from animation events.
 */
using UnityEngine;

public class GenericAnimationListener : MonoBehaviour
{
    public void DeactivateThis()
    {
        gameObject.SetActive(false);
    }
    public void DestroyThis()
    {
        Destroy(gameObject);
    }
}
