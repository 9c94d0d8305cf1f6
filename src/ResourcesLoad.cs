/*
 * Passes every load straight to Resources.Load, so a missing path gives null.
 */
using UnityEngine;

public class ResourcesLoad
{
    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
}
