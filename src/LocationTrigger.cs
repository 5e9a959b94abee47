/*
 * Streams a location in and out around a collider tagged Player, using two trigger zones that
 * report through TriggerListener components. Entering the bundle zone asks LocationsController to
 * fetch the bundle and, on success, disables the barrier collider. Entering the location zone
 * loads the scene additively at the position transform, and leaving that zone unloads it. The
 * sceneLoaded, sceneLoading and playerInside flags are shared by the enter and exit handlers and
 * the asynchronous load callback, so a new load starts only when no load is done or running.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocationTrigger : MonoBehaviour
{
    [SerializeField]
    private LocationsController locationsController;
    /// <summary>
    /// Serialized but hidden in the inspector, so these zone references are not edited there.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private TriggerListener bundleLoadZone;
    [HideInInspector]
    [SerializeField]
    private TriggerListener locationLoadZone;
    [SerializeField]
    private string bundleName;
    [SerializeField]
    private string sceneName;
    [SerializeField]
    private Transform position;
    [SerializeField]
    private Collider barrier;

    /// <summary>
    /// True only between a successful load and the matching unload.
    /// </summary>
    private bool sceneLoaded;
    private bool sceneLoading;
    /// <summary>
    /// Tracks presence in the location zone, so a load that completes after the player has left is
    /// undone.
    /// </summary>
    private bool playerInside;
    private readonly string PLAYER_TAG = "Player";

    private void OnEnable()
    {
        if (bundleLoadZone != null)
        {
            // Plain assignment replaces any handler already on the listener rather than adding to
            // it.
            bundleLoadZone.EnterTriggerAction = BundleTriggerEnter;
            bundleLoadZone.LeaveTriggerAction = BundleTriggerExit;
        }
        if (locationLoadZone != null)
        {
            locationLoadZone.EnterTriggerAction = LocationTriggerEnter;
            locationLoadZone.LeaveTriggerAction = LocationTriggerExit;
        }
    }

    private void OnDisable()
    {
        if (bundleLoadZone != null)
        {
            bundleLoadZone.EnterTriggerAction -= BundleTriggerEnter;
            bundleLoadZone.LeaveTriggerAction -= BundleTriggerExit;
        }
        if (locationLoadZone != null)
        {
            locationLoadZone.EnterTriggerAction -= LocationTriggerEnter;
            locationLoadZone.LeaveTriggerAction -= LocationTriggerExit;
        }
    }

    private void BundleTriggerEnter(Collider other)
    {
        if (!other.tag.Equals(PLAYER_TAG))
        {
            return;
        }
        Debug.Log("Bundle Enter: " + other.gameObject.name);
        // The barrier is disabled only once the bundle is confirmed available; a failed load
        // leaves it blocking.
        locationsController.LoadBundle(bundleName, loadedSuccess =>
        {
            Debug.Log(bundleName + " success: " + loadedSuccess.ToString());
            if (barrier != null && loadedSuccess)
            {
                barrier.enabled = false;
            }
        });
    }

    private void BundleTriggerExit(Collider other)
    {
        // Only logs; the downloaded bundle stays in the controller's cache after the player
        // leaves.
        Debug.Log("Bundle EXIT: " + other.gameObject.name);
    }

    private void LocationTriggerEnter(Collider other)
    {
        if (!other.tag.Equals(PLAYER_TAG))
        {
            return;
        }
        Debug.Log("Location Enter: " + other.gameObject.name);
        playerInside = true;
        // Re-entering during an in-progress load starts no other load.
        if (!sceneLoaded && !sceneLoading)
        {
            sceneLoading = true;
            locationsController.LoadScene(bundleName, sceneName, position, loadedSuccessful =>
            {
                sceneLoading = false;
                // A failed load leaves sceneLoaded false, so the next entry tries again.
                sceneLoaded = loadedSuccessful;
                Debug.Log(sceneName + " loaded: " + loadedSuccessful.ToString());
                // The player left before the load completed, so the scene goes again.
                if (sceneLoaded && !playerInside)
                {
                    SceneManager.UnloadSceneAsync(sceneName);
                    sceneLoaded = false;
                }
            });
        }
    }

    private void LocationTriggerExit(Collider other)
    {
        if (!other.tag.Equals(PLAYER_TAG))
        {
            return;
        }
        Debug.Log("Location EXIT: " + other.gameObject.name);
        playerInside = false;
        // While a load is still running, sceneLoaded is false, so nothing is unloaded here and the
        // load callback removes the scene instead.
        if (sceneLoaded)
        {
            SceneManager.UnloadSceneAsync(sceneName);
            sceneLoaded = false;
        }
    }

    /// <summary>
    /// Draws the location zone in green and the bundle zone in red, both centred on this object's
    /// position and using each sphere's unscaled radius.
    /// </summary>
    private void OnDrawGizmos()
    {
        SphereCollider locationSphere = locationLoadZone != null ? locationLoadZone.GetComponent<SphereCollider>() : null;
        if (locationSphere != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, locationSphere.radius);
        }
        SphereCollider bundleSphere = bundleLoadZone != null ? bundleLoadZone.GetComponent<SphereCollider>() : null;
        if (bundleSphere != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, bundleSphere.radius);
        }
    }
}
