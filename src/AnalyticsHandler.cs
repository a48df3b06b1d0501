/*
 * Keeps a single analytics host alive across scene loads. On the first Awake it registers itself
 * as the static instance and, if useFlurryAnalytics is set in the inspector, chooses the Flurry
 * service, turns on Android logging and starts a session with both platform keys. Any later copy
 * destroys itself. The assert helpers are editor-only.
 */
using System.Diagnostics;
using Analytics;
using UnityEngine;

// Gets attached to the AnalyticsHandler (inside of IngameSceneCanvas)

public class AnalyticsHandler : MonoBehaviour
{
	public static AnalyticsHandler analyticsHandler;
	public const string IOS_FLURRY_API_KEY = "PLACEHOLDERSTRINGTOAVOIDERROR-CHANGETOAPIKEYIFNECESSARY";
    public const string ANDROID_FLURRY_API_KEY = "ANDROID_FLURRY_API_KEY_PLACEHOLDER";
    public IAnalytics analyticsService;

    public bool useFlurryAnalytics;

    private MainMenuLogic mainMenuLogic;

    private void Awake()
    {
        // The first instance to wake becomes the shared one and survives scene loads; any later
        // copy, such as one from loading the same scene again, is destroyed.
        if (analyticsHandler == null)
        {
            DontDestroyOnLoad(transform.gameObject);
            analyticsHandler = this;
        }
        else
        {
            Destroy(gameObject);
            // A duplicate starts no session of its own.
            return;
        }

        if (useFlurryAnalytics)
        {
            analyticsService = Flurry.Instance;
            FlurryAndroid.SetLogEnabled(true);
            FlurryAndroid.SetLogEvents(true);
            FlurryAndroid.SetLogLevel(2);
            analyticsService.StartSession(IOS_FLURRY_API_KEY, ANDROID_FLURRY_API_KEY);
        }
    }

    /// <summary>
    /// Calls to this method, including the evaluation of their arguments, are removed by the
    /// compiler unless UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    void Assert(bool condition, string message, Object context)
    {
        if (condition)
            return;

        UnityEngine.Debug.LogError(message, context);
    }

    [Conditional("UNITY_EDITOR")]
    void AssertNotNull(object target, string message, Object context)
    {
    }
}
