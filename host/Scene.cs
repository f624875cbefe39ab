// The host's part (what the engine does when it loads the main scene), since no scene file is
// written: one GameObject per manager component (each one the scene holds, whether the program
// reaches it through its fields or through its camera), every reference a scene would fill given a
// blank object of the field's type (or that one manager), and the indexed data sized as the code
// indexes it. Then Awake/OnEnable run, as on a load.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	// Components that a scene holds once; a field of one of these types points at that one.
	static readonly Type[] Managers =
	{
		typeof(TouchManager), typeof(AudioManager), typeof(SaveAudio), typeof(hb), typeof(DatabaseAccess), typeof(writePDF),
		typeof(AlertManager), typeof(KeyboardEntryManager), typeof(KeyboardEntryManagerTest), typeof(OptionsManager),
		typeof(SocialManager), typeof(HelpManager), typeof(ManageLoaderStrips), typeof(FileLoadCameraScript),
		typeof(URLEntryManager), typeof(URLHandler), typeof(WelcomeManager), typeof(PianoManager), typeof(PlayerCameraScript),
		typeof(HandleTurn), typeof(SelectionPlaneController), typeof(StripCameraManager), typeof(FontManager),
	};

	// The object names the code finds by name.
	static readonly Dictionary<Type, string> ObjectNames = new Dictionary<Type, string>
	{
		{ typeof(TouchManager), "--TouchManager" }, { typeof(FontManager), "__FontManager" },
	};

	// Dialog managers sit on their dialog's camera; a camera field's key names the camera it shares.
	static readonly Dictionary<Type, string> CameraOf = new Dictionary<Type, string>
	{
		{ typeof(AlertManager), "alertCamera" }, { typeof(KeyboardEntryManager), "keyboardEntryCamera" },
		{ typeof(KeyboardEntryManagerTest), "licenceCamera" }, { typeof(OptionsManager), "optionsCamera" },
		{ typeof(SocialManager), "sharingCamera" }, { typeof(HelpManager), "helpCamera" },
		{ typeof(FileLoadCameraScript), "loadingCamera" }, { typeof(URLEntryManager), "urlCamera" },
		{ typeof(WelcomeManager), "welcomeCamera" }, { typeof(PlayerCameraScript), "playerCamera" },
		{ typeof(StripCameraManager), "stripCamera" },
	};
	static readonly Dictionary<string, string> CameraKeys = new Dictionary<string, string>
	{
		{ "KeyboardEntryManager.alertCamera", "keyboardEntryCamera" }, { "KeyboardEntryManagerTest.alertCamera", "licenceCamera" },
		{ "URLEntryManager.alertCamera", "urlCamera" }, { "URLHandler.keycamera", "urlCamera" },
		{ "SocialManager.socialCamera", "sharingCamera" }, { "FileLoadCameraScript.loadCamera", "loadingCamera" },
		{ "PlayerCameraScript.loadCamera", "playerCamera" }, { "WelcomeManager.CameraThatIsMe", "welcomeCamera" },
		{ "PianoManager.whichCamera", "pianoCamera" }, { "StripCameraManager.cam", "stripCamera" },
	};
	// References a scene points at the TouchManager's object of the named field: one playhead.
	static readonly Dictionary<string, string> SharedObjects = new Dictionary<string, string> { { "AudioManager.timeLine", "timeLineTarget" } };
	// Transform fields that hold a manager's own object (the code asks it for that manager).
	static readonly Dictionary<string, Type> ManagerObjects = new Dictionary<string, Type> { { "TouchManager.saveaud", typeof(SaveAudio) } };
	static readonly Dictionary<string, string> ObjectNamesOfCameras = new Dictionary<string, string> { { "helpCamera", "HelpCamera" } };

	// Indexed data: the size the code indexes (rows and clips by pitch: 0-25, 0-34, 0-29 per strip size).
	static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>
	{
		{ "pitchNodesArray15", 26 }, { "pitchNodesArray20", 35 }, { "pitchNodesArray30", 30 },
		{ "aclips15", 26 }, { "aclips20", 35 }, { "aclips30", 30 },
		{ "flyOuts", 3 }, { "flyOuts_phone", 3 }, { "stripLoadButtons", 7 }, { "stripPreviewButtons", 7 },
		{ "bgColor", 5 }, { "stripColor", 5 }, { "timeLines", 4 }, { "colorEdges", 5 },
		{ "circleTex", 12 }, { "circleTexHole", 12 },   // the hole image the strip export stamps centred on a note (offset 6)
		{ "stripRotatorList", 7 }, { "stripBlankList", 7 }, { "stripNoteHoldersList", 7 }, { "stripPositionTestList", 7 },
		{ "stripTitleList", 7 }, { "stripDateList", 7 }, { "stripGrid15", 7 }, { "stripGrid20", 7 }, { "stripGrid30", 7 },
		{ "loadedFilenameList", 7 }, { "stripFilenameIndices", 7 }, { "loadScripts", 7 }, { "deleteScripts", 7 }, { "previewScripts", 7 },
		{ "tutorialSteps", 14 }, { "tutorialStepsSmall", 14 }, { "shadowMain", 4 }, { "tines", 26 },
	};
	// Prefabs are assets, not scene objects; these carry the components their copies are asked for.
	static readonly Dictionary<string, Type[]> PrefabParts = new Dictionary<string, Type[]>
	{
		{ "whiteKeyPrefab", new[] { typeof(PianoKeyData), typeof(BoxCollider) } }, { "blackKeyPrefab", new[] { typeof(PianoKeyData), typeof(BoxCollider) } },
	};
	// The toolbar buttons carry the ButtonConnection that Start binds to each UIButton.
	static readonly System.Text.RegularExpressions.Regex ToolbarButton =
		new System.Text.RegularExpressions.Regex("^TouchManager\\.([A-Za-z]+Button|ScrubBar|TempoSpinner|ExtendStrip|ReduceStrip|PianoMode)(_phone)?$");

	static Dictionary<Type, Component> managers;
	static Dictionary<string, Camera> cameras;
	static List<Component> toFill;

	/// Builds the scene and runs Awake/OnEnable; returns the TouchManager.
	public static TouchManager Load(string stripServerUrl)
	{
		Engine.Reset();
		PlayerPrefs.Reload();
		managers = new Dictionary<Type, Component>();
		cameras = new Dictionary<string, Camera>();
		toFill = new List<Component>();
		Engine.BeginLoad();
		Component root = Manager(typeof(TouchManager));
		foreach (Type t in Managers) Manager(t);
		for (int i = 0; i < toFill.Count; i++) Fill(toFill[i]);
		((DatabaseAccess)Manager(typeof(DatabaseAccess))).serverURL = stripServerUrl;
		Engine.EndLoad();
		return (TouchManager)root;
	}

	static Component Manager(Type type)
	{
		Component c;
		if (managers.TryGetValue(type, out c)) return c;
		string cam;
		GameObject go;
		if (type == typeof(SaveAudio) || type == typeof(AudioManager)) go = AudioObject();
		else if (CameraOf.TryGetValue(type, out cam)) go = CameraFor(cam).gameObject;
		else go = new GameObject(ObjectNames.TryGetValue(type, out cam) ? cam : type.Name);
		Visible(go);
		c = go.AddComponent(type);
		managers[type] = c;
		toFill.Add(c);
		return c;
	}

	// AudioManager, SaveAudio and the AudioListener share one object, as the audio filters need.
	static GameObject AudioObject()
	{
		AudioListener l = (AudioListener)UnityEngine.Object.FindObjectOfType(typeof(AudioListener));
		if (l != null) return l.gameObject;
		GameObject go = new GameObject("AudioManager");
		go.AddComponent<AudioListener>();
		return go;
	}

	static Camera CameraFor(string key)
	{
		Camera c;
		if (cameras.TryGetValue(key, out c)) return c;
		string name;
		GameObject go = new GameObject(ObjectNamesOfCameras.TryGetValue(key, out name) ? name : key);
		c = go.AddComponent<Camera>();
		go.transform.position = new Vector3(0, 0, -10);
		if (key == "myCamera") go.tag = "MainCamera"; // the editor's view is the scene's main camera
		cameras[key] = c;
		return c;
	}

	static void Fill(Component owner)
	{
		for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
			{
				if (f.IsStatic || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
				Type ft = f.FieldType;
				int size;
				if (ft.IsArray && ft.GetElementType().IsValueType && Sizes.TryGetValue(f.Name, out size) && ((Array)f.GetValue(owner)).Length == 0)
					f.SetValue(owner, Array.CreateInstance(ft.GetElementType(), size));
				else if (ft == typeof(string[]) && Sizes.TryGetValue(f.Name, out size) && ((Array)f.GetValue(owner)).Length == 0)
					f.SetValue(owner, Enumerable.Repeat("", size).ToArray());
				else if (ft.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()))
				{
					Array a = (Array)f.GetValue(owner);
					int n;
					if ((a == null || a.Length == 0) && Sizes.TryGetValue(f.Name, out n))
					{
						a = Array.CreateInstance(ft.GetElementType(), n);
						for (int i = 0; i < n; i++) a.SetValue(Blank(owner, f.Name + i, ft.GetElementType()), i);
						f.SetValue(owner, a);
					}
				}
				else if (typeof(UnityEngine.Object).IsAssignableFrom(ft) && !(f.GetValue(owner) as UnityEngine.Object))
					f.SetValue(owner, Blank(owner, f.Name, ft));
			}
	}

	// Scene objects are meshes: a four-vertex quad and its renderer.
	static void Visible(GameObject go)
	{
		if (go.GetComponent<MeshFilter>() != null) return;
		go.AddComponent<MeshFilter>().mesh = Mesh.Quad();
		go.AddComponent<MeshRenderer>();
	}

	// A blank object of the field's type, on its own holder object, as a scene would give it.
	static UnityEngine.Object Blank(Component owner, string field, Type type)
	{
		if (Managers.Contains(type)) return Manager(type);
		string shared;
		if (SharedObjects.TryGetValue(owner.GetType().Name + "." + field, out shared))
			return (UnityEngine.Object)typeof(TouchManager).GetField(shared).GetValue(Manager(typeof(TouchManager)));
		Type m;
		if (ManagerObjects.TryGetValue(owner.GetType().Name + "." + field, out m)) return Manager(m).transform;
		if (type == typeof(Camera))
		{
			string key;
			return CameraFor(CameraKeys.TryGetValue(owner.GetType().Name + "." + field, out key) ? key : field);
		}
		if (type == typeof(AudioListener)) return AudioObject().GetComponent<AudioListener>();
		if (type == typeof(Material)) return new Material((Shader)null) { name = field };
		if (type == typeof(Mesh)) return Mesh.Quad();
		if (type == typeof(Font)) return new Font { name = field };
		if (type == typeof(TextAsset)) return new TextAsset("") { name = field };
		if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(Sizes.GetValueOrDefault(field, 64), Sizes.GetValueOrDefault(field, 64)) { name = field };
		if (type == typeof(AudioClip)) return AudioClip.Create(field, 4410, 1, 44100, false, false);
		if (type == typeof(Shader)) return Shader.Find(field);
		GameObject holder = new GameObject(owner.GetType().Name + "." + field);
		GameObject go = new GameObject(field);
		go.transform.SetParent(holder.transform, false);
		if (type == typeof(TextMesh)) go.AddComponent<TextMesh>();
		Visible(go);
		if (ToolbarButton.IsMatch(holder.name)) go.AddComponent<ButtonConnection>();
		if (field.EndsWith("Prefab"))
		{
			Type[] parts;
			if (PrefabParts.TryGetValue(field, out parts))
				foreach (Type p in parts) go.AddComponent(p);
			GameObject label = new GameObject("label");
			label.transform.SetParent(go.transform, false);
			label.AddComponent<TextMesh>();
			Visible(label);
			go.transform.SetParent(null);
			Engine.MakeAsset(go);
			UnityEngine.Object.Destroy(holder);
		}
		if (type == typeof(GameObject)) return go;
		if (type == typeof(Transform)) return go.transform;
		if (typeof(Renderer).IsAssignableFrom(type) || type == typeof(MeshFilter) || type == typeof(TextMesh)) return go.GetComponent(type);
		if (type == typeof(Collider)) type = typeof(BoxCollider);
		Component c = go.AddComponent(type);
		if (type.Assembly == typeof(TouchManager).Assembly) toFill.Add(c);
		return c;
	}
}
