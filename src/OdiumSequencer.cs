using UnityEngine;
using DG.Tweening;
using TMPro;
/// <summary>
/// Loads from a Resources folder an asset named exactly like the type. A null result is retried on
/// the next access.
/// </summary>
public abstract class SingletonSO<T> : ScriptableObject where T : ScriptableObject 
{
    static T instance;
    public static T Instance 
    {
        get 
        {
            if (instance == null) 
            {
                instance = Resources.Load<T>(typeof(T).Name);
            }
            return instance;
        }
    }
}
public abstract class Singleton : MonoBehaviour
{ // so it could be used as a reference to check if a script is a singleton,
  // even if it has a diff singleton class, particularly the same class, but of diff type
    public virtual void ExtAwake()
    {

    }
}
public abstract class Singleton<T> : Singleton where T : Singleton<T>
{
    static bool didDebug;
    public static T cachedInstance;
    static T m_instance;
    public static T instance
    {
        get
        {
            // Falls back to searching the scene. The warning is logged once per T, because the
            // flag is static.
            if (!m_instance)
            {
                InitSingleton(FindObjectOfType<T>());
            }
            if (!m_instance && !didDebug)
            {
                Debug.LogWarning("couldn't find singleton of type " + typeof(T));
                didDebug = true;
            }
            return m_instance;
        }
    }
    public override void ExtAwake()
    {
        base.ExtAwake();
        InitSingleton(this);
    }
    protected virtual void Awake()
    {
        InitSingleton(this);
    }

    protected virtual void OnDestroy()
    {

    }
    /// <summary>
    /// The first registered instance wins. Any other instance has its whole GameObject destroyed,
    /// and registering the same instance again does nothing.
    /// </summary>
    static void InitSingleton(Singleton<T> inst)
    {
        if (m_instance != null)
        {
            if (m_instance != inst)
            {
                Destroy(inst.gameObject);
            }
            return;
        }
        m_instance = inst as T;
        cachedInstance = inst as T;
    }
}
