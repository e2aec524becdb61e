/*
 * Finds the first transform in a hierarchy whose name equals the given name, or whose text after
 * its last colon equals it. Returns null when none matches.
 */
using System;
using System.Linq;
using UnityEngine;

public static class TransformHelpers
{
    public static Transform GetTransformInHierarchy(Transform root, string name)
    {
        return TransformHelpers.GetTransformInHierarchy(root.GetComponentsInChildren<Transform>(), name);
    }
    public static Transform GetTransformInHierarchy(Component[] hierarchy, string name)
    {
        // Each element is cast to Transform, so a non-Transform component in the array throws.
        foreach (Transform t in hierarchy)
        {
            if (t.name == name) { return t; }
            if (t.name.Contains(":") && t.name.Substring(t.name.LastIndexOf(":") + 1) == name) { return t; }
        }
        return null;
    }
}
