// Stand-in for Steamworks.NET's SteamManager script (global namespace): starts the Steam API
// stand-in on first use and pumps its callbacks every frame. Initialized is true only when the
// environment variable STEAM_STANDIN_DIR names an existing folder (see SteamAPI).
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    bool initialized;

    /// <summary>
    /// The one SteamManager; reading it before any exists creates it on a new, kept GameObject.
    /// </summary>
    static SteamManager Instance
    {
        get
        {
            if (instance == null)
            {
                new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            return instance;
        }
    }

    public static bool Initialized
    {
        get { return Instance.initialized; }
    }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        initialized = SteamAPI.Init();
    }

    void Update()
    {
        if (initialized)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
