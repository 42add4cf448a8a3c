// Stands in for the UniWebView plug-in: a web view that records the pages it loads and whether it is shown.
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    /// <summary>Every URL any web view was asked to load, in order.</summary>
    public static readonly List<string> LoadedUrls = new List<string>();
    public string Url { get; private set; }
    public bool Shown { get; private set; }
    public bool AllowFileAccessFromFileURLs { get; private set; }

    public void SetAllowFileAccessFromFileURLs(bool flag) { AllowFileAccessFromFileURLs = flag; }
    public void Load(string url) { Url = url; LoadedUrls.Add(url); }
    public bool Show() { Shown = true; return true; }
}
