/*
 * Generic base that gives each MonoBehaviour subclass T one lazily created static instance. The
 * first read of Instance searches the scene for a T, creates a GameObject carrying T if none
 * exists, and then runs Init. After the application quits, the shutdown flag blocks creation, so
 * Instance returns null.
 */
using System;
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour
    where T : MonoSingleton<T>
{
    private static bool bShutdown = false;
    private static T _instance;
    
    public static T Instance // 유니티떄문에 첫글자 대문자
    {
        get
        {
            // Runs only while nothing is cached and the application has not quit, so later reads
            // return the cached object.
            if (_instance == null && bShutdown == false)
            {
                T instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
                }
                InstanceInit(instance);
            }

            return _instance;
        }
    }

    private static void InstanceInit(UnityEngine.Object instance)
    {
        _instance = instance as T;
        _instance.Init();
    }

    /// <summary>
    /// Overrides must call base.Init to keep the instance across scene loads.
    /// </summary>
    public virtual void Init()
    {
        DontDestroyOnLoad(_instance);
    }
    /// <summary>
    /// Clearing the cache lets the next read search the scene again or create a new instance.
    /// </summary>
    public virtual void OnDestroy()
    {
        _instance = null;
    }
    void OnApplicationQuit()
    {
        _instance = null;
        bShutdown = true;
    }
}
