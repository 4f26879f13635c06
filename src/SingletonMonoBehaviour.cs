using UnityEngine;

/// <summary>
/// Base of the scene-wide managers: one live object per type, reached through instance.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            // Subclasses that hide Awake never register themselves, and a destroyed object reads
            // as null, so the live object is looked up in those cases.
            if (_instance == null) _instance = FindObjectOfType<T>();
            return _instance;
        }
    }

    public virtual void Awake()
    {
        _instance = this as T;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
