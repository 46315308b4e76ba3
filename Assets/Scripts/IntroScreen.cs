/// <summary>
/// Plays an intro movie and its audio in a centred 600x400 box, then loads the Editor scene. The
/// start coroutine waits for a non-zero screen size, starts playback, waits one second, sets
/// GUIAbout.unlocked and raises allchecks. Update switches scenes only after that flag is set and
/// both video and audio have stopped, so it cannot fire before playback begins.
/// </summary>
[System.Serializable]
public class IntroScreen : UnityEngine.MonoBehaviour {
    public UnityEngine.MovieTexture MyVideoTexture;
    [System.NonSerialized]
    public static bool allchecks;
    public void Start() {
        IntroScreen.allchecks = false;
        GUIAbout.macappstore = true;
        this.StartCoroutine(this.InitializeGame());
    }
    public System.Collections.IEnumerator InitializeGame() {
        while (UnityEngine.Screen.width == 0 | UnityEngine.Screen.height == 0)
            yield return null;

        if (!this.MyVideoTexture.isPlaying) {
            this.MyVideoTexture.Play();
            this.audio.Play();
        }

        yield return new UnityEngine.WaitForSeconds(1f);
        GUIAbout.unlocked = true;
        IntroScreen.allchecks = true;
    }
    public void Update() {
        if (!this.MyVideoTexture.isPlaying && !this.audio.isPlaying && IntroScreen.allchecks)
            UnityEngine.Application.LoadLevel("Editor");
    }
    public void OnGUI() {
        UnityEngine.GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width / 2 - 300, UnityEngine.Screen.height / 2 - 200, 600f, 400f), this.MyVideoTexture);
    }
}
