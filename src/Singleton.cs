using UnityEngine;

/// <summary>
/// Base for the scene's one-of-a-kind components, reached as Singleton&lt;T&gt;.Instance or
/// T.Instance. The first instance to wake is kept; any later one destroys its own object, so a
/// subclass Awake that runs after base.Awake checks Instance != this before setting up.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// While none has woken (or the kept one was destroyed) the scene is searched, inactive
    /// objects included, so callers reach a component whose Awake has not run yet, such as a menu
    /// that starts hidden; null when the scene has none.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>(true);
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
