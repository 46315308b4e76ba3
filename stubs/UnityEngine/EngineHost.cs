// Stand-in for Unity's player loop: scene, messages, coroutines, input queue, levels; driven by the console player and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static TextReader In = Console.In;
		public static TextWriter Out = Console.Out;
		/// <summary>
		/// Each frame advances Time by this step, or by 1/captureFramerate, and not by wall-clock
		/// time as in Unity.
		/// </summary>
		public static float FixedStep = 1f / 30f;
		public static bool HasQuit;
		public static int ExitCode;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<MonoBehaviour> deferredAwake;
		internal static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static List<Routine> routines = new List<Routine>();
		static List<Action> inputQueue = new List<Action>();
		static List<Event> events = new List<Event>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static GameObject mouseTarget;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public int frame;
			public float until;
			public Coroutine handle = new Coroutine();
		}

		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (go.InScene)
					{
						yield return go;
					}
				}
			}
		}

		public static GameObject CreatePrefab(string name) => new GameObject(name, true);

		public static void RegisterLevel(string name, Action build)
		{
			levels[name] = build;
		}

		/// <summary>
		/// Every root object is destroyed with no DontDestroyOnLoad exemption, and OnLevelWasLoaded
		/// is never sent; Unity does both differently.
		/// </summary>
		public static void LoadLevelNow(string name)
		{
			foreach (GameObject go in SceneObjects)
			{
				if (go.transform.parent == null)
				{
					Kill(go);
				}
			}
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			Application.loadedLevelName = name;
			deferredAwake = new List<MonoBehaviour>();
			try
			{
				levels[name]();
			}
			finally
			{
				List<MonoBehaviour> built = deferredAwake;
				deferredAwake = null;
				foreach (MonoBehaviour b in built)
				{
					if (!b.destroyed && b.gameObject.InScene)
					{
						Send(b, "Awake");
					}
				}
			}
		}

		public static void Reset()
		{
			objects.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			deferredAwake = null;
			routines.Clear();
			inputQueue.Clear();
			events.Clear();
			Input.Clear();
			GUI.HostReset();
			mouseTarget = null;
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
			Time.captureFramerate = 0;
			Application.pendingLevel = null;
			Application.loadedLevelName = "";
			Application.quitRequested = Application.quitCancelled = false;
			Screen.SetResolution(1024, 768, false);
			HasQuit = false;
			ExitCode = 0;
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				RunFrame();
			}
		}

		public static void RunSeconds(float seconds)
		{
			float end = Time.time + seconds - 1e-4f;
			while (Time.time < end)
			{
				RunFrame();
			}
		}

		// input for the next frame; positions are GUI coordinates (top-left origin)
		public static void MouseMove(float guiX, float guiY)
		{
			inputQueue.Add(() =>
			{
				Vector2 p = new Vector2(guiX, guiY);
				Input.delta += p - Input.HostGuiMouse;
				Input.HostGuiMouse = p;
				events.Add(Event.HostMouse(Input.buttons[0] ? EventType.MouseDrag : EventType.MouseMove, p, 0, 0));
			});
		}

		public static void MouseDown(int button)
		{
			inputQueue.Add(() =>
			{
				Input.buttons[button] = Input.buttonsDown[button] = true;
				events.Add(Event.HostMouse(EventType.MouseDown, Input.HostGuiMouse, button, 0));
			});
		}

		public static void MouseUp(int button)
		{
			inputQueue.Add(() =>
			{
				Input.buttons[button] = false;
				Input.buttonsUp[button] = true;
				events.Add(Event.HostMouse(EventType.MouseUp, Input.HostGuiMouse, button, 0));
			});
		}

		// delta > 0 is the wheel turned up (away), as Unity's axis; the GUI event gets Unity's opposite sign
		public static void Scroll(float delta)
		{
			inputQueue.Add(() =>
			{
				Input.scroll += delta;
				events.Add(Event.HostMouse(EventType.ScrollWheel, Input.HostGuiMouse, 0, -delta));
			});
		}

		public static void KeyDown(KeyCode key, char character = '\0')
		{
			inputQueue.Add(() =>
			{
				Input.held.Add(key);
				Input.down.Add(key);
				events.Add(Event.HostKey(key, character));
			});
		}

		/// <summary>
		/// Only the held set changes and no KeyUp GUI event is queued, though Unity's OnGUI
		/// receives one.
		/// </summary>
		public static void KeyUp(KeyCode key)
		{
			inputQueue.Add(() => Input.held.Remove(key));
		}

		public static void TypeChar(char c)
		{
			inputQueue.Add(() => events.Add(Event.HostKey(KeyCode.None, c)));
		}

		/// <summary>
		/// No FixedUpdate or physics step runs in this loop, unlike Unity's.
		/// </summary>
		public static void RunFrame()
		{
			Time.frameCount++;
			Time.deltaTime = Time.captureFramerate > 0 ? 1f / Time.captureFramerate : FixedStep;
			Time.time += Time.deltaTime;
			ApplyInput();
			StartPending();
			Broadcast("Update");
			StepRoutines(false);
			Broadcast("LateUpdate");
			MouseMessages();
			foreach (Event e in events.ToArray())
			{
				GuiPass(e);
			}
			GuiPass(Event.HostRepaint());
			StepRoutines(true);
			DestroyQueued();
			if (Application.pendingLevel != null)
			{
				string level = Application.pendingLevel;
				Application.pendingLevel = null;
				LoadLevelNow(level);
			}
			if (Application.quitRequested)
			{
				Application.quitRequested = Application.quitCancelled = false;
				Broadcast("OnApplicationQuit");
				HasQuit = !Application.quitCancelled;
			}
		}

		static void ApplyInput()
		{
			Input.down.Clear();
			Input.buttonsDown = new bool[3];
			Input.buttonsUp = new bool[3];
			Input.delta = Vector2.zero;
			Input.scroll = 0;
			events.Clear();
			Action[] queued = inputQueue.ToArray();
			inputQueue.Clear();
			foreach (Action a in queued)
			{
				a();
			}
		}

		static void GuiPass(Event e)
		{
			GUI.HostBeginPass(e);
			Broadcast("OnGUI");
			GUI.HostEndPass();
		}

		internal static bool Alive(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.InScene;

		static void StartPending()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
				{
					if (!b.started && Alive(b))
					{
						b.started = again = true;
						Send(b, "Start");
					}
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && Alive(b) || message == "OnApplicationQuit" && Alive(b))
				{
					if (message == "OnGUI")
					{
						GUI.HostBeginScript();
					}
					Send(b, message);
				}
			}
		}

		internal static void Send(MonoBehaviour b, string message)
		{
			Type t = b.GetType();
			if (!methods.TryGetValue((t, message), out MethodInfo m))
			{
				for (Type s = t; m == null && s != typeof(MonoBehaviour); s = s.BaseType)
				{
					m = s.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[(t, message)] = m;
			}
			if (m != null)
			{
				Call(b, m, null);
			}
		}

		internal static void Call(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				if (m.Invoke(b, args) is IEnumerator e)
				{
					StartRoutine(b, e);
				}
			}
			catch (TargetInvocationException ex)
			{
				LogException(ex.InnerException);
			}
		}

		/// <summary>
		/// Unity logs the full stack trace as an error; this stub writes only the first stack line
		/// through Debug.Log.
		/// </summary>
		static void LogException(Exception e)
		{
			string[] stack = (e.StackTrace ?? "").Split('\n');
			Debug.Log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + stack[0].TrimEnd());
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static void Step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext())
				{
					r.handle.done = true;
					routines.Remove(r);
					return;
				}
			}
			catch (Exception e)
			{
				LogException(e);
				r.handle.done = true;
				routines.Remove(r);
				return;
			}
			r.wait = r.body.Current;
			r.frame = Time.frameCount;
			if (r.wait is WaitForSeconds w)
			{
				r.until = Time.time + w.seconds;
			}
		}

		static void StepRoutines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (r.owner.destroyed || !r.owner.gameObject.InScene)
				{
					routines.Remove(r);
					continue;
				}
				bool ready;
				if (r.wait is WaitForEndOfFrame)
				{
					ready = endOfFrame;
				}
				else if (endOfFrame || r.frame >= Time.frameCount)
				{
					ready = false;
				}
				else if (r.wait is WaitForSeconds)
				{
					ready = Time.time >= r.until - 1e-5f;
				}
				else if (r.wait is WWW www)
				{
					ready = www.isDone;
				}
				else
				{
					ready = !(r.wait is Coroutine c) || c.done;
				}
				if (ready)
				{
					Step(r);
				}
			}
		}

		/// <summary>
		/// Only OnMouseDown, OnMouseDrag and OnMouseUp are sent, for the left button; Unity also
		/// sends OnMouseEnter, OnMouseOver and OnMouseExit.
		/// </summary>
		static void MouseMessages()
		{
			if (Input.buttonsDown[0])
			{
				mouseTarget = HitTest();
				SendAll(mouseTarget, "OnMouseDown");
			}
			else if (Input.buttons[0])
			{
				SendAll(mouseTarget, "OnMouseDrag");
			}
			if (Input.buttonsUp[0])
			{
				SendAll(mouseTarget, "OnMouseUp");
				mouseTarget = null;
			}
		}

		static void SendAll(GameObject go, string message)
		{
			if (go != null && go.InScene)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour b && Alive(b))
					{
						Send(b, message);
					}
				}
			}
		}

		/// <summary>
		/// Unity raycasts against the collider mesh itself; this stub casts from the camera's
		/// screen point along its forward axis against the world-aligned box around the eight
		/// transformed corners of the mesh bounds, and keeps the nearest entry.
		/// </summary>
		static GameObject HitTest()
		{
			Camera cam = Camera.main;
			if (cam == null)
			{
				return null;
			}
			Vector3 o = cam.ScreenToWorldPoint(Input.mousePosition), d = cam.transform.forward;
			GameObject best = null;
			float bestT = float.MaxValue;
			foreach (GameObject go in SceneObjects)
			{
				MeshCollider mc = go.GetComponent<MeshCollider>();
				if (mc == null || mc.sharedMesh == null)
				{
					continue;
				}
				Bounds b = mc.sharedMesh.bounds;
				Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * -float.MaxValue;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = go.transform.TransformPoint(new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z));
					min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				float t0 = -float.MaxValue, t1 = float.MaxValue;
				if (Slab(o.x, d.x, min.x, max.x, ref t0, ref t1) && Slab(o.y, d.y, min.y, max.y, ref t0, ref t1)
					&& Slab(o.z, d.z, min.z, max.z, ref t0, ref t1) && t1 >= 0 && t0 < bestT)
				{
					bestT = t0;
					best = go;
				}
			}
			return best;
		}

		static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
		{
			const float eps = 1e-4f;
			if (Math.Abs(d) < 1e-6f)
			{
				return o >= min - eps && o <= max + eps;
			}
			float a = (min - eps - o) / d, b = (max + eps - o) / d;
			t0 = Math.Max(t0, Math.Min(a, b));
			t1 = Math.Min(t1, Math.Max(a, b));
			return t0 <= t1;
		}

		static void DestroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queued = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queued)
				{
					if (o.destroyed)
					{
						continue;
					}
					if (o is GameObject go)
					{
						Kill(go);
					}
					else if (o is Component c && !(c is Transform))
					{
						c.destroyed = true;
						c.gameObject.components.Remove(c);
						if (c is MonoBehaviour b)
						{
							Send(b, "OnDestroy");
						}
					}
					else
					{
						o.destroyed = true;
					}
				}
			}
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void Kill(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray())
			{
				Kill(t.gameObject);
			}
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour b && !b.destroyed)
				{
					Send(b, "OnDestroy");
				}
				c.destroyed = true;
			}
			go.destroyed = true;
			go.transform.parent?.children.Remove(go.transform);
		}
	}
}
