// Stands in for iTween's iTweenPath component: a path of nodes under a name, looked up with GetPath.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    // A path placed in a scene holds its nodes; a placeholder one has three (the most the code indexes).
    public List<Vector3> nodes = new List<Vector3> { Vector3.zero, Vector3.zero, Vector3.zero };
    static readonly List<iTweenPath> paths = new List<iTweenPath>();

    void OnEnable() { if (!paths.Contains(this)) paths.Add(this); }
    void OnDisable() { paths.Remove(this); }

    /// <summary>The nodes of the enabled path with that name (case ignored), or null.</summary>
    public static Vector3[] GetPath(string requestedName)
    {
        paths.RemoveAll(p => !p);
        foreach (iTweenPath p in paths)
            if (string.Equals(p.pathName, requestedName, StringComparison.OrdinalIgnoreCase)) return p.nodes.ToArray();
        Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
        return null;
    }
}
