// Stand-in for the SteamManager sample component shipped with Steamworks.NET (not its code): starts the local stand-in client on Awake, stops it on destroy.
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;

    /// <summary>True while a SteamManager in the scene has started the client.</summary>
    public static bool Initialized => s_instance != null && s_instance.m_bInitialized;

    void Awake()
    {
        if (s_instance != null) { Destroy(gameObject); return; }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamClientState.Init();
    }

    void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;
        if (m_bInitialized) SteamClientState.Shutdown();
    }
}
