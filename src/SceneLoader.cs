/*
 * Loads a scene asynchronously, then runs an optional callback, sends a load analytics event and
 * destroys this component. The spinner path replaces all open scenes, shows a spinner during the
 * load and also reports the load time in whole seconds. The plain path loads the scene additively.
 * Each coroutine ends by destroying the component, so one instance handles one load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class SceneLoader : MonoBehaviour
{
	public SceneLoader()
	{

	}

	IEnumerator LoadSceneWithSpinnerCoroutine(string sceneName, OnSceneLoaded callback = null)
    {
		Spinner.Show(sceneName, null);

        float start = Time.time;
        Debug.Log("START: " + sceneName + " time: " + start);
        // Yielding the AsyncOperation resumes the coroutine once the load finishes.
        yield return SceneManager.LoadSceneAsync( sceneName, LoadSceneMode.Single );
        float duration = Time.time - start;
        Debug.Log("END: " + sceneName + " duration: " + duration);

        Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
        analyticsParams.Add("scene",  sceneName);
        // The cast truncates, so a 2.9-second load is reported as 2.
        analyticsParams.Add("loadtime", (int)duration);
        AnalyticsManager.Instance.CustomEvent("load", analyticsParams);

		Spinner.Hide(sceneName);

        if (callback != null)
        {
            callback();
        }

        // Sends a second "load" event for the same scene, this one without the load time.
        TrackSceneLoadAnalytics( sceneName );
        Destroy(this);
        
    }
    
    public void LoadSceneAsyncWithSpinner(string sceneName, OnSceneLoaded callback = null)
    {
        StartCoroutine(LoadSceneWithSpinnerCoroutine(sceneName, callback));
    }



    public void LoadSceneAsync(string sceneName, OnSceneLoaded callback = null)
    {
        StartCoroutine(LoadSceneCoroutine(sceneName, callback));
    }

    IEnumerator LoadSceneCoroutine(string sceneName, OnSceneLoaded callback)
    {   
        // Additive mode keeps the scenes that are already loaded open.
        yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);       
        
        if (callback != null)
        {
            callback();
        }   

        TrackSceneLoadAnalytics(sceneName);
        
        Destroy(this);
    }

    void TrackSceneLoadAnalytics(string sceneName)
    {
        Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
        analyticsParams.Add("scene",  sceneName);
        AnalyticsManager.Instance.CustomEvent("load", analyticsParams);
    }
}
