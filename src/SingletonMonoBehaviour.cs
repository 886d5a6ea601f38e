/*
 * Gives each MonoBehaviour subclass one static instance. Awake registers the object, and Get
 * searches the scene if none is registered yet. Destroy removes the object and clears the slot.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;
    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
            }
            return m_Instance;
        }
    }

    protected virtual void Awake()
    {
        // A later Awake on another object replaces the stored instance.
        m_Instance = this as T;
    }

    public static T Get()
    {
        return Instance;
    }

    public static void Destroy()
    {
        if (m_Instance != null)
        {
            Destroy(m_Instance.gameObject);
            m_Instance = null;
        }
    }
}
