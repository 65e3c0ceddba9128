using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The loading screen: kept across the scene load it covers, removed by the new page once that
/// page has preloaded.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading current;

    public event Action<Loading> OnLoadStart;
    public event Action<Loading> OnRemoved;

    /// <summary>
    /// Shows the loading screen and loads the scene after delay seconds.
    /// </summary>
    public static Loading Create(string sceneName, float delay)
    {
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        DontDestroyOnLoad(loading.gameObject);
        current = loading;
        loading.StartCoroutine(loading.LoadScene(sceneName, delay));
        return loading;
    }

    IEnumerator LoadScene(string sceneName, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (OnLoadStart != null)
        {
            OnLoadStart(this);
        }
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Fades out, then raises OnRemoved and goes.
    /// </summary>
    public void Remove()
    {
        GetComponent<Image>().DOFade(0f, 0.3f).OnComplete(() =>
        {
            if (current == this)
            {
                current = null;
            }
            if (OnRemoved != null)
            {
                OnRemoved(this);
            }
            Destroy(gameObject);
        });
    }
}
