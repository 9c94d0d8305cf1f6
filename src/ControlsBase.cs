using UnityEngine;

/// <summary>
/// One T on a GameObject named after T, made on first use, so that the Android side can address
/// it by name.
/// </summary>
public class ControlsBase<T> : MonoBehaviour where T : ControlsBase<T>
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return m_instance;
        }
    }
}
