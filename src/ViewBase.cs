/*
 * Base class that gives each view type T one static instance. OpenView instantiates the prefab and
 * adds T, whose Awake registers it, or it reactivates the existing instance. A second instance of
 * the same T throws in Awake.
 */
using System;
using UnityEngine;

public class ViewBase<T> : MonoBehaviour where T : ViewBase<T>
{
    private static T _instance;

    protected static GameObject prefGo;

    public static T Instance
    {
        get
        {
            return _instance;
        }
    }
    public static bool Exists { get; private set; }

    public static void OpenView(string path)
    {
        if (Instance == null)
        {
            // AddComponent runs Awake right away on an active object, so Instance is set before
            // OpenView returns.
            prefGo = Instantiate(ResourcesLoad.Load<GameObject>(path));
            prefGo.AddComponent<T>();
        }
        else
        {
            if (!_instance.gameObject.activeSelf)
            {
                _instance.gameObject.SetActive(true);
            }
        }
    }

    protected virtual void Awake()
    {

        if (_instance == null)
        {
            _instance = (T)this;
            Exists = true;
        }
        else if (_instance != this)
        {
            Debug.Log(_instance);
            throw new InvalidOperationException("Can't have two instances of a view");
        }
    }
}
