/// <summary>
/// Orbits an orthographic camera around a target using the static yaw x, the static pitch y and the
/// zoom distance, which becomes orthographicSize. Each LateUpdate runs either OperateCamera for
/// keyboard and mouse input or, while an animation plays, MoveCamera. It then rebuilds the
/// transform only if x, y or distance changed. OnGUI and CheckMenu toggle four animations, keep
/// Around and Panning exclusive, and mirror every flag flip with a Dialogs.CheckMenu call.
/// BeginMotion and EndMotion wrap a motion in video capture, CaptureScreen writes a JPG, and
/// SaveCameraData and LoadCameraData move settings through GUITable.savedFile.
/// </summary>
[System.Serializable]
public class CameraControl : UnityEngine.MonoBehaviour {
    public UnityEngine.Transform target;
    public float distance;
    public float constDegrees;
    public float camSpeed;
    public UnityEngine.GameObject macCapturer;
    public UnityEngine.Texture2D watermark;
    public UnityEngine.GUISkin defaultSkin;
    public UnityEngine.GUIStyle[] verticalStyles;
    public UnityEngine.GUIStyle[] verticalStyles2;
    /// <summary>
    /// Yaw and pitch in degrees, kept static so other scripts can read and set them; LateUpdate
    /// turns them into the camera rotation.
    /// </summary>
    [System.NonSerialized]
    public static float x;
    [System.NonSerialized]
    public static float y;
    /// <summary>
    /// SphereControl sets this while a sphere is being dragged, and LateUpdate then leaves the
    /// camera untouched.
    /// </summary>
    [System.NonSerialized]
    public static bool isDragInProgress;
    /// <summary>
    /// CompareRect sets this while the pointer is over the animation panel, and each LateUpdate
    /// clears it; a mouse press while it is set blocks camera dragging until release.
    /// </summary>
    [System.NonSerialized]
    public static bool isOnGUI;
    private UnityCapture intCapturer;
    private UnityEngine.Transform myTransform;
    private UnityEngine.Camera myCamera;
    private UnityEngine.Vector3 origPos;
    private UnityEngine.Quaternion origRot;
    /// <summary>
    /// Full-screen rect taken in Start; off Windows, OperateCamera ignores scroll and mouse while
    /// the pointer is outside it.
    /// </summary>
    private UnityEngine.Rect allowedRect;
    /// <summary>
    /// Menu labels that pair by index with motionSpeedArr, e.g. "Reverse Medium" at index 4 maps to
    /// -40 degrees per second.
    /// </summary>
    private string[] cameraSpeeds = new string[6]{"Forward Fast", "Forward Medium", "Forward Slow", "Reverse Fast", "Reverse Medium", "Reverse Slow"};
    private string videoFileName;
    private float prevx;
    private float prevy;
    private float prevd;
    /// <summary>
    /// Time.time at which each animation's phase starts; MoveCamera measures elapsed time from
    /// these, and toggling one motion mid-run resets only its own offset.
    /// </summary>
    private float offsetTime1;
    private float offsetTime2;
    private float offsetTime3;
    private float offsetTime4;
    private float timer;
    /// <summary>
    /// Pitch limits passed to ClampAngle.
    /// </summary>
    private float lowAngle;
    private float highAngle;
    private float[] motionSpeedArr;
    private float motionSpeed;
    private float prevMotionSpeed;
    /// <summary>
    /// Pitch swing of Oscillation, in degrees either side of the start pitch.
    /// </summary>
    private float amplitude;
    /// <summary>
    /// Yaw at motion start: Panning swings around baseX, and Around ends when x comes back to
    /// baseX2.
    /// </summary>
    private float baseX;
    private float baseX2;
    private float baseDistance;
    private int state;
    private int k;
    private bool isInMotion;
    private bool isMotion1Enabled;
    private bool isMotion2Enabled;
    private bool isMotion3Enabled;
    private bool isMotion4Enabled;
    private bool isGUIMouseEvent;
    private bool passedOnce;
    private bool isWindows;
    private bool isMouseAllowed;
    /// <summary>
    /// Label of the checked speed submenu item, or empty once the slider leaves the presets;
    /// passing the old label to Dialogs.CheckMenu is how the code drops its check.
    /// </summary>
    private string menuSpeed;
    /// <summary>
    /// Defaults: pitch range of ±180, the Forward Fast speed of 80 with its menu label, and a 60
    /// degree oscillation.
    /// </summary>
    public CameraControl() {
        this.lowAngle = -180f;
        this.highAngle = 180f;
        this.motionSpeedArr = new float[6]{80f, 40f, 20f, -80f, -40f, -20f};
        this.motionSpeed = 80f;
        this.prevMotionSpeed = 80f;
        this.amplitude = 60f;
        this.isMouseAllowed = true;
        this.menuSpeed = "Forward Fast";
    }
    public void Start() {
        this.myTransform = base.transform;
        // True on the Windows player or editor, which selects the Capturer path over an
        // instantiated UnityCapture.
        this.isWindows = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer | UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor;
        // Off Windows, frames go through the UnityCapture component on an instance of macCapturer.
        if (!this.isWindows)
            this.intCapturer = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.macCapturer, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity)).GetComponent(typeof(UnityCapture)) as UnityCapture;
        this.myCamera = this.camera;
        // Yaw is seeded from Euler y and pitch from Euler x, so the first LateUpdate starts from
        // the placed orientation.
        UnityEngine.Vector3 v = this.myTransform.localRotation.eulerAngles;
        CameraControl.x = v.y;
        CameraControl.y = v.x;
        // prevx and prevy start at 0, so unless both start angles are 0 the first LateUpdate sees
        // a change and places the camera.
        this.prevd = this.distance;
        this.allowedRect = new UnityEngine.Rect(0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);
    }
    public void OnGUI() {
        // The panel applies only when selectedOption is 1; option 0 is the fixed view set in
        // LateUpdate.
        if (GUITable.selectedOption != 1)
            return;
        // Centres the watermark while GUIAbout.unlocked is false, e.g. a 256x128 texture on a
        // 1024x768 screen lands at (384, 320).
        if (!Boo.Lang.Runtime.RuntimeServices.ToBool(GUIAbout.unlocked))
            UnityEngine.GUI.Label(new UnityEngine.Rect((UnityEngine.Screen.width - this.watermark.width) * 0.5f, (UnityEngine.Screen.height - this.watermark.height) * 0.5f, this.watermark.width, this.watermark.height), this.watermark);
        // While recording, everything after the watermark is skipped, so the panel is not drawn
        // into captured frames.
        if (GUITable.isRecording)
            return;
        if (GUITable.viewAnimations) {
            // Input.mousePosition counts y from the bottom while GUI counts from the top, so y =
            // Screen.height - 595 with height 290 covers the same band as the group drawn at y
            // 305.
            CameraControl.CompareRect(new UnityEngine.Rect(UnityEngine.Screen.width - 135, UnityEngine.Screen.height - 595, 120f, 290f));
            UnityEngine.GUI.skin = this.defaultSkin;
            UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(UnityEngine.Screen.width - 135, 305f, 120f, 290f));
            UnityEngine.GUI.Box(new UnityEngine.Rect(0f, 0f, 120f, 290f), string.Empty);
            UnityEngine.GUI.Label(new UnityEngine.Rect(10f, 5f, 100f, 30f), "Animations");
            // A button uses the verticalStyles2 style while its motion is on.
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(10f, 30f, 100f, 30f), "Around", this.isMotion1Enabled ? this.verticalStyles2[0] : this.verticalStyles[0])) {
                // Toggling a motion while one is running restarts that motion's phase at the
                // current time.
                if (this.isInMotion)
                    this.offsetTime1 = UnityEngine.Time.time;
                this.isMotion1Enabled = !this.isMotion1Enabled;
                Dialogs.CheckMenu("Around");
                // Around and Panning both drive yaw, so turning Around on turns Panning off and
                // unchecks its menu item.
                if (this.isMotion1Enabled) {
                    if (this.isMotion3Enabled)
                        Dialogs.CheckMenu("Panning");
                    this.isMotion3Enabled = false;
                }
            }
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(10f, 60f, 100f, 30f), "Oscillation", this.isMotion2Enabled ? this.verticalStyles2[1] : this.verticalStyles[1])) {
                if (this.isInMotion)
                    this.offsetTime2 = UnityEngine.Time.time;
                this.isMotion2Enabled = !this.isMotion2Enabled;
                Dialogs.CheckMenu("Oscillation");
            }
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(10f, 90f, 100f, 30f), "Panning", this.isMotion3Enabled ? this.verticalStyles2[1] : this.verticalStyles[1])) {
                if (this.isInMotion)
                    this.offsetTime3 = UnityEngine.Time.time;
                this.isMotion3Enabled = !this.isMotion3Enabled;
                Dialogs.CheckMenu("Panning");
                if (this.isMotion3Enabled) {
                    if (this.isMotion1Enabled)
                        Dialogs.CheckMenu("Around");
                    this.isMotion1Enabled = false;
                }
            }
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(10f, 120f, 100f, 30f), "Zoom", this.isMotion4Enabled ? this.verticalStyles2[2] : this.verticalStyles[2])) {
                if (this.isInMotion)
                    this.offsetTime4 = UnityEngine.Time.time;
                this.isMotion4Enabled = !this.isMotion4Enabled;
                Dialogs.CheckMenu("Zoom");
            }
            UnityEngine.GUI.Label(new UnityEngine.Rect(10f, 170f, 100f, 30f), "Speed");
            // The range is -80 to 80 degrees per second; negative values run every animation in
            // reverse.
            this.motionSpeed = UnityEngine.GUI.HorizontalSlider(new UnityEngine.Rect(10f, 195f, 100f, 30f), this.motionSpeed, -80f, 80f);
            // Once the slider moves, the checked preset no longer matches, so its check is dropped
            // and menuSpeed is emptied; later moves skip this step.
            if (!this.menuSpeed.Equals(string.Empty) && this.prevMotionSpeed != this.motionSpeed) {
                Dialogs.CheckMenu(this.menuSpeed);
                this.menuSpeed = string.Empty;
            }
            this.prevMotionSpeed = this.motionSpeed;
            // Test is clickable only while no motion runs and at least one animation is on; the
            // same enabled state also covers the Exp. Video button below.
            UnityEngine.GUI.enabled = !this.isInMotion && (this.isMotion1Enabled || this.isMotion2Enabled || this.isMotion3Enabled || this.isMotion4Enabled);
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(10f, 220f, 100f, 30f), "Test", this.verticalStyles[0])) {
                // Snapshot of the position, rotation, yaw and distance that MoveCamera swings
                // around and checks to end the motion.
                this.origPos = this.myTransform.localPosition;
                this.origRot = this.myTransform.localRotation;
                this.baseX = CameraControl.x;
                this.baseX2 = CameraControl.x;
                this.baseDistance = this.distance;
                this.state = 0;
                this.isInMotion = true;
                this.offsetTime1 = UnityEngine.Time.time;
                this.offsetTime2 = UnityEngine.Time.time;
                this.offsetTime3 = UnityEngine.Time.time;
                this.offsetTime4 = UnityEngine.Time.time;
            }
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(10f, 250f, 100f, 30f), "Exp. Video", this.verticalStyles[2]))
                this.StartCoroutine_Auto(this.BeginMotion());
            UnityEngine.GUI.EndGroup();
        }
    }
    public void LateUpdate() {
        // Leaving the camera still during a sphere drag keeps SphereControl's screen-to-world
        // mapping fixed.
        if (CameraControl.isDragInProgress)
            return;
        // Option 0 pins the camera 10 units back along -z with no rotation and distance 5, and
        // copies the resulting angles (both 0) into x and y.
        if (GUITable.selectedOption == 0) {
            this.myTransform.localPosition = -UnityEngine.Vector3.forward * 10f;
            this.myTransform.localRotation = UnityEngine.Quaternion.identity;
            this.distance = 5f;
            this.prevd = this.distance;
            CameraControl.x = this.myTransform.localRotation.eulerAngles.y;
            CameraControl.y = this.myTransform.localRotation.eulerAngles.x;
        } else {
            if (this.isInMotion)
                this.MoveCamera();
            else
                this.OperateCamera();
            // The transform is rebuilt only on a change, e.g. a frame with no input and no motion
            // leaves it as it was.
            if (this.distance != this.prevd || CameraControl.x != this.prevx || CameraControl.y != this.prevy) {
                // Distance is clamped to 1..10 here after input or motion, so no value outside
                // that range reaches orthographicSize.
                if (this.distance > 10f)
                    this.distance = 10f;
                if (this.distance < 1f)
                    this.distance = 1f;
                // An exact ±180 pitch is flipped to the opposite sign, which Euler maps to the
                // same orientation.
                if (CameraControl.y == 180f || CameraControl.y == -180f)
                    CameraControl.y = -CameraControl.y;
                UnityEngine.Quaternion q = UnityEngine.Quaternion.Euler(CameraControl.y, CameraControl.x, 0.0f);
                // The camera sits 70 units from the target along the rotated view axis, and zoom
                // comes only from orthographicSize; e.g. pitch 30 and yaw 0 put it 35 above and
                // about 60.6 behind the target.
                UnityEngine.Vector3 p = q * new UnityEngine.Vector3(0.0f, 0.0f, -70f) + this.target.position;
                this.myCamera.orthographicSize = this.distance;
                this.myTransform.rotation = q;
                this.myTransform.position = p;
            }
            this.prevx = CameraControl.x;
            this.prevy = CameraControl.y;
            this.prevd = this.distance;
            // OnGUI runs after LateUpdate and sets the flag again when the pointer is over the
            // panel, so the next frame's OperateCamera sees this frame's GUI result.
            CameraControl.isOnGUI = false;
        }
    }
    public void MoveCamera() {
        // timer counts from Around's phase start; Around will not end before 1.2 seconds, so its
        // starting yaw does not count as a finished turn.
        this.timer = UnityEngine.Time.time - this.offsetTime1;
        if (this.isMotion1Enabled)
            CameraControl.x += UnityEngine.Time.deltaTime * this.motionSpeed;
        if (this.isMotion3Enabled)
            CameraControl.x = this.baseX + 90f * UnityEngine.Mathf.Sin((UnityEngine.Time.time - this.offsetTime3) * this.motionSpeed * UnityEngine.Mathf.Deg2Rad);
        if (this.isMotion2Enabled)
            CameraControl.y = this.origRot.eulerAngles.x + this.amplitude * UnityEngine.Mathf.Sin((UnityEngine.Time.time - this.offsetTime2) * this.motionSpeed * UnityEngine.Mathf.Deg2Rad);
        if (this.isMotion4Enabled)
            this.distance = this.baseDistance + 2f * UnityEngine.Mathf.Sin((UnityEngine.Time.time - this.offsetTime4) * this.motionSpeed * UnityEngine.Mathf.Deg2Rad);
        // One frame is captured per call; with captureFramerate fixed in BeginMotion, game time
        // advances by a fixed step per frame, so the video keeps the motion's pace.
        if (GUITable.isRecording) {
            if (this.isWindows)
                Capturer.AddFrame();
            else
                this.intCapturer.CaptureFrame();
        }
        // Around ends once yaw is back within 1 degree of its start; x is never wrapped, so a full
        // turn leaves a difference near 360, which the > 359 test catches.
        if (this.isMotion1Enabled && this.timer >= 1.2f && (UnityEngine.Mathf.Abs(this.baseX2 - CameraControl.x) < 1f | UnityEngine.Mathf.Abs(this.baseX2 - CameraControl.x) > 359f))
            this.StartCoroutine_Auto(this.EndMotion());
        // Oscillation and Panning end after more than 200 degrees of phase once the position is
        // back within 2 units of its start, which first happens near 360 degrees.
        if (this.isMotion2Enabled && UnityEngine.Mathf.Abs((UnityEngine.Time.time - this.offsetTime2) * this.motionSpeed) > 200f && UnityEngine.Vector3.Distance(this.myTransform.localPosition, this.origPos) < 2f)
            this.StartCoroutine_Auto(this.EndMotion());
        if (this.isMotion3Enabled && UnityEngine.Mathf.Abs((UnityEngine.Time.time - this.offsetTime3) * this.motionSpeed) > 200f && UnityEngine.Vector3.Distance(this.myTransform.localPosition, this.origPos) < 2f)
            this.StartCoroutine_Auto(this.EndMotion());
        // Zoom ends after more than one full 360 degree phase cycle, once distance is within 1 of
        // its start.
        if (this.isMotion4Enabled && UnityEngine.Mathf.Abs((UnityEngine.Time.time - this.offsetTime4) * this.motionSpeed) / 360f > 1f && UnityEngine.Mathf.Abs(this.distance - this.baseDistance) < 1f)
            this.StartCoroutine_Auto(this.EndMotion());
    }
    public System.Collections.IEnumerator BeginMotion() {
        this.passedOnce = false;
        // isSaving is raised before the dialog and lowered either when no usable path is chosen or
        // once the motion starts.
        GUITable.isSaving = true;
        // Yielding an int makes the coroutine wait one frame.
        yield return 5;
        // Replaces the scene file's extension with .avi on Windows or .mov elsewhere, e.g.
        // scene.xml becomes scene.avi, while an Untitled scene gets Untitled.avi.
        if (!GUITable.fileName.Equals("Untitled"))
            this.videoFileName = GUITable.fileName.Substring(0, GUITable.fileName.LastIndexOf(".")) + (this.isWindows ? ".avi" : ".mov");
        else
            this.videoFileName = GUITable.fileName + (this.isWindows ? ".avi" : ".mov");
        // The dialog returns the chosen path, and the loop below waits until it reports finished.
        this.videoFileName = GUITable.dialogs.CreateSaveFileDialog(this.isWindows ? "avi" : "mov", this.videoFileName);
        while (!GUITable.dialogs.isFinished)
            yield return null;
        // A path shorter than 4 characters cannot hold a name plus its extension, so only isSaving
        // is reset.
        if (this.videoFileName.Length < 4) {
            GUITable.isSaving = false;
        } else {
            if (this.isWindows) {
                // isRecording is raised before the 2 second wait, which hides the panel before
                // capture starts.
                GUITable.isRecording = true;
                yield return new UnityEngine.WaitForSeconds(2f);
                // Game time is fixed at 1/75 second per frame during capture.
                UnityEngine.Time.captureFramerate = 75;
                Capturer.PrepareCapturer(this.videoFileName, 15uL);
            } else {
                this.intCapturer.UpdateFileNameFromUnity(this.videoFileName);
                GUITable.isRecording = true;
                yield return new UnityEngine.WaitForSeconds(2f);
                // Off Windows the fixed step is 1/30 second.
                UnityEngine.Time.captureFramerate = 30;
                this.intCapturer.StartStopVideo();
            }
            // Takes the same snapshot as Test, after the wait, so the recorded motion starts from
            // the current view.
            this.origPos = this.myTransform.localPosition;
            this.origRot = this.myTransform.localRotation;
            this.baseX = CameraControl.x;
            this.baseX2 = CameraControl.x;
            this.baseDistance = this.distance;
            this.state = 0;
            this.isInMotion = true;
            this.offsetTime1 = UnityEngine.Time.time;
            this.offsetTime2 = UnityEngine.Time.time;
            this.offsetTime3 = UnityEngine.Time.time;
            this.offsetTime4 = UnityEngine.Time.time;
            GUITable.isSaving = false;
        }
    }
    public System.Collections.IEnumerator EndMotion() {
        // MoveCamera stops at once, and the camera stays where the last frame left it.
        this.isInMotion = false;
        if (GUITable.isRecording) {
            if (this.isWindows) {
                Capturer.StopCapturer();
                // Setting captureFramerate to 0 returns game time to real time.
                UnityEngine.Time.captureFramerate = 0;
                // isRecording stays set during the 3 second wait, so the panel stays hidden;
                // OptmizeVideo then gets both names, e.g. clip-old.avi and clip.avi.
                yield return new UnityEngine.WaitForSeconds(3f);
                GUITable.isRecording = false;
                Capturer.OptmizeVideo(this.videoFileName.Substring(0, this.videoFileName.Length - 4) + "-old.avi", this.videoFileName);
            } else {
                this.intCapturer.StartStopVideo();
                UnityEngine.Time.captureFramerate = 0;
                yield return new UnityEngine.WaitForSeconds(3f);
                GUITable.isRecording = false;
            }
        }
    }
    public void OperateCamera() {
        // Arrow keys turn the view by constDegrees*camSpeed degrees per second, e.g. 30 and 2 give
        // 60, with pitch clamped to -180..180.
        if (UnityEngine.Input.GetKey("up")) {
            CameraControl.y += this.constDegrees * UnityEngine.Time.deltaTime * this.camSpeed;
            CameraControl.y = CameraControl.ClampAngle(CameraControl.y, this.lowAngle, this.highAngle);
        }
        if (UnityEngine.Input.GetKey("down")) {
            CameraControl.y -= this.constDegrees * UnityEngine.Time.deltaTime * this.camSpeed;
            CameraControl.y = CameraControl.ClampAngle(CameraControl.y, this.lowAngle, this.highAngle);
        }
        if (UnityEngine.Input.GetKey("left")) {
            CameraControl.x += this.constDegrees * UnityEngine.Time.deltaTime * this.camSpeed;
            CameraControl.y = CameraControl.ClampAngle(CameraControl.y, this.lowAngle, this.highAngle);
        }
        if (UnityEngine.Input.GetKey("right")) {
            CameraControl.x -= this.constDegrees * UnityEngine.Time.deltaTime * this.camSpeed;
            CameraControl.y = CameraControl.ClampAngle(CameraControl.y, this.lowAngle, this.highAngle);
        }
        // A and Z change distance by 0.6*camSpeed per second, and LateUpdate clamps the result.
        if (UnityEngine.Input.GetKey("a"))
            this.distance += UnityEngine.Time.deltaTime * this.camSpeed * 0.6f;
        if (UnityEngine.Input.GetKey("z"))
            this.distance -= UnityEngine.Time.deltaTime * this.camSpeed * 0.6f;
        // Off Windows, scroll and mouse are ignored while the pointer is outside the rect from
        // Start; the keys above still work.
        if (!this.isWindows && !this.allowedRect.Contains(UnityEngine.Input.mousePosition))
            return;
        // Scroll zoom is proportional to the current distance, so each step changes it by the same
        // fraction, and scrolling up lowers distance, which zooms in.
        this.distance += -(UnityEngine.Input.GetAxis("Mouse ScrollWheel") * UnityEngine.Time.deltaTime * 5f) * UnityEngine.Mathf.Abs(this.distance);
        // A press that starts over the panel blocks dragging until the button is released, so
        // moving the slider does not also turn the camera.
        if (UnityEngine.Input.GetMouseButtonUp(0) || UnityEngine.Input.GetMouseButtonUp(1))
            this.isMouseAllowed = true;
        if ((UnityEngine.Input.GetMouseButtonDown(0) || UnityEngine.Input.GetMouseButtonDown(1)) && CameraControl.isOnGUI)
            this.isMouseAllowed = false;
        if (!this.isMouseAllowed)
            return;
        if (UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.GetMouseButton(1)) {
            // Dragging right lowers yaw and dragging up raises pitch, at twice the key rate per
            // unit of mouse axis.
            CameraControl.x -= UnityEngine.Input.GetAxis("Mouse X") * this.constDegrees * UnityEngine.Time.deltaTime * this.camSpeed * 2f;
            CameraControl.y += UnityEngine.Input.GetAxis("Mouse Y") * this.constDegrees * UnityEngine.Time.deltaTime * this.camSpeed * 2f;
            CameraControl.y = CameraControl.ClampAngle(CameraControl.y, this.lowAngle, this.highAngle);
        }
    }
    public void SaveCameraData() {
        GUITable.savedFile.camX = CameraControl.x;
        GUITable.savedFile.camY = CameraControl.y;
        GUITable.savedFile.camD = this.distance;
        GUITable.savedFile.cameraSpeed = this.motionSpeed;
        // Packs the flags into bits: Around 1, Oscillation 2, Panning 4 and Zoom 8, e.g. Around
        // with Zoom stores 9.
        GUITable.savedFile.animationData = (this.isMotion1Enabled ? 1 : 0) + (this.isMotion2Enabled ? 2 : 0) + (this.isMotion3Enabled ? 4 : 0) + (this.isMotion4Enabled ? 8 : 0);
    }
    public System.Collections.IEnumerator LoadCameraData() {
        yield return new UnityEngine.WaitForSeconds(0.6f);
        CameraControl.x = GUITable.savedFile.camX;
        CameraControl.y = GUITable.savedFile.camY;
        this.distance = GUITable.savedFile.camD;
        this.motionSpeed = GUITable.savedFile.cameraSpeed;
        // Drops the old speed check and then checks the preset that exactly equals the loaded
        // speed; an off-preset speed such as 55 leaves no item checked and menuSpeed empty.
        if (!this.menuSpeed.Equals(string.Empty)) {
            Dialogs.CheckMenu(this.menuSpeed);
            this.menuSpeed = string.Empty;
        }
        this.prevMotionSpeed = this.motionSpeed;
        this.k = 0;
        for (; this.k < this.cameraSpeeds.Length; ++this.k) {
            if (this.motionSpeed == this.motionSpeedArr[this.k]) {
                this.menuSpeed = this.cameraSpeeds[this.k];
                Dialogs.CheckMenu(this.menuSpeed);
                break;
            }
        }
        // Decodes the bits written by SaveCameraData, e.g. 9 gives Zoom and Around.
        bool hasZoom = (GUITable.savedFile.animationData & 8) > 0;
        bool hasPanning = (GUITable.savedFile.animationData & 4) > 0;
        bool hasOscillation = (GUITable.savedFile.animationData & 2) > 0;
        bool hasAround = (GUITable.savedFile.animationData & 1) > 0;
        // Only items whose flag actually changes get their check toggled, which keeps the menu in
        // step with the loaded flags.
        if (hasZoom != this.isMotion4Enabled)
            Dialogs.CheckMenu("Zoom");
        if (hasPanning != this.isMotion3Enabled)
            Dialogs.CheckMenu("Panning");
        if (hasOscillation != this.isMotion2Enabled)
            Dialogs.CheckMenu("Oscillation");
        if (hasAround != this.isMotion1Enabled)
            Dialogs.CheckMenu("Around");
        this.isMotion4Enabled = hasZoom;
        this.isMotion3Enabled = hasPanning;
        this.isMotion2Enabled = hasOscillation;
        this.isMotion1Enabled = hasAround;
    }
    /// <summary>
    /// Builds the Animations menu, and checks the first speed item to match the Forward Fast
    /// default.
    /// </summary>
    public void AddMenuItems() {
        GUITable.dialogs.AddMenu("Animations", string.Empty, string.Empty, 0U, GUITable.menuIndex);
        GUITable.dialogs.AddMenu("Animations", "Around", string.Empty, 0U, false);
        GUITable.dialogs.AddMenu("Animations", "Oscillation", string.Empty, 0U, false);
        GUITable.dialogs.AddMenu("Animations", "Panning", string.Empty, 0U, false);
        GUITable.dialogs.AddMenu("Animations", "Zoom", string.Empty, 0U, false);
        GUITable.dialogs.AddMenu("Animations", "Speed", string.Empty, 0U, true);
        for (this.k = 0; this.k < this.cameraSpeeds.Length; ++this.k)
            GUITable.dialogs.AddSubmenu("Animations", "Speed", this.cameraSpeeds[this.k], string.Empty, 0U);
        Dialogs.CheckMenu(this.cameraSpeeds[0]);
        GUITable.dialogs.AddMenu("Animations", "Test", string.Empty, 0U, false);
        GUITable.dialogs.AddMenu("Animations", "Export Video", string.Empty, 0U, false);
    }
    /// <summary>
    /// Handles a menu choice by its name and returns false for any name that is not one of this
    /// menu's items.
    /// </summary>
    public bool CheckMenu(string menuValue) {
        if (menuValue.Equals("Around")) {
            Dialogs.CheckMenu(menuValue);
            this.isMotion1Enabled = !this.isMotion1Enabled;
            if (this.isMotion3Enabled) {
                Dialogs.CheckMenu("Panning");
                this.isMotion3Enabled = false;
            }
            return true;
        }
        if (menuValue.Equals("Oscillation")) {
            Dialogs.CheckMenu(menuValue);
            this.isMotion2Enabled = !this.isMotion2Enabled;
            return true;
        }
        if (menuValue.Equals("Panning")) {
            Dialogs.CheckMenu(menuValue);
            this.isMotion3Enabled = !this.isMotion3Enabled;
            if (this.isMotion1Enabled) {
                Dialogs.CheckMenu("Around");
                this.isMotion1Enabled = false;
            }
            return true;
        } else if (menuValue.Equals("Zoom")) {
            Dialogs.CheckMenu(menuValue);
            this.isMotion4Enabled = !this.isMotion4Enabled;
            return true;
        } else {
            if (menuValue.Equals("Test")) {
                // Ignored while a motion is running.
                if (!this.isInMotion) {
                    this.origPos = this.myTransform.localPosition;
                    this.origRot = this.myTransform.localRotation;
                    this.baseX = CameraControl.x;
                    this.baseX2 = CameraControl.x;
                    this.baseDistance = this.distance;
                    this.state = 0;
                    this.isInMotion = true;
                    this.offsetTime1 = UnityEngine.Time.time;
                    this.offsetTime2 = UnityEngine.Time.time;
                    this.offsetTime3 = UnityEngine.Time.time;
                    this.offsetTime4 = UnityEngine.Time.time;
                }
                return true;
            } else if (menuValue.Equals("Export Video")) {
                // Ignored while a recording is in progress.
                if (!GUITable.isRecording)
                    this.StartCoroutine_Auto(this.BeginMotion());
                return true;
            } else {
                for (this.k = 0; this.k < this.cameraSpeeds.Length; ++this.k) {
                    if (menuValue.Equals(this.cameraSpeeds[this.k])) {
                        // Picking the speed already selected changes nothing; otherwise
                        // prevMotionSpeed is set too, so OnGUI does not mistake the change for a
                        // slider move.
                        if (!this.menuSpeed.Equals(menuValue)) {
                            if (!this.menuSpeed.Equals(string.Empty))
                                Dialogs.CheckMenu(this.menuSpeed);
                            Dialogs.CheckMenu(menuValue);
                            this.menuSpeed = menuValue;
                            this.motionSpeed = this.motionSpeedArr[this.k];
                            this.prevMotionSpeed = this.motionSpeed;
                        }
                        return true;
                    }
                }
                return false;
            }
        }
    }
    public System.Collections.IEnumerator CaptureScreen() {
        string imageFileName = string.Empty;
        GUITable.isSaving = true;
        if (!GUITable.fileName.Equals("Untitled"))
            imageFileName = GUITable.fileName.Substring(0, GUITable.fileName.LastIndexOf(".")) + ".jpg";
        else
            imageFileName = GUITable.fileName + ".jpg";
        // The chosen path is trimmed before the length test below.
        imageFileName = GUITable.dialogs.CreateSaveFileDialog("jpg", imageFileName).Trim();
        while (!GUITable.dialogs.isFinished)
            yield return null;
        if (imageFileName.Length < 4) {
            GUITable.isSaving = false;
        } else {
            // isRecording hides the panel, and waiting for the end of the frame lets ReadPixels
            // copy the finished frame.
            GUITable.isRecording = true;
            yield return new UnityEngine.WaitForEndOfFrame();
            UnityEngine.Texture2D texture = new UnityEngine.Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.TextureFormat.RGB24, false);
            texture.ReadPixels(new UnityEngine.Rect(0.0f, 0.0f, UnityEngine.Screen.width, UnityEngine.Screen.height), 0, 0);
            texture.Apply();
            // Polls the encoder each frame until isDone, then writes its bytes and destroys the
            // texture.
            JPGEncoder encoder = new JPGEncoder(texture, 75f);
            while (!encoder.isDone)
                yield return null;
            System.IO.File.WriteAllBytes(imageFileName, encoder.GetBytes());
            UnityEngine.Object.Destroy(texture);
            GUITable.isRecording = false;
            GUITable.isSaving = false;
        }
    }
    /// <summary>
    /// Only ever sets isOnGUI; LateUpdate is what clears it.
    /// </summary>
    public static void CompareRect(UnityEngine.Rect baseRect) {
        if (baseRect.Contains(UnityEngine.Input.mousePosition))
            CameraControl.isOnGUI = true;
    }
    /// <summary>
    /// Wraps by a single 360 only when the angle is beyond ±360, then clamps; e.g. 370 becomes 10,
    /// and with limits of -180..180, 200 becomes 180.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return UnityEngine.Mathf.Clamp(angle, min, max);
    }
}
