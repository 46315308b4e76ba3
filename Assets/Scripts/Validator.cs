/*
 * Quits the application unless each startup check passes. The OS version must be at least 10.6.6,
 * and the bundle receipt must decode as signed CMS and verify. Its signer issuer must contain a
 * fixed name, and its bundle id and version fields must match Info.plist and a fixed id. Finally a
 * SHA-1 of the machine's en0 address plus two receipt fields must equal a third field. Most
 * failures go through DelayedQuit; Info.plist errors first show text on this object's GUIText.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.Xml;

public class Validator : MonoBehaviour {
	public IEnumerator Start () {
		GUIText gui_version = null;
		
		gui_version = gameObject.GetComponent(typeof(GUIText)) as GUIText;
	
		
		// The last space-separated word of the OS string is split on dots; a missing patch stays
		// 0. Example: "10.6.5" gives 10, 6, 5 and quits; "10.7" passes.
		var systemInfo = SystemInfo.operatingSystem.Split(" "[0]);
		var systemVersion = systemInfo[systemInfo.Length-1];
		var vernumber = systemVersion.Split("."[0]);
		int vermajor, verminor, verpatch = 0;
		int.TryParse(vernumber[0], out vermajor);
		int.TryParse(vernumber[1], out verminor);
		if (vernumber.Length > 2) int.TryParse(vernumber[2], out verpatch);
		if (vermajor < 10 || (vermajor == 10 && (verminor < 6 || (verminor == 6 && verpatch < 6)))) {
			Application.Quit();
			yield break;
		}
 
		var path = Application.dataPath.Substring(0,Application.dataPath.LastIndexOf("/"))+
						"/Contents/_MASReceipt/receipt";
		var bits = path.Split("/"[0]);
		// File.Exists gets a relative path starting at the fourth-last segment, while WWW loads
		// the absolute path as a file URL.
		var the_invariant_path = path.Substring(path.LastIndexOf(bits[bits.Length-4]));
		var the_path = "file://"+path;
					
		if (!System.IO.File.Exists(the_invariant_path)) {
			StartCoroutine(DelayedQuit());
			yield break;
		}
			
		var w = new WWW(the_path);
		yield return w;
		if (w.error != null)
		{
			StartCoroutine(DelayedQuit());
			yield break;
		}
	
	
	
		var receipt = w.bytes;
		// 1: PARSE THE RECEIPT PACKAGE
		 
		var s = new SignedCms();
		try { 
			s.Decode(receipt); 
		} catch (System.Exception) { 
			StartCoroutine(DelayedQuit());
			yield break;
		}
		
		
		// 2: CHECK THE SIGNATURE OF THE RECEIPT PACKAGE
		try {
			// Passing false verifies the signer certificates as well as the signature; any
			// exception quits.
			s.CheckSignature(false);
		} catch (System.Exception) {
			StartCoroutine(DelayedQuit());
			yield break;
		}
		
		// IF THE SIGNATURE SAYS THAT THIS IS FROM APPLE, LETS CONTINUE
		if (!((X509IssuerSerial)s.SignerInfos[0].SignerIdentifier.Value).IssuerName.Contains("Apple Inc")) {
			StartCoroutine(DelayedQuit());
			yield break;
		}
	
	
		var content = s.ContentInfo.Content;

		// 3: PARSE THE RECEIPT ATTRIBUTES
		string bundleIdentifier = "";
		string bundleIdString = "";
		byte[] opaque = null;
		byte[] hash = null;
		byte[] cmsHash = null;
		var itemStop = 0;
	   
		// Scans the content until four fields are found or the bytes run out. At each 0x30 byte,
		// the byte four ahead selects one of four field types. The code then skips a fixed offset
		// per type to a length byte and copies that many bytes.
		var i = 0;
		for (; itemStop<4 && i<content.Length; i++) {
			if (content[i] == 0x30) {
				if (content[i+4] == 0x02 || content[i+4] == 0x03 || 
					content[i+4] == 0x04 || content[i+4] == 0x05) {
					i += 4;
					var enc = new System.Text.UTF8Encoding();
					byte lngth;
					if (content[i] == 0x02) {
						i += 5;
						lngth = content[i];
						opaque = new byte[lngth];
						for (var n=0 ; n<lngth ; n++) opaque[n] = content[++i];
						// Drops the first two bytes before decoding as UTF-8.
						var realopaque = new byte[lngth - 2];
						for(var n2=0 ; n2<lngth-2 ; n2++) realopaque[n2] = opaque[n2+2];   
						bundleIdString = enc.GetString(realopaque);
						itemStop++;
					}
					if (content[i] == 0x03) {
						i += 7;
						lngth = content[i];
						var realhash = new byte[lngth];
						for (var n=0 ; n<lngth ; n++) realhash[n] = content[++i];
						bundleIdentifier = enc.GetString(realhash);
						itemStop++;
					}
					if (content[i] == 0x04) {
						i += 5;
						lngth = content[i];
						hash = new byte[lngth];
						for (var n=0 ; n<lngth ; n++) hash[n] = content[++i];
						itemStop++;
					}
					if (content[i] == 0x05) {
						i += 5;
						lngth = content[i];
						cmsHash = new byte[lngth];
						for (var n=0 ; n<lngth ; n++) cmsHash[n] = content[++i];
						itemStop++;
					}
				} else {
					// Other entries skip ahead by the byte after the marker plus one, and the
					// loop's i++ adds one more.
					i = i + content[i+1] + 1;
				}
			}
		}
	   
		string v1bundleIdentifier = null;
		string v1bundleIdShortVersionString = null;
	   
		var path2 = Application.dataPath.Substring(0,Application.dataPath.LastIndexOf("/"))+
						"/Contents/Info.plist";
		var bits2 = path2.Split("/"[0]);
		// As with the receipt, existence is checked on a relative path, here from the third-last
		// segment.
		var the_invariant_path2 = path2.Substring(path2.LastIndexOf(bits2[bits2.Length-3]));
		var the_path2 = "file://"+path2;
				
	
		if (!System.IO.File.Exists(the_invariant_path2)) {
			gui_version.text = "Error. Info.plist file not found";
			yield return new WaitForSeconds(1.0f);

			Application.Quit();
			yield break;
		}

		var oldversion = new WWW(the_path2);
		yield return oldversion;
		if (oldversion.error != null) {
		
			gui_version.text = "Error. Error reading Info.plist file";
			yield return new WaitForSeconds(1.0f);

			Application.Quit();
			yield break;
		}
	
		string sourceCode = oldversion.text;
		
		XMLParser parser = new XMLParser();
		Hashtable plist = parser.Parse(sourceCode);
		
		// Takes the first plist and its first dict; keys and strings are paired by index, so each
		// key is assumed to have its string at the same position.
		var plistDict = (Hashtable)((IList)((Hashtable)((IList)plist["plist"])[0])["dict"])[0];
		var plistKeys = (IList)plistDict["key"];
		var plistStrings = (IList)plistDict["string"];
		
		for(i=0;i<plistKeys.Count;i++) {
			if(object.Equals(((Hashtable)plistKeys[i])["_text"], "CFBundleIdentifier"))
				v1bundleIdentifier = (string)((Hashtable)plistStrings[i])["_text"];
				
			if(object.Equals(((Hashtable)plistKeys[i])["_text"], "CFBundleShortVersionString"))
				v1bundleIdShortVersionString = (string)((Hashtable)plistStrings[i])["_text"];
		}
	
		// The bundle id must equal both the receipt's type-2 string and a fixed id, and the
		// version must equal the type-3 field.
		if ((v1bundleIdentifier!=bundleIdString)||(bundleIdString!="com.quabetix.skript")) StartCoroutine(DelayedQuit());
		else if (v1bundleIdShortVersionString!=bundleIdentifier) StartCoroutine(DelayedQuit());
		else {
	   
			var macadd = getMacAddress();
			
			// Seed is the six address bytes, then the type-4 field, then the raw type-2 field
			// including its two leading bytes.
			byte[] receiptHash_seed = macadd.Concat(hash).Concat(opaque).ToArray();
			SHA1CryptoServiceProvider receiptHash_sha = new SHA1CryptoServiceProvider();
			byte[] receiptHash_digested = receiptHash_sha.ComputeHash(receiptHash_seed);

			if (cmsHash == null || !cmsHash.SequenceEqual(receiptHash_digested)) StartCoroutine(DelayedQuit());
			else {
			
				var resolutions = Screen.resolutions;
	
				// Only a zero width or height triggers the 800x600 windowed fallback.
				if (Screen.width == 0 || Screen.height == 0) Screen.SetResolution(800, 600, false);
			}
		}
	}
	
	/// <summary>
	/// Sends ExitMe with 173 to components on this object, waits one frame so they can react, then
	/// quits.
	/// </summary>
	public IEnumerator DelayedQuit() {
		gameObject.SendMessage("ExitMe", 173);
		yield return null;
		Application.Quit();
	}


	public byte[] getMacAddress()
	{
		// Takes the 17 characters after "ether " in the en0 output and parses six colon-separated
		// hex pairs, e.g. "0a:1b:2c:3d:4e:5f" gives bytes 0x0a through 0x5f.
		var readserial = Shell.shell("/sbin/ifconfig","en0");
		readserial = readserial.Substring (readserial.IndexOf("ether")+6,17);
									
		string[] tmpValues = readserial.Split(":"[0]);
		byte[] macBytes = new byte[6];
		for(var i = 0;i < 6; i++)
		{
			var tmpByte = int.Parse(tmpValues[i], System.Globalization.NumberStyles.AllowHexSpecifier);
			macBytes[i] = (byte)(tmpByte & 0xFF);
		}
    
		return macBytes;
	}

}
