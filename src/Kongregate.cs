/*
 * Connects the game to the Kongregate web page by running JavaScript from Awake. The page's
 * support script calls back through SendMessage to the object named 'Kongregate', giving
 * OnKongregateAPILoaded or OnKongregateUserSignedIn. These callbacks fill the shared static user
 * fields. SubmitScore and SubmitKill read those fields and send stats only when Kongregate loaded
 * and the user is not a guest.
 */
using UnityEngine;

public class Kongregate : MonoBehaviour {
	public static bool isKongregate = false;
	
	public static string username = "Guest";
	public static string ScoreKey = "highscore";
	public static string KillKey = "kill";
	
	public static int userId = 0;
	public static string gameAuthToken = null;
	
	public void Awake ()
	{
		// Keeps this object across scene loads so later callbacks still find a receiver named
		// 'Kongregate'.
		DontDestroyOnLoad(this);
		Application.ExternalEval(
			"if(typeof(kongregateUnitySupport) != 'undefined'){" +
			"  kongregateUnitySupport.initAPI('Kongregate', 'OnKongregateAPILoaded');" +
			"}"
			);
		 
		string setUserOnLogin =
			"kongregate.services.addEventListener('login', function(){"+
			"var services = kongregate.services;"+
			"var params = [services.getUserId(), services.getUsername(), services.getGameAuthToken()].join('|');" +
			"kongregateUnitySupport.getUnityObject().SendMessage('Kongregate', 'OnKongregateUserSignedIn', params);"+
			"});";
		Application.ExternalEval(setUserOnLogin);
	}
	
	public void OnKongregateAPILoaded (string userInfo) {
		Debug.Log("Kongregate loaded!");
		isKongregate = true;
		// Expects "id|name|token"; e.g. "42|player|abc" gives userId 42. A non-numeric id or fewer
		// than three parts throws here.
		string[] parameters = userInfo.Split('|');
		userId = int.Parse(parameters[0]);
		username = parameters[1];
		gameAuthToken = parameters[2];
		Application.ExternalCall("kongregate.services.connect");
	}
	
	public void OnKongregateUserSignedIn (string userInfo) {
		string[] parameters = userInfo.Split('|');
		userId = int.Parse(parameters[0]);
		username = parameters[1];
		gameAuthToken = parameters[2];
	}
	
	public static void SubmitScore (int score) {
		// Uses Contains, so any name containing "Guest" is skipped.
		if (isKongregate && !username.Contains("Guest")) {
			Application.ExternalCall("kongregate.stats.submit", ScoreKey, score);
		}
	}
	
	public static void SubmitKill (int kill) {
		if (isKongregate && !username.Contains("Guest")) {
			Application.ExternalCall("kongregate.stats.submit", KillKey, kill);
		}
	}
}
