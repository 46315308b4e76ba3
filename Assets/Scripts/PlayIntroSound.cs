/*
 * Plays the intro video and its sound, checks a stored email and key code for a license, then
 * fetches published version numbers and may download an update archive before loading the "Editor"
 * scene. Start launches InitializeGame once as a coroutine. That coroutine sets GUIAbout.unlocked,
 * messageString and the static version fields, and OnGUI reads those fields every frame to draw
 * the video, messages, a download button and a progress bar. Update loads the scene once video,
 * audio and the coroutine are done. After 15 seconds it loads the scene anyway unless a download
 * is running, redoing only the local key check.
 */
using UnityEngine;
using System.Collections;

public class PlayIntroSound : MonoBehaviour {
	
	public GUIStyle CustomText;
	
	/// <summary>
	/// Text shown under the video by OnGUI; it stays empty unless a license or update step sets it.
	/// </summary>
	private string messageString;
	/// <summary>
	/// Server reply to the key check: the response text, or "Error" when the request failed.
	/// </summary>
	private object theresult;
		
	/// <summary>
	/// Read from PlayerPrefs in InitializeGame; Update reuses both for its timeout check.
	/// </summary>
	public static object theemail;
	public static object thecode;
	
	public MovieTexture MyVideoTexture;
	
	public static string gameversion = "1.0.0.1";
	/// <summary>
	/// Seeded equal to gameversion, so no update starts unless the server returns different text.
	/// </summary>
	public static object publishedversion;
	
	/// <summary>
	/// Fetched only on the OSX player; OnGUI offers the updater package when it equals gameversion.
	/// </summary>
	public static object previousversion;
	
	/// <summary>
	/// When publmayorversion differs from this, OnGUI shows the download prompt and no automatic
	/// download happens.
	/// </summary>
	public static object mayorversion;
	public static object publmayorversion;
	
	/// <summary>
	/// Set true only as the last step of InitializeGame; Update waits for it before the normal
	/// scene load.
	/// </summary>
	public static bool allchecks;
	
	/// <summary>
	/// True while an update archive downloads, which holds off Update's 15-second timeout.
	/// </summary>
	private bool updating;
	/// <summary>
	/// Download progress from 0 to 1, drawn by OnGUI as the bar width.
	/// </summary>
	private float upgprogress;
	
	
	public PlayIntroSound () {
		messageString = string.Empty;
	}
	
	public void Start () {
		updating = false;
		
		allchecks = false;
		StartCoroutine(InitializeGame());
	}
	
