[System.Serializable]
public partial class GUIAbout : UnityEngine.MonoBehaviour
{
    [System.NonSerialized]
    public static string AsciiChars = "                                 ! #$%&\u0027()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[ ]^_`abcdefghijklmnopqrstuvwxyz{|}~ ";
    private string emailString;
    private string keycodeString;
    private string messageString;
    [System.NonSerialized]
    public static object unlocked;
    [System.NonSerialized]
    public static object macappstore;
    /// <summary>
    /// Set in OnGUI only for the six platforms it tests; on any other platform it keeps its earlier
    /// value, which is null before any match, and that value is what gameRegistration posts as the
    /// OS field.
    /// </summary>
    [System.NonSerialized]
    public static object theplatform;
    [System.NonSerialized]
    public static string themaddress = "http://www.quabetix.com/pppelmfhustyeurmnv/SQLCheck.php";
    [System.NonSerialized]
    public static object themacaddress;
    private object theabouttext;
    /// <summary>
    /// Subtracted from the about label's y position in OnGUI, so the locked layout (30) draws that
    /// text 30 pixels higher than the unlocked layout (0).
    /// </summary>
    private object textposition;
    public UnityEngine.GUISkin skinrest;
    public UnityEngine.GUIStyle CustomText;
    public UnityEngine.GUIStyle TitleText;
    public UnityEngine.MovieTexture VideoLogo;

    /// <summary>
    /// The input strings start empty rather than null, so TextField and Trim get valid input, and
    /// the Unlock button stays hidden until a key code is typed.
    /// </summary>
    public GUIAbout()
    {
        this.emailString = System.String.Empty;
        this.keycodeString = System.String.Empty;
        this.messageString = System.String.Empty;
    }

    /// <summary>
    /// Holding either command key while pressing L relocks the screen, and OnGUI shows the entry
    /// form again; the saved PlayerPrefs values are left untouched.
    /// </summary>
    public virtual void Update()
    {
        if (UnityEngine.Input.GetKeyDown("l"))
        {
            if (UnityEngine.Input.GetKey("left cmd") || UnityEngine.Input.GetKey("right cmd"))
            {
                GUIAbout.unlocked = false;
            }
        }
    }

