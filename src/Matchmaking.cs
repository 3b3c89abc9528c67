/*
 * Runs the pre-match loading screen. It frees textures and sounds left over from earlier scenes,
 * downloads the match bundles in a fixed chain, asks the socket server for a game room, and then
 * loads the map scene. Each download's completion handler starts the next one, in this order:
 * weapon camo, weapon models, default camo, hands, case, enemy, game sounds, weapon sounds, the
 * Map04 environment when needed, then the level bundle. The active weapon is read once in Awake,
 * and every later step uses it. In battle modes 2 and 3 the room search is skipped and the scene
 * loads straight away.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using GalreNor.Unity.Utils;

public class Matchmaking : MonoBehaviour {

	/// <summary>
	/// Set in Start from the object named "SocketServer". If that lookup throws, it stays null,
	/// which OnDestroy checks before unsubscribing.
	/// </summary>
	private SocketServer ss;

	/// <summary>
	/// Filled by ShowTipOfTheDay with the tip number drawn at random and the localization key built
	/// from it.
	/// </summary>
	private int tipIndex;
	private string tipKey;

	public tk2dTextMesh tipText;
	public tk2dTextMesh loadingText;
	public tk2dTextMesh stepText;

	public tk2dUIProgressBar progressBar;

    public LoadingBundle weaponsLoading;
    public LoadingBundle handsLoading;
    public LoadingBundle caseLoading;
    public LoadingBundle enemyLoading;
    public LoadingBundle environmentLoading;
	public LoadingBundle gameSoundLoading;
	public LoadingBundle weaponSoundLoading;
	public LoadingBundle weaponCamoLoading;

	public LoadingLevelBundle levelLoading;

	/// <summary>
	/// The active weapon, captured in Awake. Every download step, the camo cleanup and SetupTexture
	/// read its type, camo and bundle options.
	/// </summary>
	private Weapon weapon;

	// Use this for initialization
	void Awake () {

		// Cleared here, before anything else runs, each time the matchmaking scene opens.
		SAUser.user_loaded = false;

		// Only drops the references to menu models for every weapon and helmet; the objects
		// themselves are not destroyed here.
		foreach (Weapon item in Weapons.weapons)
        {
			if(item.bundleOptions.model != null){
				item.bundleOptions.model = null;
			}
		}

		foreach (Helmet item in Helmets.helmets)
        {
			if(item.bundleOptions.model != null){
				item.bundleOptions.model = null;
			}
		}

		weapon = Weapons.GetActiveWeapon();

		// Camo bundles for the active weapon's type keep only the texture matching its current
		// camo. Bundles for every other type lose all their textures and end up as empty lists.
		foreach (Tunings.TuningBundle item in Tunings.tuningsbundle) {
			if(item.itemType == weapon.type){
				ClearWeaponCamo(item.bundleOptions);
			}else{
				if(item.bundleOptions.tex2D.Count > 0){
					for(int i = 0, count = item.bundleOptions.tex2D.Count; i < count; i++){
						if(item.bundleOptions.tex2D[i] != null){
							// The second argument lets DestroyImmediate destroy asset objects, so
							// loaded textures are freed and not just unreferenced.
							Object.DestroyImmediate(item.bundleOptions.tex2D[i], true);
						}
					}
					item.bundleOptions.tex2D.Clear();
				}
			}
		}

		// Menu sounds are destroyed and the list emptied, since the game sounds are downloaded
		// later in this scene.
		for(int i = 0, count = Sounds.menu.sounds.Count; i < count; i++){
			if(Sounds.menu.sounds[i] != null){
				Object.DestroyImmediate(Sounds.menu.sounds[i], true);
			}
		}
		Sounds.menu.sounds.Clear();
    }

	/// <summary>
	/// Destroys each texture whose name does not contain the weapon's camo name, and nulls its slot
	/// without removing it, so the list length and indices stay the same. For example, with the
	/// camo name "camo3", a list holding "x_camo3" and "x_camo0" becomes ["x_camo3", null].
	/// </summary>
	void ClearWeaponCamo(Tunings.BundleOptions bundle){
		for(int i = 0, count = bundle.tex2D.Count; i < count; i++){
			if(bundle.tex2D[i] == null){
				continue;
			}
			if(!bundle.tex2D[i].name.Contains(weapon.CamoName)){
				if(bundle.tex2D[i] != null){
					Object.DestroyImmediate(bundle.tex2D[i], true);
				}
				bundle.tex2D[i] = null;
			}
		}
	}

	/// <summary>
	/// Shared error handler for every bundle loader. Any failed download forces the whole app to
	/// reload rather than retrying the single step.
	/// </summary>
	void OnDownloadError(){
		SocketServerLink.GetServer().ForceReloadApp();
	}
    
	// Use this for initialization
	void Start () {
		// If no "SocketServer" object exists, calling GetComponent on null throws. Start then logs
		// and returns before any handler is attached or any download begins, so loading never
		// starts.
		try {
			ss = GameObject.Find("SocketServer").GetComponent<SocketServer>();
		} catch{
			Debug.LogError("Socket Server not found");
			return;
		}

		ss.OnGameFinded += new SocketServer.OnBoolDgt(this.OnGameFinded);	
		ss.OnJoinedToGame += new SocketServer.OnBoolDgt(this.OnJoinedToGame);

		weaponsLoading.OnDownloadedGO += new LoadingBundle.OnBundleGoDownloaded(OnWeaponsDownloaded);
		weaponsLoading.OnDownloadError += new LoadingBundle.OnDownloadDgt(OnDownloadError);

		handsLoading.OnDownloadedGO += new LoadingBundle.OnBundleGoDownloaded(OnHandsDownloaded);
		handsLoading.OnDownloadError += new LoadingBundle.OnDownloadDgt(OnDownloadError);

		caseLoading.OnDownloadedGO += new LoadingBundle.OnBundleGoDownloaded(OnCaseDownloaded);
		caseLoading.OnDownloadError += new LoadingBundle.OnDownloadDgt(OnDownloadError);
		
		enemyLoading.OnDownloadedGO += new LoadingBundle.OnBundleGoDownloaded(OnEnemyDownloaded);
		enemyLoading.OnDownloadError += new LoadingBundle.OnDownloadDgt(OnDownloadError);

		gameSoundLoading.OnDownloadedAC += new LoadingBundle.OnBundleACDownloaded(OnDownloadedGameSound);
		gameSoundLoading.OnDownloadError += new LoadingBundle.OnDownloadDgt(OnDownloadError);

		weaponSoundLoading.OnDownloadedAC += new LoadingBundle.OnBundleACDownloaded(OnDownloadedWeaponSound);
		weaponSoundLoading.OnDownloadError += new LoadingBundle.OnDownloadDgt(OnDownloadError);

		weaponCamoLoading.OnDownloadedTex2D += new LoadingBundle.OnBundleTex2DDownloaded(OnWeaponCamoDownloaded);
		weaponCamoLoading.OnDownloadError += new LoadingBundle.OnDownloadDgt(OnDownloadError);

		environmentLoading.OnDownloadedGO += new LoadingBundle.OnBundleGoDownloaded(OnEnvironmentDownloaded);
		environmentLoading.OnDownloadError += new LoadingBundle.OnDownloadDgt(OnDownloadError);

		levelLoading.onDownloadComplete += new LoadingLevelBundle.DownloadComplete(OnLevelDownloaded);
		levelLoading.OnDownloadError += new System.Action(OnDownloadError);

		// Starts the download chain. DownloadWeapons runs when the camo downloader reports
		// completion.
		DownloadWeaponCamo();
		
		ShowTipOfTheDay();
	}

	/// <summary>
	/// Counts consecutive localization keys LOADINGTIP_1, LOADINGTIP_2 and so on, stopping at the
	/// first missing one and checking at most 99.
	/// </summary>
	void ShowTipOfTheDay(){
		int N = 1;
		for (int i = 1; i < 100; i++){
			if(Localization.GetWordUnsafe("LOADINGTIP_" + i) != null){
				N += 1;
			}else{
				break;
			}
		}
		// Unity's integer Random.Range excludes the upper bound. With tips 1 to 3 present, N is 4
		// and the draw is 1, 2 or 3. With no tips at all, N is 1 and the result is 1.
		tipIndex = Random.Range(1, N);
		tipKey = "LOADINGTIP_" + tipIndex;
		tipText.text = Localization.GetTranslationForWord(Localization.GetWord(tipKey));
	}
    
	/// <summary>
	/// Last step of the download chain, reached from DownloadLevelBundle or OnLevelDownloaded.
	/// </summary>
	void FindGame(SniperArena.GameNames map){
		// Modes 2 and 3 skip the server and load the scene directly.
		if (SniperArena.battle_mode == 2 || SniperArena.battle_mode == 3) {
			StartCoroutine("LoadLevel");
			return;
		}
        Helmet activeHelmet = Helmets.GetActiveHelmet();
        // A helmet aero tuning marked "NEW_GAME" or "JOKER" makes the player always create a new
        // room instead of searching for one.
        if (activeHelmet.aero_type != 0) {
            Tunings.Tuning tuning = Tunings.GetTuning(Tunings.TuningGroups.HelmetAero, activeHelmet.type, activeHelmet.aero_type);
            if (tuning != null && (tuning.special == "NEW_GAME" || tuning.special == "JOKER")) {
                ss.CreateGameRoom(map, SniperArena.battle_mode);
                return;
            }
        }
        ss.FindGameRoom(map, SniperArena.battle_mode);
	}

	/// <summary>
	/// If no room was found, a new one is created for the same map and mode. Success needs no
	/// action here, because the join result comes through OnJoinedToGame.
	/// </summary>
	void OnGameFinded(bool isSuccess){
		if(!isSuccess){
			if(SniperArena.APP_DEBUGMODE){
				Debug.Log("Try to create game");
			}
			ss.CreateGameRoom(SniperArena.gametoload, SniperArena.battle_mode);
		}
	}

	// we are joined to found game on server, so, now we can load game level
	void OnJoinedToGame(bool isSuccess){
		if(isSuccess){
			if(SniperArena.APP_DEBUGMODE){
				Debug.Log("Start loading level");
			}
			// Modes 2 and 3 need nothing here, because FindGame already started LoadLevel for
			// them.
			if(SniperArena.battle_mode == 2 || SniperArena.battle_mode == 3){

			}else{
				StartCoroutine("LoadLevel");
			}
		}else{
			// A failed join sends modes 2 and 3 back to the menu. Other modes search for a room
			// again, which can repeat as long as joins keep failing.
			if(SniperArena.battle_mode == 2 || SniperArena.battle_mode == 3){
				SceneManager.LoadScene("Menu");
			}else{
				ss.FindGameRoom(SniperArena.gametoload, SniperArena.battle_mode);
			}
		}
	}
    
	/// <summary>
	/// Maps each map enum value to its scene name, from Map01 to "Game" up to Map09 to "Game9". It
	/// then loads that scene asynchronously and mirrors the load progress on the bar.
	/// </summary>
	IEnumerator LoadLevel(){
		string level = string.Empty;
		switch(SniperArena.gametoload){
		case SniperArena.GameNames.Map01:
			level = "Game";
			break;
		case SniperArena.GameNames.Map02:
			level = "Game2";
			break;
		case SniperArena.GameNames.Map03:
			level = "Game3";
			break;
		case SniperArena.GameNames.Map04:
			level = "Game4";
			break;
		case SniperArena.GameNames.Map05:
			level = "Game5";
			break;
		case SniperArena.GameNames.Map06:
			level = "Game6";
			break;
		case SniperArena.GameNames.Map07:
			level = "Game7";
			break;
		case SniperArena.GameNames.Map08:
			level = "Game8";
			break;
		case SniperArena.GameNames.Map09:
			level = "Game9";
			break;
		default:
			Debug.LogError("Map can't be recognized");
			break;
		}
		AsyncOperation async = SceneManager.LoadSceneAsync(level);

		loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAME"));

		// Polls once per frame. The final assignment fills the bar to 1 once the load is done.
		do{
			progressBar.Value = async.progress;
			yield return 0;
		}while(async.isDone == false);
		progressBar.Value = 1;

		async = null;
	}

	void DownloadWeaponCamo(){
		loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("CAMO_LOADING"));
		// Commit pushes the changed text to the text mesh at once, since the download starts in
		// the same frame.
		loadingText.Commit();

		// This subscription is removed in DownloadWeapons, so the next camo completion does not
		// start the weapon download again.
		WeaponCamoDownloader.Instance.DownloadComplete += new System.Action(DownloadWeapons);
		WeaponCamoDownloader.Instance.DownloadCamo(weapon.type, weapon.camo_type);
	}

	/// <summary>
	/// Runs after the weapon models arrive. It requests camo 0 for the weapon type, and the
	/// following completion leads to DownloadHands.
	/// </summary>
	void DownloadDefaultCamo(){
		loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("CAMO_LOADING"));
		loadingText.Commit();

		// DownloadWeapons has already removed itself, so this removal has no effect unless that
		// subscription is still there.
		WeaponCamoDownloader.Instance.DownloadComplete -= new System.Action(DownloadWeapons);
		WeaponCamoDownloader.Instance.DownloadComplete += new System.Action(DownloadHands);
		WeaponCamoDownloader.Instance.DownloadCamo(weapon.type, 0);
	}

	void DownloadWeapons(){
		WeaponCamoDownloader.Instance.DownloadComplete -= new System.Action(DownloadWeapons);


		loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAMEWEAPONS"));
		loadingText.Commit();
		// The weapon name is lower-cased both in the request and in the manifest key, so the two
		// match.
		weaponsLoading.formData = "dir=gameweapons&name=" + weapon.name.ToLower();
		weaponsLoading.version = ManifestDownloader.Instance.GetHash("gameweapons/" + weapon.name.ToLower());
		weaponsLoading.Download();
	}

	/// <summary>
	/// Applies the current camo texture to the weapon models after they are downloaded.
	/// </summary>
	void SetupTexture(){
		Texture current_texture = null;
		
		Tunings.BundleOptions camobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type, weapon.camo_type);
		Tunings.Tuning tuning = Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, weapon.type, weapon.camo_type);
		
		// Takes the first non-null camo texture whose name contains the tuning's name. If there is
		// none, or no tuning, current_texture stays null and no renderer is changed.
		foreach (Texture2D c in camobundle.tex2D)
		{
			if(c != null && tuning != null && c.name.Contains(tuning.name)){
				current_texture = c;
				break;
			}
		}
		
		foreach(GameObject go in weapon.bundleOptions.gameModel){
			
			// Every model object is kept across scene loads.
			DontDestroyOnLoad(go);
			if(go.tag == "WeaponPart"){
				Renderer[] rends = go.GetComponentsInChildren<Renderer>(true);
				foreach (Renderer rend in rends){
					if(rend.material != null)
					{
						// Parts whose object name contains "Charger" keep their own texture.
						// Renderer.material gives each renderer its own material instance, so the
						// shared material asset is not changed.
						if(current_texture != null && !rend.gameObject.name.Contains("Charger")){
							rend.material.SetTexture("_MainTex", current_texture);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes its own subscription first, so later camo completions do not restart the hands
	/// download.
	/// </summary>
	void DownloadHands() {
		WeaponCamoDownloader.Instance.DownloadComplete -= new System.Action(DownloadHands);

		loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAMEHANDS"));
		loadingText.Commit();
		handsLoading.formData = "dir=hands&name=military";
		handsLoading.version = ManifestDownloader.Instance.GetHash("hands/military");
		handsLoading.Download();
	}
    
	void DownloadCase() {
		loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAMECASE"));
		loadingText.Commit();
		caseLoading.formData = "dir=case&name=case";
		caseLoading.version = ManifestDownloader.Instance.GetHash("case/case");
		caseLoading.Download();
	}
    
	void DownloadEnemy() {
		loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAMEENEMY"));
		enemyLoading.formData = "dir=enemy&name=enemy";
		enemyLoading.version = ManifestDownloader.Instance.GetHash("enemy/enemy");
		enemyLoading.Download();
	}
    
	void DownloadGameSound(){
		loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAMESOUNDS"));
		loadingText.Commit();
		gameSoundLoading.formData = "dir=sounds&name=game_sounds";
		gameSoundLoading.version = ManifestDownloader.Instance.GetHash("sounds/game_sounds");
		gameSoundLoading.Download();
	}
    
	void DownloadWeaponSound(){
		loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_WEAPONSOUNDS"));
		loadingText.Commit();
		weaponSoundLoading.formData = "dir=sounds&name=weapon_sounds";
		weaponSoundLoading.version = ManifestDownloader.Instance.GetHash("sounds/weapon_sounds");
		weaponSoundLoading.Download();
	}

	void DownloadEnvironment(){

		// The environment request is always set to the Map04 lights bundle, but only Map04
		// actually downloads it.
		environmentLoading.formData = "dir=environment&name=fx_lights_game4";

		// Only Map04 fetches an extra environment bundle first, and its handler goes on to
		// DownloadLevelBundle. Every other known map goes to DownloadLevelBundle directly.
		switch (SniperArena.gametoload) {
		case SniperArena.GameNames.Map01:
			DownloadLevelBundle();
			break;
		case SniperArena.GameNames.Map02:
			DownloadLevelBundle();
			break;
		case SniperArena.GameNames.Map03:
			DownloadLevelBundle();
			break;
		case SniperArena.GameNames.Map04:
			environmentLoading.version = ManifestDownloader.Instance.GetHash("environment/fx_lights_game4");
			environmentLoading.Download();
			break;
		case SniperArena.GameNames.Map05:
			DownloadLevelBundle();
			break;
		case SniperArena.GameNames.Map06:
			DownloadLevelBundle();
			break;
		case SniperArena.GameNames.Map07:
			DownloadLevelBundle();
			break;
		case SniperArena.GameNames.Map08:
			DownloadLevelBundle();
			break;
		case SniperArena.GameNames.Map09:
			DownloadLevelBundle();
			break;
		default:
			Debug.LogError("Map can't be recognized");
			break;
		}
	}

	/// <summary>
	/// Reached only after the Map04 environment download in this file. It stores the first object
	/// as the map prefab, keeps it across scenes and hides it.
	/// </summary>
	void OnEnvironmentDownloaded (List<GameObject> gameobjects){

		switch (SniperArena.gametoload) {
		case SniperArena.GameNames.Map04:
			GameEnvironment.environmentGame.mapPrefab = gameobjects[0];
			break;
		default:
			Debug.Log("Skip");
			break;
		}



		DontDestroyOnLoad (gameobjects [0]);
		gameobjects[0].SetActive(false);
		DownloadLevelBundle ();
	}

	/// <summary>
	/// Downloads the map's level bundle only when Unity cannot already load its scene. Otherwise it
	/// continues to the room search.
	/// </summary>
	void DownloadLevelBundle() {

		loadingText.text = Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAMEMAP"));


		levelLoading.zendActionName = "/index/getgameenvironment";

		// The "g" format gives the enum name, and Substring(3) drops its first three characters.
		// For example, "Map05" becomes "05", which makes "level_05".
		string level = SniperArena.gametoload.ToString("g");
		levelLoading.formData = "dir=environment&name=level_" + level.Substring(3);

		switch (SniperArena.gametoload) {
		case SniperArena.GameNames.Map01:{
				levelLoading.version = ServerData.GetBundleVersion("Map01");
				bool fileExist = Application.CanStreamedLevelBeLoaded("Game");
				if(!fileExist){
					levelLoading.DownloadLevel();
				}else{
					FindGame(SniperArena.gametoload);
				}
				break;
			}
		case SniperArena.GameNames.Map02:{
				levelLoading.version = ServerData.GetBundleVersion("Map02");
				bool fileExist = Application.CanStreamedLevelBeLoaded("Game2");
				if(!fileExist){
					levelLoading.DownloadLevel();
				}else{
					FindGame(SniperArena.gametoload);
				}
				break;
			}
		case SniperArena.GameNames.Map03:{
				levelLoading.version = ServerData.GetBundleVersion("Map03");
				bool fileExist = Application.CanStreamedLevelBeLoaded("Game3");
				if(!fileExist){
					levelLoading.DownloadLevel();
				}else{
					FindGame(SniperArena.gametoload);
				}
				break;
			}
		// Map04 gets its content from the environment bundle, so it goes straight to FindGame with
		// no level check.
		case SniperArena.GameNames.Map04:{
					FindGame(SniperArena.gametoload);
				break;
			}
		case SniperArena.GameNames.Map05:{
				levelLoading.version = ServerData.GetBundleVersion("Map05");
				bool fileExist = Application.CanStreamedLevelBeLoaded("Game5");
				if(!fileExist){
					levelLoading.DownloadLevel();
				}else{
					FindGame(SniperArena.gametoload);
				}
				break;
			}
		case SniperArena.GameNames.Map06:{
				levelLoading.version = ServerData.GetBundleVersion("Map06");
				bool fileExist = Application.CanStreamedLevelBeLoaded("Game6");
				if(!fileExist){
					levelLoading.DownloadLevel();
				}else{
					FindGame(SniperArena.gametoload);
				}
				break;
			}
		case SniperArena.GameNames.Map07:{
				levelLoading.version = ServerData.GetBundleVersion("Map07");
				bool fileExist = Application.CanStreamedLevelBeLoaded("Game7");
				if(!fileExist){
					levelLoading.DownloadLevel();
				}else{
					FindGame(SniperArena.gametoload);
				}
				break;
			}
		case SniperArena.GameNames.Map08:{
				levelLoading.version = ServerData.GetBundleVersion("Map08");
				bool fileExist = Application.CanStreamedLevelBeLoaded("Game8");
				if(!fileExist){
					levelLoading.DownloadLevel();
				}else{
					// Here the completion delegate is invoked directly instead of calling
					// FindGame. This reaches OnLevelDownloaded, subscribed in Start, and from
					// there FindGame.
					levelLoading.onDownloadComplete();
				}
				break;
			}
		case SniperArena.GameNames.Map09:{
				levelLoading.version = ServerData.GetBundleVersion("Map09");
				bool fileExist = Application.CanStreamedLevelBeLoaded("Game9");
				if(!fileExist){
					levelLoading.DownloadLevel();
				}else{
					levelLoading.onDownloadComplete();
				}
				break;
			}
		default:
			Debug.LogError("Map can't be recognized");
			break;
		}
	}

	/// <summary>
	/// Subscribed in Start to the level loader's completion event. It continues to the room search.
	/// </summary>
	void OnLevelDownloaded () {
		FindGame(SniperArena.gametoload);
	}

	/// <summary>
	/// Stores the weapon sounds, then moves to the environment or level step.
	/// </summary>
	void OnDownloadedWeaponSound(List<AudioClip> audioClips){
		Sounds.weapon.sounds = audioClips;

			DownloadEnvironment();
	}

	void OnDownloadedGameSound(List<AudioClip> audioClips)
	{
		// Replaces the game sound list with the downloaded clips and continues to the weapon
		// sounds.
		Sounds.game.sounds = audioClips;
		DownloadWeaponSound();
	}

	void OnEnemyDownloaded(List<GameObject> gameobjects)
	{
		foreach(GameObject go in gameobjects)
		{
			
			// Objects are matched by substring in the order Lying, Sit, Stand, so a name
			// containing "Enemy_Lying" is only ever assigned as the lying prefab.
			if (go.name.Contains ("Enemy_Lying")) {
				SniperArena.ResetShaderPrefab(go);
				EnemyCharacter.enemy.lyingPrefab = go;

			} else if (go.name.Contains ("Enemy_Sit")) {
				SniperArena.ResetShaderPrefab(go);
				EnemyCharacter.enemy.sitPrefab = go;

			} else if (go.name.Contains ("Enemy_Stand")) {
				SniperArena.ResetShaderPrefab(go);
				EnemyCharacter.enemy.standPrefab = go;
				
			}
			// Every downloaded enemy object is kept across scene loads, including ones that match
			// no pose name.
			DontDestroyOnLoad(go);
		}
		DownloadGameSound();
	}

	void OnCaseDownloaded(List<GameObject> gameobjects)
	{
		// Only the first downloaded object is used as the case model. It is kept and hidden until
		// the game scene uses it.
		SniperArena.ResetShader (gameobjects[0]);
		weapon.bundleOptions.caseModel = gameobjects[0];
		
		DontDestroyOnLoad(gameobjects[0]);
		gameobjects[0].SetActive(false);
		
		DownloadEnemy();
	}
	void OnHandsDownloaded(List<GameObject> gameobjects)
	{
		// As with the case, only the first object becomes the hands model, and it is kept
		// inactive.
		SniperArena.ResetShader (gameobjects[0]);
		Hands.hands.model = gameobjects[0];

		DontDestroyOnLoad(gameobjects[0]);
		gameobjects[0].SetActive(false);
		
		DownloadCase();
	}
	void OnWeaponsDownloaded(List<GameObject> gameobjects)
	{
		// All downloaded parts become the weapon's game model list.
		weapon.bundleOptions.gameModel = gameobjects;
		
		foreach(GameObject go in weapon.bundleOptions.gameModel){
			
			SniperArena.ResetShader(go);
			DontDestroyOnLoad(go);
			go.SetActive(false);
			
			
			if(go.tag == "WeaponPart"){
				// Records the texture on each "WeaponPart" object and then on each of its
				// children. Later assignments overwrite earlier ones, so the last renderer visited
				// decides noCamoTexture.
				if (go.GetComponent<Renderer>() != null) {
					if (go.GetComponent<Renderer>().material != null)
					{
						weapon.noCamoTexture = go.GetComponent<Renderer>().material.GetTexture("_MainTex");
						
					}
				}
				
				GameObjectUtil.IterateChildren(go, delegate(GameObject gameobject) {
					if (gameobject.GetComponent<Renderer>() != null) {
						if (gameobject.GetComponent<Renderer>().material != null)
						{
							weapon.noCamoTexture = gameobject.GetComponent<Renderer>().material.GetTexture("_MainTex");

						}
					}
				}, true);	
				
			}
		}
		// The camo goes on after the default texture is kept; the parts are inactive by now.
		SetupTexture();
		DownloadDefaultCamo();
	}

	/// <summary>
	/// Replaces the camo bundle's texture list with the downloaded textures, nulls those not
	/// matching the current camo, and then starts the weapon download.
	/// </summary>
	void OnWeaponCamoDownloaded(List<Texture2D> objects){
		Tunings.BundleOptions camobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type);
		camobundle.tex2D = objects;

		ClearWeaponCamo(camobundle);
		DownloadWeapons();

	}

	/// <summary>
	/// Removes the room handlers from the socket server, so its later events do not reach this
	/// destroyed component.
	/// </summary>
	void OnDestroy(){
		if(ss != null){
			ss.OnGameFinded -= new SocketServer.OnBoolDgt(this.OnGameFinded);	
			ss.OnJoinedToGame -= new SocketServer.OnBoolDgt (this.OnJoinedToGame);
		}
	}
}
