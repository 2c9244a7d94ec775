using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent manager of the managers: keeps the ISingletonManager behaviours of the first scene
/// and sends them LoadingComplete once the skin has loaded.
/// </summary>
public class MetaManager : MonoBehaviour
{
    public enum MessageType
    {
        LoadingComplete
    }

    public class ManagerMessage
    {
        public MetaManager.MessageType MessageType;

        public ManagerMessage(MetaManager.MessageType type)
        {
            MessageType = type;
        }
    }

    private static MetaManager instance = null;

    private List<ISingletonManager> m_arrManagers;

    public static MetaManager GetInstance()
    {
        return instance;
    }
    //--------------------------------------------------------------

    void Awake()
    {
        // First instance wins; a later copy brought in by a scene load destroys itself.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this);

        m_arrManagers = new List<ISingletonManager>();
    }
    //--------------------------------------------------------------

    void Start()
    {
        foreach (MonoBehaviour behaviour in FindObjectsOfType(typeof(MonoBehaviour)))
        {
            if (behaviour is ISingletonManager)
            {
                m_arrManagers.Add(behaviour as ISingletonManager);
            }
        }

        StartCoroutine(WaitForLoading());
    }
    //--------------------------------------------------------------

    private IEnumerator WaitForLoading()
    {
        // SkinManager loads the skin in its Start; the managers read skin values, so they hear
        // about it only once it is there.
        while (!SkinManager.IsLoaded())
        {
            yield return null;
        }

        Broadcast(new ManagerMessage(MessageType.LoadingComplete));
    }
    //--------------------------------------------------------------

    private void Broadcast(ManagerMessage message)
    {
        foreach (ISingletonManager manager in m_arrManagers)
        {
            manager.OnReceive(message);
        }
    }
}
