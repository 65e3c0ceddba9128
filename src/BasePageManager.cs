using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every page (one per scene): preloads the page's textures, then PreLoadComplete runs.
/// sharedData carries values from one page to the next.
/// </summary>
public abstract class BasePageManager : MonoBehaviour
{
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

    protected void StartPreLoad()
    {
        displayPreLoadTextures();
        PreLoadComplete();
    }

    /// <summary>
    /// The page's textures come with its scene, so there is nothing to wait for here.
    /// </summary>
    protected virtual void displayPreLoadTextures() { }

    protected virtual void PreLoadComplete() { }

    protected virtual void OnDestroy() { }
}