	public IEnumerator InitializeGame() {
		// Check if the video is still playing
		if (MyVideoTexture.isPlaying==false) {
			// If not, play it off
			MyVideoTexture.Play();
			audio.Play();
		}
		
		gameversion = "1.0.0.1";
		publishedversion = gameversion;
		mayorversion = "2";
		publmayorversion = mayorversion;
		
		theemail = PlayerPrefs.GetString("Email",string.Empty);
		thecode = PlayerPrefs.GetString("KeyCode",string.Empty);
		
		// One-second pause after reading the stored credentials, before any check runs.
		yield return new WaitForSeconds(1);
		
		// Emails of six characters or fewer, including the empty default, skip every check and
		// leave the app locked.
		if (((string)theemail).Length>6) {
		
			// The key passes locally only when it equals the password generated from the email and
			// "Charts"; both sides are strings, so contents are compared.
			string thepassword = GUIAbout.generatePassword(theemail,"Charts");
			
			if (object.Equals(thepassword, thecode)) {
			
				// The dashboard player unlocks on the local match alone, with no server request.
				if (Application.platform==RuntimePlatform.OSXDashboardPlayer) {
					GUIAbout.unlocked = true;
				}
				else {
			
				var form = new WWWForm();
				form.AddField( "id", "null");
				form.AddField( "Game", "Charts");
				form.AddField( "Key", (string)thecode );
				
				var w = new WWW(GUIAbout.themaddress, form);
				yield return w;
				// A failed request becomes "Error", which unlocks below, so a machine that is
				// offline but has a locally valid key still runs unlocked.
				if (!string.IsNullOrEmpty(w.error)) theresult = "Error";
				else theresult = w.text;
				
				// If no reply was stored, the same form is posted once more after a two-second
				// wait.
				if (theresult == null)
				{
					w = new WWW(GUIAbout.themaddress, form);
					yield return new WaitForSeconds(2);
					yield return w;
					if (!string.IsNullOrEmpty(w.error)) theresult = "Error";
					else theresult = w.text;
				}
				
			
				// --- ANALYSE THE CONTENT OF THE ADDRESS
	
				// If there is no result, maybe registration is not completed.
				if (object.Equals(theresult, string.Empty)) {
					messageString = "This license is not registered \nas a previous purchase.";
					GUIAbout.unlocked = false;
				}
				
				// If there is Error, maybe it is not connected on internet
				if (object.Equals(theresult, "Error")) {
					GUIAbout.unlocked = true;
				}
			
				// MAC ADDRESS: MAC OSX VERIFICATION
				string theserial = GUIAbout.getMacAddress();
				if (object.Equals(theresult, theserial)) {
					GUIAbout.unlocked = true;
				}
			
				// MISMATCHED: MAYBE THIS IS COPIED BETWEEN COMPUTERS
				if (theresult!=null) {
					if (!object.Equals(theresult, "Error")) {
				
						if (!object.Equals(theresult, theserial)) {
							if (!object.Equals(theresult, string.Empty)) {
								if (!object.Equals(theresult, "Unassigned")) {
									messageString = "There is another computer \nregistered with this license.";
									GUIAbout.unlocked = false;
					
									if (Application.platform==RuntimePlatform.WindowsPlayer){ 
										// On Windows, a fixed-width slice of the ipconfig output
										// is compared with the reply, and a match swaps in the
										// contact-support message.
										var readserial = Shell.shell("ipconfig","/all");
									
										// Position 37, number of characters 17.
										readserial = readserial.Substring (readserial.IndexOf("Physical Address")+37,17);
										if (object.Equals(theresult, readserial)) {
											messageString = "There is a problem with this license.\nPlease contact support@vendor.example\nto reset your registration.";
										}
									}
								}
							}
						}
					}
				}
				}

			} 
			else {
				// A local mismatch locks without contacting the server.
				GUIAbout.unlocked = false;
				messageString = "Email or KeyCode is not correct.";
			}
			
		}
		else {
			GUIAbout.unlocked = false;
		}
		
		// On a request error the seeded values stay, so offline runs see no new version.
		var wpublishedversion = new WWW("http://www.vendor.example/Charts/downloads/version.txt");
		
		yield return wpublishedversion;
		
		if (string.IsNullOrEmpty(wpublishedversion.error)) publishedversion = wpublishedversion.text;
		
		var wpublmayorversion = new WWW("http://www.vendor.example/Charts/downloads/mayorversion.txt");
		
		yield return wpublmayorversion;
		
		if (string.IsNullOrEmpty(wpublmayorversion.error)) publmayorversion = wpublmayorversion.text;
		
		if (Application.platform==RuntimePlatform.OSXPlayer) {
			var wpreviousversion = new WWW("http://www.vendor.example/Charts/downloads/preversion.txt");
		
			yield return wpreviousversion;
		
			if (string.IsNullOrEmpty(wpreviousversion.error)) previousversion = wpreviousversion.text;
		}
		// Automatic download happens only when the published version differs but the major version
		// matches; a different major version is left to OnGUI's button.
		if (!object.Equals(publishedversion, gameversion)) {
			if (object.Equals(publmayorversion, mayorversion)) { 
				if (Application.platform==RuntimePlatform.OSXPlayer) {
					updating = true;
					upgprogress = 0.0f;
					var wwwMac = new WWW("https://www.vendor.example/Charts/downloads/Data.zip");
						// Polls every 0.1 seconds so OnGUI can draw progress while the request
						// runs.
						while (!wwwMac.isDone)
					{
						upgprogress = wwwMac.progress;
						yield return new WaitForSeconds(0.1f);
					}
		
					if (string.IsNullOrEmpty(wwwMac.error)){
						System.IO.File.WriteAllBytes(Application.dataPath + "/Data.zip", wwwMac.bytes);
						messageString = "Update Installed. Changes will not take \nplace until you next run the application.";
					} else {
						print("Error");
					}
			
					updating = false;
			
					// Two seconds before allchecks is set keeps the result message on screen
					// before Update can load the scene.
					yield return new WaitForSeconds(2);
				}
			
			
				if (Application.platform==RuntimePlatform.WindowsPlayer) {
					updating = true;
					upgprogress = 0.0f;
					var wwwWin = new WWW("https://www.vendor.example/Charts/downloads/WData.zip");
						while (!wwwWin.isDone)
					{
						upgprogress = wwwWin.progress;
						yield return new WaitForSeconds(0.1f);
					}
		
					if (string.IsNullOrEmpty(wwwWin.error)){
						// Drops the last five characters of dataPath, switches '/' to the platform
						// separator and appends the Data folder and file name.
						var readcurrentpath = Application.dataPath.Substring(0,Application.dataPath.Length-5);
						var sep = System.IO.Path.DirectorySeparatorChar;
						readcurrentpath = readcurrentpath.Replace('/',sep);
					 
						var filenamepath = readcurrentpath + sep + "Data" + sep + "Data.zip";
					
						System.IO.File.WriteAllBytes(filenamepath, wwwWin.bytes);
						messageString = "Update Installed. Changes will not take \nplace until you next run the application.";
					} else {
						print("Error");
					}
			
					updating = false;
			
					yield return new WaitForSeconds(2);
				}
			}
		}
		// Lets Update load the scene once video and audio have stopped.
		allchecks = true;
	}
	
