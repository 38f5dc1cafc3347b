/*
 * Turns game-manager events into screen feedback and Android share requests. Awake subscribes the
 * handlers to the game manager singleton. A lost life shakes this object's transform. Each of the
 * three share events builds a subject and a message from the current score (and, for the plain
 * share, the fans collected), then passes an image name to Share. Share starts a coroutine that
 * loads the matching bundled texture, writes it as a PNG to persistent storage, and opens an
 * Android chooser for a send intent with that file attached.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Holoville.HOTween;

public class ShareManager : MonoBehaviour 
{
	/// <summary>
	/// These names serve both as the switch cases in LoadImage and as the file names written under
	/// the persistent data path, so a new share image needs a matching case there.
	/// </summary>
	private const string SHARE_IMAGE_NAME 		= "ShareImage.png";
	private const string CONGRATS_IMAGE_NAME 	= "CongratsImage.png";
	private const string KILL_SCREEN_IMAGE_NAME = "KillScreenImage.png";
	private const string IOS_URL 				= "https://t.co/dcmOs4mPgk";
	private const string GOOGLE_PLAY_URL 		= "https://t.co/tBD392UiMP";
	private const string AMAZON_URL 			= "http://t.co/Kqn2o83SW6";

	/// <summary>
	/// Set by AndroidShare to the PNG it just wrote, before the file URI is built from it.
	/// </summary>
	private string m_imagePath;

	void Awake()
	{
		CouchGameManager.Instance.LifeSubtracted += HandleLifeSubtracted;
		CouchGameManager.Instance.GameOver += HandleGameOver;
		CouchGameManager.Instance.Share += HandleShare;
		CouchGameManager.Instance.ShareCongrats += HandleShareCongrats;
		CouchGameManager.Instance.ShareKillScreen += HandleShareKillScreen;
	}

	void HandleLifeSubtracted ()
	{
		// Shakes the position for a quarter second, relative to where the transform already is,
		// using a vertical offset of half a unit.
		HOTween.Shake(
			transform,
			0.25f,
			new TweenParms().Prop("position", new Vector3(0f, 0.5f, 0f), true),			
			0.25f,
			0.12f
		);
	}

	/// <summary>
	/// Logs an error and returns null on every call, so each share handler receives a null link.
	/// </summary>
	string GetPlatformUrl()
	{
		Debug.LogError ("Unknown platform");
		return null;
	}

	void HandleGameOver ()
	{
	}

	void Share (string imageName, string subject, string message, string link)
	{
		Debug.Log("[ShareManager] HandleShare");
		
		// Every share goes through the Android intent path, whatever the running platform.
		StartCoroutine (AndroidShare (imageName, subject, message, link));
	}
	
	void HandleShare()
	{
		Debug.Log("HandleShare");
		string imageName = SHARE_IMAGE_NAME;
		string subject = "Ouch! Couch Rocks!";
		// Example: 3 fans and 1200 points give "3 fans flew off my #OuchCouch with 1200 points!".
		string message = CouchGameManager.Instance.GirlsCollected.ToString() + " fans flew off my #OuchCouch with " + CouchGameManager.Instance.PlayerScore.ToString() + " points!";
		string link = GetPlatformUrl();

		Share (imageName, subject, message, link);
	}

	void HandleShareCongrats()
	{
		Debug.Log("HandleShareCongrats");
		string imageName = CONGRATS_IMAGE_NAME;
		string link = GetPlatformUrl();
		string subject = "I DID IT!";
		string message = "I scored " + CouchGameManager.Instance.PlayerScore.ToString() + " points on #OuchCouch! #SofaCrew, check it out!";

		Share (imageName, subject, message, link);
	}

	void HandleShareKillScreen()
	{
		Debug.Log("HandleShareKillScreen");
		string imageName = KILL_SCREEN_IMAGE_NAME;
		string link = GetPlatformUrl();
		string subject = "I DID IT!";
		string message = "I scored " + CouchGameManager.Instance.PlayerScore.ToString() + " points on #OuchCouch and broke the game! #SofaCrew, check it out!";
		
		Share (imageName, subject, message, link);
	}

	/// <summary>
	/// All the work runs before the single yield, so the intent is launched in the same frame
	/// StartCoroutine is called.
	/// </summary>
	IEnumerator AndroidShare (string imageName, string subject, string message, string link)
	{
		Texture2D image;
		// LoadImage sets the out texture to null for an unknown name, and the PNG encoding on the
		// next line would then fail before anything is written.
		LoadImage(imageName, out image);
		byte[] bytes = image.EncodeToPNG();
		string filePath = Path.Combine(Application.persistentDataPath, imageName);
		File.WriteAllBytes(filePath, bytes);
		
		m_imagePath = filePath;
		
		Debug.Log( "[ShareManager] imagePath " + m_imagePath );
		
		// The using blocks dispose the bridge handles for the Java class and the activity, and the
		// intent objects are created inside them.
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Get android intent
				AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
				
				// Create new intent
				AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
				
				// Get android Uri
				AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
				
				// Parse the image Uri
				AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + m_imagePath);
				
				Debug.Log("[ShareManager] uriObject.ToString: " + uriObject.Call<string>("toString"));
				
				// Set intent method to ACTION_SEND
				intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
				
				// Set mime type to image
				intentObject.Call<AndroidJavaObject>("setType", "image/*");
				
				// Set subject
				intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
				
				// Set message
				intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message + "\n" + link);
				
				// Set image
				intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
				
				intentObject.Call<AndroidJavaObject>("setPackage", "com.twitter.android");
				
				// Start android app chooser
				currentActivity.Call("startActivity", intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share With:"));
			}
		}
		
		yield return null;
	}

	/// <summary>
	/// Maps a share file name to its asset under Resources/Images, which is loaded without the file
	/// extension.
	/// </summary>
	void LoadImage( string imageName, out Texture2D screenCap )
	{
		Debug.Log( "LoadImage: " + imageName );

		switch( imageName )
		{
		case SHARE_IMAGE_NAME:
			screenCap = Resources.Load( "Images/ShareImage", typeof(Texture2D) ) as Texture2D;
			break;
		case CONGRATS_IMAGE_NAME:
			screenCap = Resources.Load( "Images/CongratsImage", typeof(Texture2D) ) as Texture2D;
			break;
		case KILL_SCREEN_IMAGE_NAME:
			screenCap = Resources.Load( "Images/KillScreenImage", typeof(Texture2D) ) as Texture2D;
			break;
		default:
			screenCap = null;
			Debug.LogError("Unsupported image name: " + imageName);
			break;
		}
	}
}
