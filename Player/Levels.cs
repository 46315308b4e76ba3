// The scenes, prefabs and placeholder art, built in code: only the components and field values the scripts use.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the player's content in code: Register fills the static art and prefab fields once, then
/// registers four level builders that create scene objects and hand them those shared assets.
/// </summary>
public static class Levels
{
	/// <summary>
	/// A material's index is its identity: NewMaterial picks properties and MaterialInfos picks
	/// editing flags by the same 0..6 index, so reordering this list changes both.
	/// </summary>
	static readonly string[] materialNames = { "Plain", "Glossy", "Metal", "Glass", "Wood", "Marble", "Chrome" };
	static readonly string[] fontNames = { "Sans", "Serif" };
	/// <summary>
	/// Each style after the first starts with a space, so appending it gives "Sans Bold", while
	/// index 0 leaves plain "Sans".
	/// </summary>
	static readonly string[] styleNames = { "", " Bold", " Italic", " Bold Italic" };
	/// <summary>
	/// The second set holds separate copies with the same properties, named with a trailing 2; the
	/// Line prefab takes materials2[1] as its second slot.
	/// </summary>
	static Material[] materials, materials2;
	static Cubemap[] cubemaps;
	static Texture2D watermark;
	static FontPack[] fonts;
	static GameObject bar, slice, line, text, sphere, capturer;
	static GameObject[] floors;

	public static void Register(bool appStore)
	{
		// an installed program has its data folder (where the update is written)
		System.IO.Directory.CreateDirectory(Application.dataPath);
		// Art has to exist first, because MakePrefabs reads the materials arrays to fill the
		// prefabs' renderer slots.
		MakeArt();
		MakePrefabs();
		EngineHost.RegisterLevel("Intro", () => Intro(appStore));
		EngineHost.RegisterLevel("Editor", Editor);
		EngineHost.RegisterLevel("Instructions", () => Simple<GUIInstructions>("Instructions"));
		// The assignment is the lambda's value; it sets VideoLogo on the GUIAbout that Simple
		// returns.
		EngineHost.RegisterLevel("About", () => Simple<GUIAbout>("About").VideoLogo = new MovieTexture("logo", 4));
	}

	static void MakeArt()
	{
		materials = new Material[7];
		materials2 = new Material[7];
		for (int i = 0; i < 7; i++)
		{
			materials[i] = NewMaterial(materialNames[i], i);
			materials2[i] = NewMaterial(materialNames[i] + "2", i);
		}
		cubemaps = new Cubemap[] { new Cubemap("Sky"), new Cubemap("Studio"), new Cubemap("Sunset") };
		watermark = Texture("watermark", 256, 64);
		fonts = new FontPack[8];
		for (int i = 0; i < 8; i++)
		{
			// Index i takes fontNames[i / 4] and styleNames[i % 4]: 0..3 are Sans, 4..7 Serif, so
			// fonts[6] is "Serif Italic".
			string name = fontNames[i / 4] + styleNames[i % 4];
			fonts[i] = new FontPack();
			fonts[i].mFont = new CCFont();
			fonts[i].mFont.name = name;
			fonts[i].atlasText = Texture(name + " atlas", 64, 64);
			fonts[i].distanceMap = Texture(name + " distance map", 64, 64);
		}
	}

	// [0] is the plain material: no reflection, no metal. The others add reflection and metal, and some a
	// Fresnel power (changeReflection2), a bump map (changeTiling) or a cube map.
	static Material NewMaterial(string name, int i)
	{
		// One entry per index, so i must be 0..6: for example 3 (Glass) adds _FrezPow and _Cube, 4
		// (Wood) only _BumpMap.
		string extra = new string[] { "", "_Cube", "_Cube", "_FrezPow _Cube", "_BumpMap", "_BumpMap _Cube", "_Cube" }[i];
		// Worked case i 4: the first four names plus _Reflection _Metalics _BumpMap, seven
		// property names in all; i 0 keeps only the first four.
		string props = "_Color _MainTex _SpecColor _Shininess" + (i > 0 ? " _Reflection _Metalics " + extra : "");
		Material m = new Material(name, props.Trim().Split(' '));
		m.color = Color.white;
		m.SetColor("_SpecColor", new Color(0.5f, 0.5f, 0.5f, 1));
		m.SetFloat("_Shininess", 0.7f);
		if (i > 0)
		{
			m.SetFloat("_Reflection", 0.2f);
			// Metal (2) and Chrome (6) get 0.8, every other non-plain material 0.2.
			m.SetFloat("_Metalics", i == 2 || i == 6 ? 0.8f : 0.2f);
		}
		if (i == 3)
			m.SetFloat("_FrezPow", 0.2f);
		return m;
	}