	public void Update () {
		if ((MyVideoTexture.isPlaying==false)&&(audio.isPlaying==false)&&(allchecks==true)) {
			Application.LoadLevel("Editor");
		}
		
	
		// Timeout: after 15 seconds, unless downloading, only the local key check decides unlock,
		// replacing the server result, and the scene loads.
		if (Time.time>15) {
			if (!updating) {
				// Reset first so that only a local match can unlock.
				GUIAbout.unlocked = false;
				
				string therightpassword = GUIAbout.generatePassword(theemail,"Charts");
				if (object.Equals(therightpassword, thecode)) {
					GUIAbout.unlocked = true;
				}
				
				Application.LoadLevel("Editor");
			}
		}
		
	}

	
	public void OnGUI () {
		GUI.Box(new Rect(Screen.width/2-300,Screen.height/2-200,600,400), MyVideoTexture);
		
		GUI.Label (new Rect (Screen.width / 2 - 100, Screen.height / 2 +150, 350, 50), messageString);
		
		// A differing major version shows the prompt, labelled with the published version text.
		if (!object.Equals(publmayorversion, mayorversion)) {
			GUI.Label (new Rect (Camera.main.pixelRect.width / 2 - 100, Camera.main.pixelRect.height - 80, 350, 50), "There is a new Charts version "+publishedversion);
			
			var updtext = string.Empty;
			if (Application.platform==RuntimePlatform.OSXPlayer) {
				if (object.Equals(gameversion, previousversion)) updtext = " Updater";
			} 
			
			
			if (GUI.Button(new Rect(Camera.main.pixelRect.width/2-75, Camera.main.pixelRect.height-50, 150, 30), "Download"+updtext)) {
				// Each platform opens its own download link; on other platforms the button does
				// nothing.
				if (Application.platform==RuntimePlatform.OSXDashboardPlayer) Application.OpenURL("http://www.vendor.example/Charts/downloads/Widget/Charts.wdgt.zip");
				if (Application.platform==RuntimePlatform.OSXPlayer) {
					if (object.Equals(gameversion, previousversion)) Application.OpenURL("http://www.vendor.example/Charts/downloads/MacOSX/Charts_Updater.zip");
					if (!object.Equals(gameversion, previousversion)) Application.OpenURL("http://www.vendor.example/Charts/downloads/MacOSX/Charts.zip");
				}
				if (Application.platform==RuntimePlatform.WindowsPlayer) Application.OpenURL("http://www.vendor.example/Charts/downloads/Windows/Charts.zip");
			}
		} 
		
		if (updating) {
			GUI.Label (new Rect (Camera.main.pixelRect.width / 2 - 50, Camera.main.pixelRect.height - 70, 200, 20), "Updating Charts...");
			// Empty 210-wide button frames a 200-wide bar scaled by progress.
			GUI.Button (new Rect (Camera.main.pixelRect.width / 2 - 105, Camera.main.pixelRect.height - 50, 210, 20), "");
			
			// Clamped to 0.05 so the bar is visible from the start; this writes the field itself.
			if (upgprogress<0.05f) upgprogress = 0.05f;
			GUI.Button (new Rect (Camera.main.pixelRect.width / 2 - 100, Camera.main.pixelRect.height - 45, 200*upgprogress, 10), "");
		}

	}
}
