// The engine's scenes, built in code: the four scenes that the scripts load by name, each with the
// scripts it holds and only the objects, tags, names, prefab arrays and values that the scripts look
// up or bind. Every other reference a script holds gets a blank placeholder, as missing art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each builder makes its top-level objects through Root, which records them in built. Finish then
/// fills the scripts under exactly those objects, while prefabs are filled in Prefab.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The garage and the race both make this many car prefabs, so carIndex runs from 0 to 12 in
	/// each.
	/// </summary>
	public const int CarCount = 13;
	static readonly List<GameObject> built = new List<GameObject>();

	/// <summary>Registers the four scenes with the engine stand-in.</summary>
	public static void Register()
	{
		// PlayerLoop runs these inside Build, so no script in the scene gets Awake or OnEnable
		// until Finish has filled its empty references.
		PlayerLoop.RegisterScene("GarageScene", () => Finish(Garage));
		PlayerLoop.RegisterScene("GarageSceneLoading", () => Finish(GarageLoading));
		PlayerLoop.RegisterScene("GameSceneLoading", () => Finish(GameLoading));
		PlayerLoop.RegisterScene("GameScene", () => Finish(Game));
	}

	static void Finish(Action build)
	{
		// The list is cleared first so the roots of the previous scene are not walked again.
		built.Clear();
		build();
		// Including inactive objects reaches the menus, which Menu creates inactive.
		foreach (GameObject go in built.ToList())
			foreach (MonoBehaviour script in go.GetComponentsInChildren<MonoBehaviour>(true))
				FillPlaceholders(script);
	}

	/// <summary>A blank placeholder for every serialised reference the scene left empty.</summary>
	static void FillPlaceholders(MonoBehaviour script)
	{
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// The implicit bool treats a destroyed object as empty, so it gets replaced. A
			// non-null value of another kind, such as the empty strings and arrays from
			// PlayerLoop.FillSerializedFields, falls through; Placeholder returns null for it, so
			// it stays.
			if (f.GetValue(script) is UnityEngine.Object && (UnityEngine.Object)f.GetValue(script)) continue;
			// Fields ending in Prefab, and currentPlayerCar, keep what the builder set, or null,
			// rather than getting a blank child.
			if (f.Name.EndsWith("Prefab") || f.Name == "currentPlayerCar") continue;
			object value = Placeholder(f.FieldType, f.Name, script.transform);
			if (value != null) f.SetValue(script, value);
		}
	}

	/// <summary>
	/// Each value is named after its field. A MeshFilter field called wheel becomes a child named
	/// wheel under the script's object, with a MeshFilter added. A MeshRenderer field reuses the
	/// renderer that Child already made. Strings, numbers and arrays give null and are left as they
	/// are.
	/// </summary>
	static object Placeholder(Type type, string name, Transform parent)
	{
		if (type == typeof(Material)) return new Material { name = name };
		if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D { name = name };
		if (type == typeof(AudioClip)) return new AudioClip { name = name };
		if (type == typeof(GUISkin)) return new GUISkin { name = name };
		if (type == typeof(GameObject)) return Child(name, parent).gameObject;
		if (type == typeof(Transform)) return Child(name, parent);
		if (typeof(Component).IsAssignableFrom(type))
		{
			Transform child = Child(name, parent);
			return child.gameObject.GetComponent(type) ?? child.gameObject.AddComponent(type);
		}
		return null;
	}

	/// <summary>A child object with a blank mesh renderer, the placeholder for missing art.</summary>
	public static Transform Child(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		// The object is parented before its position is set, so zero means the parent's origin.
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = name };
		// Deactivation comes after the renderer is added; a script added later to an inactive
		// child does not wake until the child is activated.
		if (!active) go.SetActive(false);
		return go.transform;
	}

	static GameObject Root(string name, string tag = "Untagged")
	{
		GameObject go = new GameObject(name) { tag = tag };
		built.Add(go);
		return go;
	}

	/// <summary>
	/// Because the menu object is inactive, its script gets neither Awake nor OnEnable until
	/// something activates it.
	/// </summary>
	static T Menu<T>(Transform parent) where T : BaseMenuControl
	{
		GameObject go = Child(typeof(T).Name, parent, false).gameObject;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Empty references are filled here, before MakePrefab takes the object out of the scene,
	/// because Finish walks only scene roots. A prefab's scripts never wake; Instantiate copies
	/// them and repoints the blank children at the copy's own.
	/// </summary>
	static GameObject Prefab(string name, string tag, Action<GameObject> build)
	{
		GameObject go = new GameObject(name) { tag = tag };
		build(go);
		foreach (MonoBehaviour script in go.GetComponentsInChildren<MonoBehaviour>(true)) FillPlaceholders(script);
		return PlayerLoop.MakePrefab(go);
	}

	static void Once<T>(string name) where T : MonoBehaviour
	{
		// Kept across loads (DontDestroyOnLoad): made only the first time.
		if (GameObject.Find(name) == null) Root(name).AddComponent<T>();
	}

	static void Lamp(GameObject car, bool active = true)
	{
		Transform lamp = Child("policeLamp", car.transform, active);
		lamp.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material { name = "policeLampLeftMat" }, new Material { name = "policeLampRightMat" } };
		PoliceSirenControl siren = lamp.gameObject.AddComponent<PoliceSirenControl>();
		siren.redLight = Child("redLight", lamp).gameObject;
		siren.blueLight = Child("blueLight", lamp).gameObject;
	}

	// ---- GarageScene ----
	static void Garage()
	{
		// Both objects are kept across loads, so a later garage load does not duplicate them;
		// every other root is rebuilt on each load.
		Once<ADListener>("ADListener");
		Once<MultiPlayerHelper>("MultiPlayerHelper");
		Root("Gh").AddComponent<Gh>();
		Root("GameData").AddComponent<GameData>();
		Root("GooglePlusHelper").AddComponent<GooglePlusHelper>();

		Transform carStand = Root("CarStand", "carStand").transform;
		GameObject cam = Root("Main Camera", "MainCamera");
		cam.AddComponent<Camera>();
		GarageCameraControl garageCamera = cam.AddComponent<GarageCameraControl>();
		garageCamera.carStand = carStand;
		garageCamera.carCreationPoint = Child("carCreationPoint", carStand);
		// There are seven camera positions and seven look targets, each a top-level object.
		// Position i is at (-4 + i, 2, -8) and target i at (0, 1, i), so i = 3 gives (-1, 2, -8)
		// and (0, 1, 3).
		garageCamera.targetPositions = Enumerable.Range(0, 7).Select(i => Point("cameraPosition" + i, new Vector3(-4f + i, 2f, -8f))).ToArray();
		garageCamera.targetRotations = Enumerable.Range(0, 7).Select(i => Point("cameraTarget" + i, new Vector3(0f, 1f, i))).ToArray();
		// Thirteen garage cars, GarageCar1 to GarageCar13, are tagged Player and given carIndex 0
		// to 12.
		garageCamera.playerCars = Enumerable.Range(0, CarCount).Select(i => Prefab("GarageCar" + (i + 1), "Player", car =>
		{
			PlayerCarGuiControl gui = car.AddComponent<PlayerCarGuiControl>();
			gui.carIndex = i;
			Lamp(car, false);
			// The lamp is the only child made on a garage car, so GetChild(0) returns that lamp.
			gui.policeLamp = car.transform.GetChild(0).gameObject;
		})).ToArray();

		GameObject logic = Root("GarageGameLogics");
		logic.AddComponent<AudioSource>();
		GarageGameLogics logics = logic.AddComponent<GarageGameLogics>();
		// The eight menus are inactive children of GarageGameLogics, so their scripts wake only
		// once activated.
		logics.mainMenu = Menu<MainMenu>(logic.transform).gameObject;
		logics.selectCar = Menu<SelectCar>(logic.transform).gameObject;
		logics.selectWheel = Menu<SelectCarWheel>(logic.transform).gameObject;
		logics.selectColor = Menu<SelectCarColor>(logic.transform).gameObject;
		logics.upgrades = Menu<UpgradeCar>(logic.transform).gameObject;
		logics.selectGameMode = Menu<SelectGameMode>(logic.transform).gameObject;
		logics.selectPlace = Menu<SelectPlace>(logic.transform).gameObject;
		logics.settingsMenu = Menu<SettingsMenu>(logic.transform).gameObject;

		GameObject garage = Root("GarageBuilder");
		GarageBuilder builder = garage.AddComponent<GarageBuilder>();
		// Twelve walls are found by field name through reflection. racerWall1 to 6 lie along z = 0
		// and copWall1 to 6 along z = 20, each at x = 2i, so copWall3 sits at (6, 0, 20).
		// GarageBuilder needs a public field for every name, or GetField returns null and SetValue
		// throws.
		foreach (string side in new[] { "racer", "cop" })
			for (int i = 1; i <= 6; i++)
			{
				Transform wall = Child(side + "Wall" + i, garage.transform);
				wall.localPosition = new Vector3(i * 2f, 0f, side == "cop" ? 20f : 0f);
				typeof(GarageBuilder).GetField(side + "Wall" + i).SetValue(builder, wall);
			}
		builder.racerBuilding = Child("racerBuilding", garage.transform).gameObject;
		builder.copBuilding = Child("copBuilding", garage.transform).gameObject;
		Root("Fan").AddComponent<FanControl>();
		Root("Mill").AddComponent<RotateMill>();
	}

	static Transform Point(string name, Vector3 position)
	{
		Transform t = Root(name).transform;
		t.position = position;
		return t;
	}

	// ---- the loading scenes ----
	static void GarageLoading()
	{
		// A non-additive load destroys everything not kept across loads, so each scene makes its
		// own Gh.
		Root("Gh").AddComponent<Gh>();
		Root("GarageSceneLoading").AddComponent<GarageSceneLoading>();
	}

	static void GameLoading()
	{
		Root("Gh").AddComponent<Gh>();
		GameObject go = Root("GameSceneLoading");
		GameSceneLoading loading = go.AddComponent<GameSceneLoading>();
		// The four GUIText fields are set by name, each text on its own child of the loading
		// object.
		foreach (string text in new[] { "loadingText", "tipTitleText", "tipText", "missionText" })
			typeof(GameSceneLoading).GetField(text).SetValue(loading, Child(text, go.transform).gameObject.AddComponent<GUIText>());
		loading.tipTexts = new[] { "Near miss cars above high speed to earn bonus credits.", "Upgrade your car in the garage." };
		// There is one texture per location, three in all, like the three road sets the game scene
		// builds.
		loading.locationTextures = new Texture[] { new Texture2D { name = "location1" }, new Texture2D { name = "location2" }, new Texture2D { name = "location3" } };
	}

	// ---- GameScene ----
	static void Game()
	{
		Root("Gh").AddComponent<Gh>();
		InGameStatics statics = Root("InGameStatics").AddComponent<InGameStatics>();
		statics.scoreTimeOut = 1f;
		statics.comboTimeOut = 3f;
		Root("LogOutput").AddComponent<LogOutputControl>();

		// These prefabs are shared: all cars, police and rivals use the one explosion, and
		// CameraControl and VehicleGenerator both get the same avatarInfo.
		GameObject flyingScore = Prefab("FlyingScoreText", "misc", go => { go.AddComponent<EasyFontTextMesh>(); go.AddComponent<FlyingScoreText>(); });
		GameObject explosion = Prefab("Explosion", "misc", go => go.AddComponent<AutoKillControl>());
		GameObject avatarInfo = Prefab("AvatarInfo", "misc", go => go.AddComponent<AvatarInfoControl>());
		GameObject healthBar = Prefab("HealthBar", "misc", go => go.AddComponent<HealthBarControl>());

		GameObject cam = Root("Main Camera", "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		cam.AddComponent<MotionBlur>();
		cam.AddComponent<Vignetting>();
		CameraControl control = cam.AddComponent<CameraControl>();
		control.playerCarPrefab = Enumerable.Range(0, CarCount).Select(i => Car("PlayerCar" + (i + 1), i, flyingScore, explosion)).ToArray();
		// The back camera's control points at the Camera on its own prefab, and Instantiate maps
		// that reference to the copy's Camera.
		control.backCamPrefab = Prefab("BackCamera", "misc", go => go.AddComponent<InvertCameraControl>().camera = go.AddComponent<Camera>());
		control.avatarInfoPrefab = avatarInfo;
		control.healthBarPrefab = healthBar;
		control.sunLightColor1 = control.sunLightRoadColor1 = Color.white;
		control.sunLightColor2 = control.sunLightRoadColor2 = new Color(0.5f, 0.5f, 0.6f);
		// The glare and the sun shafts face the sun, a fixed direction, not the camera.
		control.camSunEffect = Root("camSunEffect");
		control.camSunEffect.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "sunShaft" };
		control.camSunEffect.AddComponent<SunShaftEffect>();
		control.sunEffect = Root("sunEffect");
		control.sunEffect.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "lensGlare" };
		control.sunEffect.AddComponent<LensEffectControl>();
		// Both effect objects share one rotation: -10 degrees about x and 30 about y.
		control.camSunEffect.transform.rotation = control.sunEffect.transform.rotation = Quaternion.Euler(-10f, 30f, 0f);
		GroundGenerator ground = cam.AddComponent<GroundGenerator>();
		ground.location1placesPrefab = Roads("Highway");
		ground.location2placesPrefab = Roads("Coast");
		ground.location3placesPrefab = Roads("Storm");

		GameObject generatorObject = Root("VehicleGenerator");
		generatorObject.transform.position = new Vector3(0f, 10f, 150f);
		generatorObject.AddComponent<MeshRenderer>();
		VehicleGenerator generator = generatorObject.AddComponent<VehicleGenerator>();
		// There are ten traffic vehicles, Vehicle0 to Vehicle9; the first two (i = 0, 1) are the
		// large ones, and the other eight set isSmallVehicle.
		generator.vehiclePrefabs = Bots("Vehicle", "vehicle", 10, (go, i) =>
		{
			VehicleControl vehicle = go.AddComponent<VehicleControl>();
			vehicle.isSmallVehicle = i >= 2;
			vehicle.rrWheelCollider = Child("rrWheelCollider", go.transform).gameObject.AddComponent<WheelCollider>();
			vehicle.rlWheelCollider = Child("rlWheelCollider", go.transform).gameObject.AddComponent<WheelCollider>();
		});
		// Three police cars each get an active lamp, and, like the three rivals, they use the
		// shared explosion for both explosion fields.
		generator.policePrefab = Bots("Police", "police", 3, (go, i) =>
		{
			PoliceControl police = go.AddComponent<PoliceControl>();
			police.carExplosionEffectPrefab = police.smallExplosionEffectPrefab = explosion;
			Lamp(go);
		});
		generator.rivalsPrefab = Bots("Rival", "rival", 3, (go, i) =>
		{
			RivalControl rival = go.AddComponent<RivalControl>();
			rival.carExplosionEffectPrefab = rival.smallExplosionEffectPrefab = explosion;
		});
		generator.avatarInfoPrefab = avatarInfo;

		GameObject logic = Root("PlayGameLogics");
		logic.AddComponent<AudioSource>();
		PlayGameLogics logics = logic.AddComponent<PlayGameLogics>();
		logics.gameOverMenu = Menu<GameOverMenu>(logic.transform).gameObject;
		InGameMenu hud = Menu<InGameMenu>(logic.transform);
		logics.inGameMenu = hud.gameObject;
		// The buttons hang from the top edge. pauseBtn's inset (10, -60, 50, 50) at viewport x 0
		// gives a 50 by 50 pixel button 10 pixels from the left, spanning 10 to 60 pixels below
		// the top. cameraBtn, at viewport x 1 with x -60, sits 60 pixels in from the right.
		hud.cameraBtn = HudButton("cameraBtn", hud.transform, new Rect(-60f, -60f, 50f, 50f), 1f);
		hud.pauseBtn = HudButton("pauseBtn", hud.transform, new Rect(10f, -60f, 50f, 50f), 0f);
		hud.multiPlayerContainer = Child("multiPlayerContainer", hud.transform).gameObject;
		// This button lives under multiPlayerContainer, so deactivating the container hides it
		// too.
		hud.leaveTheMatchBtn = HudButton("leaveTheMatchBtn", hud.multiPlayerContainer.transform, new Rect(70f, -60f, 50f, 50f), 0f);
		hud.combo = Child("combo", hud.transform).gameObject;
		hud.comboText = Child("comboText", hud.combo.transform).gameObject.AddComponent<EasyFontTextMesh>();
		hud.comboTitleText = Child("comboTitleText", hud.combo.transform).gameObject.AddComponent<EasyFontTextMesh>();
		hud.recBtn = HudButton("recBtn", hud.transform, new Rect(130f, -60f, 50f, 50f), 0f);
		hud.recBtnGUI = hud.recBtn.GetComponent<GUITexture>();
		logics.pauseMenu = Menu<PauseMenu>(logic.transform).gameObject;
		logics.resumeMenu = Menu<ResumeMenu>(logic.transform).gameObject;
		logics.settingsMenu = Menu<SettingsMenu>(logic.transform).gameObject;
		logics.multiStartMenu = Menu<MultiStartMenu>(logic.transform).gameObject;
		logics.gameOverTempMenu = Menu<GameOverTempMenu>(logic.transform).gameObject;
		logics.leftMultiMenu = Menu<LeftMatchMenu>(logic.transform).gameObject;
	}

	/// <summary>An in-game button: a GUITexture placed in viewport units (x from the left, y from the top edge) and its tap.</summary>
	static GameObject HudButton(string name, Transform parent, Rect inset, float viewportX)
	{
		GameObject go = Child(name, parent).gameObject;
		go.transform.position = new Vector3(viewportX, 1f, 0f);
		go.AddComponent<GUITexture>().pixelInset = inset;
		go.AddComponent<ButtonClickEvent>();
		return go;
	}

	/// <summary>Traffic and bot prefabs: a car body with its sound, then what each kind adds.</summary>
	static GameObject[] Bots(string name, string tag, int count, Action<GameObject, int> add)
	{
		return Enumerable.Range(0, count).Select(i => Prefab(name + i, tag, go =>
		{
			Body(go);
			go.AddComponent<AudioSource>();
			add(go, i);
		})).ToArray();
	}

	static void Body(GameObject car)
	{
		Child("backLight", car.transform).GetComponent<MeshRenderer>().sharedMaterial = new Material { name = "backLightTexture" };
		car.AddComponent<Rigidbody>();
		car.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4.5f);
	}

	/// <summary>
	/// There is one prefab per car index. Both control scripts sit on one object, and the explosion
	/// prefab fills the spark field and both explosion fields.
	/// </summary>
	static GameObject Car(string name, int index, GameObject flyingScore, GameObject explosion)
	{
		return Prefab(name, "Player", car =>
		{
			Body(car);
			PlayerCarControl control = car.AddComponent<PlayerCarControl>();
			control.carIndex = index;
			control.flyingScoreTextPrefab = flyingScore;
			control.sparkEffectPrefab = control.carExplosionEffectPrefab = control.smallExplosionEffectPrefab = explosion;
			Lamp(car);
			control.policeLamp = car.transform.GetChild(0).gameObject;
			car.AddComponent<PlayerCarMpControl>();
		});
	}

	/// <summary>
	/// Each location gets three pieces tagged road: Roads("Coast") gives CoastStraight, CoastBridge
	/// and CoastStraight2, each with a PlaceControl, a child with RotateMill and a T4MBillBObjSC.
	/// </summary>
	static GameObject[] Roads(string location)
	{
		return new[] { "Straight", "Bridge", "Straight2" }.Select(piece => Prefab(location + piece, "road", go =>
		{
			go.AddComponent<PlaceControl>();
			Child("mill", go.transform).gameObject.AddComponent<RotateMill>();
			go.AddComponent<T4MBillBObjSC>();
		})).ToArray();
	}
}