	/// <summary>
	/// The flags follow NewMaterial: changeCubemap is off for 0 and 4, the two without _Cube;
	/// changeReflection2 is on only for 3, which has _FrezPow; changeTiling is on for 4 and 5,
	/// which have _BumpMap.
	/// </summary>
	static MaterialInfo[] MaterialInfos()
	{
		Color[] palette = { new Color(0.9f, 0.2f, 0.2f, 1), new Color(0.95f, 0.6f, 0.1f, 1), new Color(0.95f, 0.9f, 0.2f, 1), new Color(0.2f, 0.7f, 0.3f, 1), new Color(0.2f, 0.4f, 0.9f, 1) };
		Color[] greys = { new Color(0.9f, 0.9f, 0.9f, 1), new Color(0.7f, 0.7f, 0.75f, 1), new Color(0.5f, 0.5f, 0.55f, 1), new Color(0.8f, 0.7f, 0.5f, 1), new Color(0.6f, 0.6f, 0.8f, 1) };
		MaterialInfo[] infos = new MaterialInfo[7];
		for (int i = 0; i < 7; i++)
		{
			MaterialInfo m = new MaterialInfo();
			m.changeColor = i != 6;
			m.changeColorAlpha = i == 1 || i == 3;
			m.changeSpecColor = i == 0 || i == 1 || i == 6;
			m.changeShininess = i != 6;
			m.changeReflection = i != 0 && i != 4;
			m.changemetalics = i == 1 || i == 2 || i == 6;
			m.changeReflection2 = i == 3;
			m.changeTiling = i == 4 || i == 5;
			m.changeCubemap = i != 0 && i != 4;
			// Clone gives each info its own array, so changing one material's colour choices
			// leaves the others alone; Chrome (6) gets the greys.
			m.availableColors = (Color[])(i == 6 ? greys : palette).Clone();
			infos[i] = m;
		}
		return infos;
	}

	static Texture2D Texture(string name, int width, int height)
	{
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	static Mesh Box(Vector3 size)
	{
		Vector3[] v = new Vector3[8];
		// Bit 0 of i picks the x side, bit 1 the y side and bit 2 the z side, a set bit meaning
		// the positive half: corner 5 (101) is (+x/2, -y/2, +z/2), so the box is centred on the
		// origin.
		for (int i = 0; i < 8; i++)
			v[i] = new Vector3(((i & 1) - 0.5f) * size.x, ((i >> 1 & 1) - 0.5f) * size.y, ((i >> 2 & 1) - 0.5f) * size.z);
		Mesh mesh = new Mesh();
		mesh.vertices = v;
		// Six faces of two triangles each, 36 indices into the eight shared corners.
		mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		mesh.RecalculateNormals();
		return mesh;
	}

	// A prefab with a mesh filter (and mesh), a renderer with the given material slots and, when asked, a collider.
	static GameObject Prefab(string name, string tag, Mesh mesh, bool collider, params Material[] slots)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		go.tag = tag;
		// Bar, slice and line pass a null mesh, which their scripts fill later;
		// PiePiece.MakePiece, for one, sets both the filter mesh and the collider's sharedMesh.
		go.AddComponent<MeshFilter>().mesh = mesh;
		go.AddComponent<MeshRenderer>().materials = slots;
		if (collider)
			go.AddComponent<MeshCollider>().sharedMesh = mesh;
		return go;
	}

	/// <summary>
	/// Each chart-piece prefab also gets a GraphPiece; the text prefab has no collider, and its
	/// FieldController goes through Fill so its public skin and style fields are not left null.
	/// </summary>
	static void MakePrefabs()
	{
		bar = Prefab("Bar", "Bar", null, true, materials[1]);
		bar.AddComponent<BarPiece>();
		bar.AddComponent<GraphPiece>();
		slice = Prefab("PiePiece", "PiePiece", null, true, materials[1]);
		slice.AddComponent<PiePiece>();
		slice.AddComponent<GraphPiece>();
		line = Prefab("Line", "LineDraw", null, true, materials[1], materials2[1]);
		line.AddComponent<LineDrawer>();
		line.AddComponent<GraphPiece>();
		text = Prefab("Text", "TextField", null, false, new Material("Text", "_Color", "_MainTex"));
		text.AddComponent<CCText>();
		Fill(text.AddComponent<FieldController>());
		sphere = Prefab("Sphere", "Spheres", Box(Vector3.one), true, materials[1]);
		sphere.AddComponent<SphereControl>();
		floors = new GameObject[2];
		// Both floors are flat 40 by 0.01 by 40 boxes without colliders; only the second one's
		// material has _Reflection.
		floors[0] = Prefab("Shadows", "Untagged", Box(new Vector3(40, 0.01f, 40)), false, new Material("Shadows", "_Color", "_MainTex"));
		floors[1] = Prefab("Reflections", "Untagged", Box(new Vector3(40, 0.01f, 40)), false, new Material("Reflections", "_Color", "_MainTex", "_Reflection"));
		capturer = EngineHost.CreatePrefab("MacCapturer");
		capturer.AddComponent<UnityCapture>();
	}

