using System;
using UnityEngine;

/// <summary>EduUtils' additions to Unity's types, in the global namespace so every script has them.</summary>
public static class UnityExtensions
{
    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component, new()
    {
        return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
    }

    /// <summary>Turns the transform about z so that its x axis points at target.</summary>
    public static void LookAt2D(this Transform transform, Vector3 target)
    {
        Vector3 d = target - transform.position;
        transform.rotation = Quaternion.Euler(0, 0, (float)(Math.Atan2(d.y, d.x) * 180 / Math.PI));
    }
}

namespace EduUtils.Common
{
    /// <summary>ClickerGame imports EduUtils.Common; what it uses lives in the other namespaces.</summary>
    internal static class Namespace { }
}

namespace EduUtils.Scene
{
    /// <summary>Some games import EduUtils.Scene; what they use lives in the other namespaces.</summary>
    internal static class Namespace { }
}
