/*
 * Shares a saved image on Android by building an ACTION_SEND intent through Unity's Java bridge.
 * The intent carries the image URI, a fixed subject and text, and a JPEG type, and it is started
 * from Unity's current activity.
 */
using UnityEngine;

// Gets attached to the "Button_Sharing" within the Screenshot Screen

public class Share : MonoBehaviour
{

	private string title = "My newest creation :)";
	private string text = "Look at what I've just built! It's from the game #TheTowerOfEgbert";

	public void ShareImage(string imageLocation)
	{
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
	
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		// imageLocation is passed to Uri.parse unchanged, so it must already be in URI form for
		// the receiving app to open it.
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", imageLocation);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), title);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
		intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
	
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		// No chooser is wrapped around the intent, so the system resolves the target app itself.
		currentActivity.Call("startActivity", intentObject);
	}
}
