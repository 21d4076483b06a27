using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the plugins and sends them the start and stop of the app.
/// </summary>
public class PluginsManager : MonoBehaviour
{
    public static PluginsManager Instance { get; private set; }

    public List<Velvovex.IEventListener> plugins = new List<Velvovex.IEventListener>();

    private bool paused;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        SendEvent(PluginEvent.PM_ONENABLE);
    }

    void Start()
    {
        SendEvent(PluginEvent.PM_START);
    }

    // Unity also sends OnApplicationPause(false) at startup, before Start: only a resume after a
    // pause starts the plugins again.
    void OnApplicationPause(bool pause)
    {
        if (pause == paused)
            return;
        paused = pause;
        SendEvent(pause ? PluginEvent.PM_STOP : PluginEvent.PM_START);
    }

    private void SendEvent(PluginEvent eventType)
    {
        for (int i = 0; i < plugins.Count; i++)
        {
            if (plugins[i] != null)
                plugins[i].HandleEvent(eventType, this);
        }
    }

    public bool HasPlugin(string className)
    {
        for (int i = 0; i < plugins.Count; i++)
        {
            if (plugins[i] != null && plugins[i].GetType().Name == className)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Adds a child object carrying a T.
    /// </summary>
    public T AddCustomManager<T>() where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.parent = transform;
        return go.AddComponent<T>();
    }
}