    public virtual void OnGUI()
    {
        UnityEngine.GUI.skin = this.skinrest;
        if (Boo.Lang.Runtime.RuntimeServices.ToBool(GUIAbout.unlocked))
        {
            // The skin is cleared only around the video box, so that box draws with the default
            // look, and is restored for the remaining controls.
            UnityEngine.GUI.skin = null;
            UnityEngine.GUI.Box(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 256), (float)(UnityEngine.Screen.height / 2 - 200), (float)512, (float)512), this.VideoLogo);
            UnityEngine.GUI.skin = this.skinrest;
            // Loop and Play are applied on every GUI pass while unlocked, so the logo keeps
            // playing.
            this.VideoLogo.loop = true;
            this.VideoLogo.Play();
            this.textposition = 0;
            this.theabouttext = "Thank you for supporting our developing efforts.";
        }
        else
        {
            UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 155), (float)(UnityEngine.Screen.height / 2 - 150), (float)100, (float)30), "Email", this.CustomText);
            UnityEngine.GUI.SetNextControlName("email");
            this.emailString = UnityEngine.GUI.TextField(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 155), (float)(UnityEngine.Screen.height / 2 - 130), (float)310, (float)30), this.emailString);
            UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 155), (float)(UnityEngine.Screen.height / 2 - 80), (float)100, (float)30), "Key Code", this.CustomText);
            UnityEngine.GUI.SetNextControlName("keycode");
            this.keycodeString = UnityEngine.GUI.TextField(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 155), (float)(UnityEngine.Screen.height / 2 - 60), (float)310, (float)30), this.keycodeString);
            UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 155), (float)(UnityEngine.Screen.height / 2 - 190), (float)350, (float)50), this.messageString);
            // Because of the short-circuit, the Unlock button is not drawn at all while the key
            // field is empty.
            if (this.keycodeString != System.String.Empty && UnityEngine.GUI.Button(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 + 105), (float)(UnityEngine.Screen.height / 2 - 20), (float)70, (float)30), "Unlock"))
            {
                this.emailString = this.emailString.Trim();
                this.emailString = this.emailString.Replace(" ", System.String.Empty);
                this.emailString = this.emailString.Replace("\n", System.String.Empty);
                this.keycodeString = this.keycodeString.Trim();
                this.keycodeString = this.keycodeString.Replace(" ", System.String.Empty);
                this.keycodeString = this.keycodeString.Replace("\n", System.String.Empty);
                // These checks need no network: an email shorter than 6 characters or a key of 29
                // characters is rejected here with a message.
                if (UnityScript.Lang.Extensions.get_length(this.emailString) < 6 || UnityScript.Lang.Extensions.get_length(this.keycodeString) < 30)
                {
                    this.messageString = "Please fill in each field with a valid email address and key code.";
                }
                else
                {
                    // Each platform test is independent, so at most one of them assigns
                    // theplatform on a given run.
                    UnityEngine.RuntimePlatform platform1756 = UnityEngine.Application.platform;
                    if (platform1756 == UnityEngine.RuntimePlatform.OSXEditor)
                    {
                        GUIAbout.theplatform = "Mac OS X - Editor";
                    }
                    UnityEngine.RuntimePlatform platform1757 = UnityEngine.Application.platform;
                    if (platform1757 == UnityEngine.RuntimePlatform.OSXWebPlayer)
                    {
                        GUIAbout.theplatform = "Mac OS X - Web";
                    }
                    UnityEngine.RuntimePlatform platform1758 = UnityEngine.Application.platform;
                    if (platform1758 == UnityEngine.RuntimePlatform.OSXPlayer)
                    {
                        GUIAbout.theplatform = "Mac OS X";
                    }
                    UnityEngine.RuntimePlatform platform1759 = UnityEngine.Application.platform;
                    if (platform1759 == UnityEngine.RuntimePlatform.OSXDashboardPlayer)
                    {
                        GUIAbout.theplatform = "Mac OS X - Widget";
                    }
                    UnityEngine.RuntimePlatform platform1760 = UnityEngine.Application.platform;
                    if (platform1760 == UnityEngine.RuntimePlatform.WindowsPlayer)
                    {
                        GUIAbout.theplatform = "Windows";
                    }
                    UnityEngine.RuntimePlatform platform1761 = UnityEngine.Application.platform;
                    if (platform1761 == UnityEngine.RuntimePlatform.WindowsWebPlayer)
                    {
                        GUIAbout.theplatform = "Windows - Web";
                    }
                    // Three candidate codes are derived from the normalized email under different
                    // labels; the entered key passes if it equals any one of them.
                    string theCorrectKeycode = GUIAbout.generatePassword(this.emailString, "Subscription");
                    string theSecondKeycode = GUIAbout.generatePassword(this.emailString, "Charts");
                    string theThirdKeycode = GUIAbout.generatePassword(this.emailString, "PayPerPlay");
                    if (theSecondKeycode != this.keycodeString && theThirdKeycode != this.keycodeString && theCorrectKeycode != this.keycodeString)
                    {
                        this.messageString = "Invalid Email or Key Code. Please check and try again.";
                        GUIAbout.unlocked = false;
                    }
                    else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(GUIAbout.theplatform, "Mac OS X - Widget"))
                    {
                        GUIAbout.unlocked = true;
                        UnityEngine.Application.ExternalCall("widget.setPreferenceForKey", new object[] { this.emailString, "Email" });
                        UnityEngine.Application.ExternalCall("widget.setPreferenceForKey", new object[] { this.keycodeString, "KeyCode" });
                    }
                    else
                    {
                        // The MAC address must be read before the coroutine starts, since
                        // checkRegister compares the server reply against it.
                        GUIAbout.themacaddress = GUIAbout.getMacAddress();
                        this.StartCoroutine_Auto(this.checkRegister());
                    }
                }
            }
            // Sets the locked layout values used by the shared about label below.
            this.textposition = 30;
            this.theabouttext = "If you want to unlock the unlimited version, please support our efforts by purchasing a Charts license.";
            if (UnityEngine.GUI.Button(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 + 105), (float)(UnityEngine.Screen.height / 2 + 30), (float)70, (float)30), "Buy Now"))
            {
                UnityEngine.Application.OpenURL("http://www.quabetix.com/Charts/index.html");
            }
        }
        // From here on, the title, version and link rows are drawn in both the locked and the
        // unlocked state.
        UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 200), (float)50, (float)400, (float)40), "Charts", this.TitleText);
        UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 40), (float)80, (float)200, (float)40), "Version " + PlayIntroSound.gameversion, this.CustomText);
        // Called dynamically because textposition and theabouttext are typed object; with a screen
        // height of 768 the y is 384 + 40 - 30 = 394 when locked and 424 when unlocked.
        UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityEngine.GUI), "Label", new object[] { new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 170), Boo.Lang.Runtime.RuntimeServices.UnboxSingle(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Subtraction", UnityEngine.Screen.height / 2 + 40, this.textposition)), (float)255, (float)300), this.theabouttext, this.CustomText }, typeof(UnityEngine.MonoBehaviour));
        UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 170), (float)(UnityEngine.Screen.height / 2 + 80), (float)255, (float)20), "Write any comments to info@quabetix.com.", this.CustomText);
        if (UnityEngine.GUI.Button(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 + 105), (float)(UnityEngine.Screen.height / 2 + 70), (float)70, (float)30), "Email"))
        {
            UnityEngine.Application.OpenURL("mailto:info@quabetix.com");
        }
        UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 170), (float)(UnityEngine.Screen.height / 2 + 120), (float)255, (float)20), "Find more games and information.", this.CustomText);
        if (UnityEngine.GUI.Button(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 + 105), (float)(UnityEngine.Screen.height / 2 + 110), (float)70, (float)30), "Website"))
        {
            UnityEngine.Application.OpenURL("http://www.quabetix.com/");
        }
        UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 170), (float)(UnityEngine.Screen.height / 2 + 160), (float)255, (float)20), "Read the Software License Agreement.", this.CustomText);
        if (UnityEngine.GUI.Button(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 + 105), (float)(UnityEngine.Screen.height / 2 + 150), (float)70, (float)30), "SLA"))
        {
            UnityEngine.Application.OpenURL("http://www.quabetix.com/License/License.html");
        }
        UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 170), (float)(UnityEngine.Screen.height / 2 + 200), (float)255, (float)20), "Know how to get product support.", this.CustomText);
        if (UnityEngine.GUI.Button(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 + 105), (float)(UnityEngine.Screen.height / 2 + 190), (float)70, (float)30), "Support"))
        {
            UnityEngine.Application.OpenURL("http://www.quabetix.com/Support/index.html");
        }
        // The Blog row appears only after unlocking.
        if (Boo.Lang.Runtime.RuntimeServices.ToBool(GUIAbout.unlocked))
        {
            UnityEngine.GUI.Label(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 - 170), (float)(UnityEngine.Screen.height / 2 + 240), (float)255, (float)20), "Check what\u0027s new in this version.", this.CustomText);
            if (UnityEngine.GUI.Button(new UnityEngine.Rect((float)(UnityEngine.Screen.width / 2 + 105), (float)(UnityEngine.Screen.height / 2 + 230), (float)70, (float)30), "Blog"))
            {
                UnityEngine.Application.OpenURL("http://www.quabetix.com/Blog/index.html");
            }
        }
    }

    /// <summary>
    /// Posts the game name, platform, key code and MAC address as a registration; the reply is kept
    /// only in a local, and the only visible effect is the connection message on error.
    /// </summary>
    public virtual System.Collections.IEnumerator gameRegistration()
    {
        string theresult = default(string);
        UnityEngine.WWWForm myform = new UnityEngine.WWWForm();
        myform.AddField("id", "null");
        myform.AddField("Game", "Charts");
        UnityScript.Lang.UnityRuntimeServices.Invoke(myform, "AddField", new object[] { "OS", GUIAbout.theplatform }, typeof(UnityEngine.MonoBehaviour));
        myform.AddField("Key", this.keycodeString);
        UnityScript.Lang.UnityRuntimeServices.Invoke(myform, "AddField", new object[] { "MAC", GUIAbout.themacaddress }, typeof(UnityEngine.MonoBehaviour));
        UnityEngine.WWW registration_post = new UnityEngine.WWW("http://www.quabetix.com/pppelmfhustyeurmnv/SQLMod.php", myform);
        // The coroutine resumes here once the request has finished.
        yield return registration_post;
        if (!System.String.IsNullOrEmpty(registration_post.error))
        {
            this.messageString = "You need to be connected to the Internet to register your Game.";
            theresult = "Error";
        }
        else
        {
            theresult = registration_post.text;
        }
    }

    /// <summary>
    /// Looks up the key code on the server and interprets the reply: empty means the key is
    /// unknown, "Unassigned" starts registration and unlocks, a reply equal to this machine's MAC
    /// unlocks, and any other reply reports another registered computer.
    /// </summary>
    public virtual System.Collections.IEnumerator checkRegister()
    {
        UnityEngine.WWWForm myform = new UnityEngine.WWWForm();
        myform.AddField("id", "null");
        myform.AddField("Game", "Charts");
        myform.AddField("Key", this.keycodeString);
        UnityEngine.WWW macaddress_post = new UnityEngine.WWW(GUIAbout.themaddress, myform);
        // The coroutine resumes here once the lookup request has finished.
        yield return macaddress_post;
        string theresult = default(string);
        // On a network error, theresult becomes "Error", which matches none of the later cases, so
        // only the connection message is shown.
        if (!System.String.IsNullOrEmpty(macaddress_post.error))
        {
            this.messageString = "You need to be connected to the Internet to register your Game.";
            theresult = "Error";
        }
        else
        {
            theresult = macaddress_post.text;
        }
        // A null reply text gets exactly one retry, two seconds later, using the same form.
        if (theresult == null)
        {
            yield return new UnityEngine.WaitForSeconds(2f);
            macaddress_post = new UnityEngine.WWW(GUIAbout.themaddress, myform);
            yield return macaddress_post;
            if (!System.String.IsNullOrEmpty(macaddress_post.error))
            {
                this.messageString = "You need to be connected to the Internet to register your Game.";
                theresult = "Error";
            }
            else
            {
                theresult = macaddress_post.text;
            }
        }
        // If the reply text is still null after the retry, the user is asked to try again.
        if (theresult == null)
        {
            UnityEngine.MonoBehaviour.print(theresult);
            this.messageString = "Please wait one second and try again.";
        }
        if (theresult == System.String.Empty)
        {
            this.messageString = "This license is not registered as a previous purchase.";
        }
        // Registration is started without waiting for its result, and the key is unlocked and both
        // values are saved straight away.
        if (theresult == "Unassigned")
        {
            this.StartCoroutine_Auto(this.gameRegistration());
            if (theresult != "Error")
            {
                GUIAbout.unlocked = true;
                UnityEngine.PlayerPrefs.SetString("Email", this.emailString);
                UnityEngine.PlayerPrefs.SetString("KeyCode", this.keycodeString);
            }
        }
        // Boo equality is used because themacaddress is typed object; a match means this key is
        // already registered to this machine.
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(theresult, GUIAbout.themacaddress))
        {
            GUIAbout.unlocked = true;
            UnityEngine.PlayerPrefs.SetString("Email", this.emailString);
            UnityEngine.PlayerPrefs.SetString("KeyCode", this.keycodeString);
        }
        // This catches every remaining reply: not an error, null, empty, "Unassigned" or this
        // machine's MAC.
        if (((theresult != "Error" && theresult != null) && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(theresult, GUIAbout.themacaddress)) && (theresult != System.String.Empty && theresult != "Unassigned"))
        {
            this.messageString = "There is another computer registered with this license.";
        }
    }

    /// <summary>
    /// On the Windows player the first entry returned by MacFinder.GetMacAddresses is used;
    /// everywhere else the output of ifconfig for en0 is searched.
    /// </summary>
    public static string getMacAddress()
    {
        UnityEngine.RuntimePlatform platform1763 = UnityEngine.Application.platform;
        if (platform1763 == UnityEngine.RuntimePlatform.WindowsPlayer)
        {
            string[] arr = MacFinder.GetMacAddresses();
            string thereturn = arr[0];
            return thereturn;
        }
        else
        {
            string themacaddress = Shell.shell("/sbin/ifconfig", "en0");
            // Skips "ether" plus one separator (6 characters) and takes 17, the length of a
            // colon-separated address: for "ether aa:bb:cc:dd:ee:ff" it returns
            // "aa:bb:cc:dd:ee:ff".
            themacaddress = themacaddress.Substring(themacaddress.IndexOf("ether") + 6, 17);
            return themacaddress;
        }
    }
}