	// Unity never leaves a serialized skin or style empty: every GUISkin, GUIStyle and GUIStyle[] field
	// the scene left unset gets a blank one named after the field (arrays: four entries).
	static T Fill<T>(T c) where T : Component
	{
		// Only public instance fields are looked at, so private fields stay as they are.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// A field that already holds something, from an initializer or the caller, is left
			// alone.
			if (f.GetValue(c) != null)
				continue;
			if (f.FieldType == typeof(GUISkin))
				f.SetValue(c, new GUISkin { name = f.Name });
			else if (f.FieldType == typeof(GUIStyle))
				f.SetValue(c, new GUIStyle { name = f.Name });
			else if (f.FieldType == typeof(GUIStyle[]))
			{
				GUIStyle[] styles = new GUIStyle[4];
				// Entries are named after the field plus 0..3, so a field named tabs gets tabs0 to
				// tabs3.
				for (int i = 0; i < 4; i++)
					styles[i] = new GUIStyle { name = f.Name + i };
				f.SetValue(c, styles);
			}
		}
		return c;
	}

	static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static Camera MainCamera(Color background)
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		Camera c = go.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 5;
		c.backgroundColor = background;
		return c;
	}

	/// <summary>
	/// Outside the app-store build the intro is PlayIntroSound alone, and the method returns early;
	/// the app-store build shows IntroScreen and adds the receipt check object.
	/// </summary>
	static void Intro(bool appStore)
	{
		MainCamera(Color.black);
		GameObject intro = new GameObject("Intro");
		intro.AddComponent<AudioSource>().clipLength = 3;
		MovieTexture movie = new MovieTexture("intro", 3);
		if (!appStore)
		{
			Fill(intro.AddComponent<PlayIntroSound>()).MyVideoTexture = movie;
			return;
		}
		intro.AddComponent<IntroScreen>().MyVideoTexture = movie;
		GameObject check = new GameObject("Validator");
		check.AddComponent<GUIText>();
		// ExitReceiver shares the Validator's object because SendMessage reaches only the
		// components of the object it is sent to.
		check.AddComponent<ExitReceiver>();
		check.AddComponent<Validator>();
	}

	/// <summary>
	/// A plain level: a camera, the named component with its styles filled, and a Navigation
	/// object; the first component is returned so the caller can set more on it.
	/// </summary>
	static T Simple<T>(string name) where T : Component
	{
		MainCamera(new Color(0.3f, 0.3f, 0.35f, 1));
		T c = Fill(Add<T>(name));
		Fill(Add<GUINavegation>("Navigation"));
		return c;
	}

	static void Editor()
	{
		GameObject pivot = new GameObject("Pivot");
		Camera camera = MainCamera(new Color(0.2f, 0.25f, 0.35f, 1));
		camera.transform.position = new Vector3(0, 3.5f, -70);
		CameraControl control = Fill(camera.gameObject.AddComponent<CameraControl>());
		control.target = pivot.transform;
		control.distance = 5;
		control.constDegrees = 30;
		control.camSpeed = 3;
		control.macCapturer = capturer;
		control.watermark = watermark;
		Light light = Add<Light>("Light");
		light.transform.rotation = Quaternion.Euler(50, -30, 0);
		light.color = Color.white;
		light.intensity = 0.5f;

		// The graph gets the shared art; its material lists and info list all use the same 0..6
		// indices.
		GUIGraph graph = Fill(Add<GUIGraph>("Charter"));
		graph.materialList = materials;
		graph.materialList2 = materials2;
		graph.materialInfoList = MaterialInfos();
		graph.cubemapList = cubemaps;
		graph.textPlane = text;
		graph.matSphere = sphere;
		graph.basePlanes = floors;
		graph.sceneLight = light;
		Fill(Add<GUITable>("Table")).graphChart = graph;

		// The pie and line charts clear the shared pivot (the camera target) when the chart type changes and raise it a
		// frame later; the bar chart raises it at once, so it must update after them.
		PieChart pie = Add<PieChart>("PieChart");
		pie.piePiece = slice;
		pie.pivot = pivot.transform;
		pie.graphChart = graph;
		LineChart lines = Add<LineChart>("LineChart");
		lines.refLine = line;
		lines.pivot = pivot.transform;
		lines.graphChart = graph;
		BarChart bars = Add<BarChart>("BarChart");
		bars.barRef = bar;
		bars.pivot = pivot.transform;
		bars.graphChart = graph;

		graph.fontDepo = Add<FontDepo>("FontDepo");
		graph.fontDepo.fonts = fonts;
		Fill(Add<GUINavegation>("Navigation"));
	}
}

// The receiver of the receipt check's SendMessage("ExitMe", 173): ends the player with that code.
public class ExitReceiver : MonoBehaviour
{
	public void ExitMe(int code)
	{
		// The code is stored before quitting because Program.Main returns EngineHost.ExitCode once
		// the command loop ends.
		EngineHost.ExitCode = code;
		Application.Quit();
	}
}
