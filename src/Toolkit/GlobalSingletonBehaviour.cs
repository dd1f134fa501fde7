using UnityEngine;

/// <summary>
/// One live instance per type: instance finds it in the scene or creates it on a "_autoGlobal_" object; it is kept
/// through scene loads. A second one destroys itself on Awake.
/// </summary>
public class GlobalSingletonBehaviour<T> : MonoBehaviour where T : GlobalSingletonBehaviour<T>
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            if (_instance == null)
            {
                new GameObject("_autoGlobal_" + typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }
        _instance = (T)this;
        DontDestroyOnLoad(gameObject);
        DoAwake();
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            DoDestroy();
        }
    }

    protected virtual void DoAwake()
    {
    }

    protected virtual void DoDestroy()
    {
    }
}
