/*
 * Downloads asset bundles from a platform-specific base path and loads their scenes additively.
 * Each outcome goes to a LoadingCompleteCallback, and progress is mirrored on an optional slider
 * and status text. LoadBundle and LoadScene are the entry points; both start coroutines, and
 * LoadScene first downloads the bundle when it is not cached yet. Downloaded bundles live in a
 * static dictionary keyed by name, while a per-instance list of names in progress keeps one
 * download per bundle and lets scene loads wait for it. Awake must run before either entry point,
 * because it builds that list and the base path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Receives true when the bundle or scene is usable, false on a download error or when the scene is
/// missing.
/// </summary>
public delegate void LoadingCompleteCallback(bool loadedSuccess);

public class LocationsController : MonoBehaviour
{
    [SerializeField]
    private string androidAssetBundles;
    [SerializeField]
    private string iOSAssetBundles;
    [SerializeField]
    private string defaultAssetBundles;

    private readonly int FIRST_OBJECT_INDEX = 0;

    [SerializeField]
    private Text loggerText;
    [SerializeField]
    private Slider loadProgressSlider;

    private AsyncOperation asyncOperation;
    private readonly float ZERO_PROGRESS = 0f;
    /// <summary>
    /// Names of bundles whose download coroutine is running; used to reject duplicate downloads and
    /// to let scene loads wait for them.
    /// </summary>
    private List<string> loadInProgressBundles;
    private AssetList bundleList;
    private string ASSET_BUNDLE_SERVER = string.Empty;
    private readonly float LOAD_READY_PERCENTAGE = 0.9f;
    private readonly float FULLY_LOADED_PERCENTAGE = 1f;
    private readonly string SLASH = "/";

    /// <summary>
    /// Static, so downloaded bundles are shared by every instance of this controller and stay
    /// cached across scene changes.
    /// </summary>
    private static Dictionary<string, AssetBundle> loadedAssetBundles = new Dictionary<string, AssetBundle>();

    private void Awake()
    {
        // Objects named LoggerText and LoadProgress, when present, replace the inspector
        // references for the status text and the progress slider.
        GameObject loggerObject = GameObject.Find("LoggerText");
        if (loggerObject != null)
        {
            loggerText = loggerObject.GetComponent<Text>();
        }
        GameObject progressObject = GameObject.Find("LoadProgress");
        if (progressObject != null)
        {
            loadProgressSlider = progressObject.GetComponent<Slider>();
        }
        loadInProgressBundles = new List<string>();
        // The platform's base path gains a trailing slash so the bundle name can be appended
        // directly.
        ASSET_BUNDLE_SERVER = Application.platform == RuntimePlatform.Android ? androidAssetBundles
            : Application.platform == RuntimePlatform.IPhonePlayer ? iOSAssetBundles : defaultAssetBundles;
        if (!ASSET_BUNDLE_SERVER.EndsWith(SLASH))
        {
            ASSET_BUNDLE_SERVER += SLASH;
        }
    }

    public void LoadBundle(string bundleName, LoadingCompleteCallback bundleLoadedCallback = null)
    {
        AnalyticsEvent.LevelStart("Load Bundle: " + bundleName);
        // A bundle already in the dictionary is reported as loaded at once, synchronously, with
        // the slider set to full.
        if (!loadedAssetBundles.ContainsKey(bundleName))
        {
            StartCoroutine(LoadBundleCoroutine(bundleName, bundleLoadedCallback));
        }
        else
        {
            SetLogText("Bundle Exists");
            SetProgress(FULLY_LOADED_PERCENTAGE);
            if (bundleLoadedCallback != null)
            {
                bundleLoadedCallback(true);
            }
        }
    }

    public void LoadScene(string bundleName, string sceneName, Transform position = null, LoadingCompleteCallback sceneLoadedCallback = null)
    {
        AnalyticsEvent.LevelStart("Load Scene: " + sceneName);
        StartCoroutine(LoadSceneFromAssetBundle(bundleName, sceneName, position, sceneLoadedCallback));
    }

    private IEnumerator LoadSceneFromAssetBundle(string bundleName, string sceneName, Transform position = null, LoadingCompleteCallback sceneLoadedCallback = null)
    {
        SetLogText("Load Scene");
        bool bundleExists = loadedAssetBundles.ContainsKey(bundleName);
        // Either starts the download or, when another coroutine is already downloading this
        // bundle, polls each frame until its name leaves the in-progress list.
        if (!bundleExists)
        {
            SetLogText("No bundle");
            // If the same bundle is already downloading, this returns at once, and that download
            // is waited for.
            yield return StartCoroutine(LoadBundleCoroutine(bundleName, null));
            while (loadInProgressBundles.Contains(bundleName))
            {
                yield return null;
            }
        }
        AssetBundle currentBundle;
        // After a failed download the name is absent, so TryGetValue leaves currentBundle null and
        // the callback receives false.
        loadedAssetBundles.TryGetValue(bundleName, out currentBundle);
        if (currentBundle != null)
        {
            StartCoroutine(LoadSceneFromBundleCoroutine(currentBundle, sceneName, position, sceneLoadedCallback));
        }
        else
        {
            Debug.Log("Current Bundle is NULL!!!");
            if (sceneLoadedCallback != null)
            {
                sceneLoadedCallback(false);
            }
        }
    }

    private IEnumerator LoadBundleCoroutine(string bundleName, LoadingCompleteCallback bundleLoadedCallback = null)
    {
        // A duplicate request ends here without invoking its callback; only the first request's
        // callback learns the result.
        if (loadInProgressBundles.Contains(bundleName))
        {
            Debug.Log("The same bundle download is in progress! " + bundleName);
            yield break;
        }
        loadInProgressBundles.Add(bundleName);
        while (!Caching.ready)
        {
            yield return null;
        }
        string bundleFullPath = ASSET_BUNDLE_SERVER + bundleName;
        // Version 0 is part of the cache key, so a bundle already cached for this path and version
        // is read from the cache instead of downloaded.
        using (WWW www = WWW.LoadFromCacheOrDownload(bundleFullPath, 0))
        {
            while (!www.isDone)
            {
                SetProgress(www.progress);
                Debug.Log("Bundle " + bundleName + "DOWNLOAD: " + www.progress * 100f);
                yield return null;
            }
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                Debug.Log("BUNDLE LOADING: " + www.error);
                SetLogText("Bundle error");
                if (bundleLoadedCallback != null)
                {
                    bundleLoadedCallback(false);
                }
                AnalyticsEvent.LevelFail("Bundle Load Fail: " + bundleName + " " + www.error);
                www.Dispose();
                // Removing the name lets a later request retry the download.
                loadInProgressBundles.Remove(bundleName);
                yield break;
            }
            // The bundle is stored before its name leaves the in-progress list, so a scene load
            // polling that list finds the bundle once its wait ends.
            if (loadedAssetBundles.ContainsKey(bundleName))
            {
                loadedAssetBundles[bundleName] = www.assetBundle;
            }
            else
            {
                loadedAssetBundles.Add(bundleName, www.assetBundle);
            }
            if (bundleLoadedCallback != null)
            {
                bundleLoadedCallback(true);
            }
            SetLogText("Bundle loaded");
            SetProgress(FULLY_LOADED_PERCENTAGE);
            www.Dispose();
            loadInProgressBundles.Remove(bundleName);
        }
    }

    private IEnumerator LoadSceneFromBundleCoroutine(AssetBundle bundle, string sceneName, Transform position = null, LoadingCompleteCallback sceneLoadedCallback = null)
    {
        Debug.Log(sceneName);
        if (bundle != null)
        {
            string[] scenes = bundle.GetAllScenePaths();
            if (scenes != null)
            {
                foreach (string oneScene in scenes)
                {
                    string shortSceneName = Path.GetFileNameWithoutExtension(oneScene);
                    // Scenes are matched by file name without folder or extension, e.g.
                    // Assets/Scenes/Forest.unity matches Forest; the first match is loaded
                    // additively beside the open scenes.
                    if (shortSceneName.Equals(sceneName))
                    {
                        asyncOperation = SceneManager.LoadSceneAsync(oneScene, LoadSceneMode.Additive);
                        while (!asyncOperation.isDone)
                        {
                            SetProgress(asyncOperation.progress);
                            // Unity's async scene progress holds at 0.9 while the load waits to
                            // activate, so from that point the slider is shown as full.
                            if (asyncOperation.progress >= LOAD_READY_PERCENTAGE)
                            {
                                SetProgress(FULLY_LOADED_PERCENTAGE);
                            }
                            Debug.Log("Scene Loading: " + asyncOperation.progress);
                            yield return null;
                        }
                        if (position != null)
                        {
                            Scene loadedScene = SceneManager.GetSceneByName(sceneName);
                            SetScenePosition(loadedScene, position.position);
                        }
                        if (sceneLoadedCallback != null)
                        {
                            sceneLoadedCallback(true);
                        }
                        SetLogText("Scene Loaded");
                        yield break;
                    }
                }
            }
        }
        // Reached when the bundle is null, has no scene paths, or holds no scene with this name.
        if (sceneLoadedCallback != null)
        {
            sceneLoadedCallback(false);
        }
        SetLogText("Scene Not Found!");
    }

    private void SetScenePosition(Scene scene, Vector3 position)
    {
        // Only the first root object is moved, to the target's X and Z with its own Y kept; e.g.
        // target (10, 5, -3) and root (0, 2, 0) give (10, 2, -3). A scene without roots is left as
        // it is.
        if (scene.rootCount > 0)
        {
            Transform rootTransform = scene.GetRootGameObjects()[FIRST_OBJECT_INDEX].transform;
            rootTransform.position = new Vector3(position.x, rootTransform.position.y, position.z);
        }
    }

    /// <summary>
    /// The text and progress updates are skipped when the UI element is absent.
    /// </summary>
    private void SetLogText(string text)
    {
        if (loggerText != null)
        {
            loggerText.text = text;
        }
    }

    private void SetProgress(float progressValue)
    {
        if (loadProgressSlider != null)
        {
            loadProgressSlider.value = progressValue;
        }
    }

    /// <summary>
    /// Serializable holder for a list of location names.
    /// </summary>
    [System.Serializable]
    public class AssetList
    {
        public List<string> locations;
    }
}
