/*
 * Builds the first-person rifle and hands for the active weapon and drives their two Animators
 * through a small state machine. Awake runs LoadWeapon, which textures and activates the weapon's
 * bundle objects, records its skeleton and parts, and resets WeaponsSetupForGame, which writes the
 * weapon type into rifleSetup. Start then uses rifleSetup to pick a hands animator controller,
 * sounds and rifle data, and parents the skeleton, parts and hands under this transform. Update
 * moves from loading to ready once both models are in place. Shoot, Reload and ZoomIn set triggers
 * and playback speed, and RiflePrepear returns the state to ready after a delay.
 */
using UnityEngine;
using System.Collections;
using System;

public class WeaponAnimationControl : MonoBehaviour
{
    private Storage storage;

    public enum HandsEnum
    {
        Millitary
    }
    public HandsEnum hands;
    /// <summary>
    /// Index into the 17-entry rifle name and hands controller arrays in Start, so it must be 0 to
    /// 16. It must also equal the active weapon's type, or FindRiffleSkeleton finds no skeleton.
    /// </summary>
    public int rifleSetup;
    

    public enum State
    {
        loading,       // Игровой объект не загружен в память.
        ready,         // Оружие готово к стрельбе или перезагрузке.
        shooting,      // Оружие находится в состоянии стрельбы.
        reloading,     // Оружие находится в состоянии перезарядки.
    }
    /// <summary>
    /// Public and serialized. Unless set otherwise, it starts at loading, the enum's first value,
    /// which is what Update waits on.
    /// </summary>
    public State state;
   
    [Serializable]
    public class RifflePrefabSetup
    {
        public int rifleSetup;
        public GameObject skeleton;
        public GameObject[] parts;
    }
    [Serializable]
    public class HandsSetupPrefab
    {
        public HandsEnum hands;
        public GameObject prefab;
    }
    
    public RifflePrefabSetup[] rifflePrefabSetupArray;
    public HandsSetupPrefab handsSetupPrefab;

    private GameObject riflePrefab;
    private GameObject handsPrefab;
    private RuntimeAnimatorController handsAnimator;

    [HideInInspector] public Animator HandsAnimator;
    [HideInInspector] public Animator RifleAnimator;
    public Rifle currentRifle;

    private bool handsLoaded = false;
    private bool rifleLoaded = false;
    
    private Transform CaseSpawnpoint;
    /// <summary>
    /// The setup matched by FindRiffleSkeleton. FindRifflePart searches its parts, so it must be
    /// set before LoadRifle runs.
    /// </summary>
    private RifflePrefabSetup currentRps;
    
    public int ammoCount;
    
    [HideInInspector]public AudioClip[] shotSounds;
    [HideInInspector]public AudioClip reloadSound;
    [HideInInspector]public AudioClip reloadMagazineSound;

    [HideInInspector]public double reloadSoundSpeed;
    [HideInInspector]public double reloadMagazineSoundSpeed;


    private Vector3 meshScale = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// LoadWeapon runs before handsSetupPrefab is filled in, so the hands prefab is only ready for
    /// Start's FindHandsPrefab.
    /// </summary>
    void Awake()
    {
        LoadWeapon();

        handsSetupPrefab = new HandsSetupPrefab();
        handsSetupPrefab.hands = HandsEnum.Millitary;
        handsSetupPrefab.prefab = Hands.hands.model;
        handsSetupPrefab.prefab.SetActive(true);
    }


    /// <summary>
    /// Uses the first camo texture whose name contains the selected tuning's name. If no name
    /// matches, or the camo has no tuning, tex stays null and that null is set as _MainTex.
    /// </summary>
    void SetupTexture()
    {
        var weapon = Weapons.GetActiveWeapon();
		UnityEngine.Texture tex = null;

		if (weapon.bundleOptions.gameModel == null) {
			LogCallback.Instance.Trace ("weapon.bundleOptions.gameModel == null", string.Empty);
		}

        Tunings.BundleOptions selectedcamobundle = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weapon.type, weapon.camo_type);
        Tunings.Tuning selectedcamo = Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, weapon.type, weapon.camo_type);

		if (selectedcamobundle == null) {
			LogCallback.Instance.Trace ("selectedcamobundle == null", string.Empty);
		}
		if (selectedcamo == null) {
			LogCallback.Instance.Trace ("selectedcamo == null", string.Empty);
		}
			
        if (selectedcamobundle != null && selectedcamo != null) foreach (var t in selectedcamobundle.tex2D)
            if (t != null && t.name.Contains(selectedcamo.name))
            {
                tex = t;
                break;
            }

        // Every model object is reset, kept across scene loads and deactivated. Parts tagged
        // WeaponPart, and all their children, get the camo texture, except a top-level part whose
        // name contains "Charger".
        foreach (var go in weapon.bundleOptions.gameModel)
        {
            SniperArena.ResetShader(go);
            DontDestroyOnLoad(go);
            go.SetActive(false);
            if (go.tag == "WeaponPart")
            {
                if ((go.GetComponent<Renderer>() != null) && (go.GetComponent<Renderer>().material != null) && !go.name.Contains("Charger"))
                    go.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
                GalreNor.Unity.Utils.GameObjectUtil.IterateChildren(go, (child) =>
                {
                    if ((child.GetComponent<Renderer>() != null) && (child.GetComponent<Renderer>().material != null))
                        child.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
                }, true);
            }
        }
    }
    /// <summary>
    /// Rebuilds rifflePrefabSetupArray as a single entry keyed by the active weapon type. Its
    /// skeleton is the last object tagged WeaponSkeleton, and its parts are the objects tagged
    /// WeaponPart, in model order.
    /// </summary>
    public void LoadWeapon()
    {
        var weapon = Weapons.GetActiveWeapon();

        // SetupTexture deactivates every model object first, and the loop below then reactivates
        // all of them except Bipod objects, so this order matters.
        SetupTexture();


        rifflePrefabSetupArray = new RifflePrefabSetup[1];
        Debug.Log(Weapons.GetActiveWeapon().type);
        rifflePrefabSetupArray[0] = new RifflePrefabSetup();
        rifflePrefabSetupArray[0].rifleSetup = Weapons.GetActiveWeapon().type;
        // Two passes are used: the first counts the WeaponPart objects to size the array exactly,
        // and the second fills it.
        int numberOfParts = 0;
        foreach (var go in weapon.bundleOptions.gameModel)
        {
            if (!go.name.Contains("Bipod"))
                go.SetActive(true);
            if (go.tag == "WeaponSkeleton")
                rifflePrefabSetupArray[0].skeleton = go;

            if (go.tag == "WeaponPart")
                ++numberOfParts;
        }
        rifflePrefabSetupArray[0].parts = new GameObject[numberOfParts];

        numberOfParts = 0;
        foreach (var go in weapon.bundleOptions.gameModel)
            if (go.tag == "WeaponPart")
            {
                rifflePrefabSetupArray[0].parts[numberOfParts] = go;
                ++numberOfParts;
            }


        // This is the ratio of base to current attribute. For example, a base fireSpeed of 1.0 and
        // a current fireSpeed of 0.5 gives 2.0.
        reloadSoundSpeed = weapon.baseAttributes.fireSpeed / weapon.attributes.fireSpeed;
        reloadMagazineSoundSpeed = weapon.baseAttributes.reloadSpeed / weapon.attributes.reloadSpeed;

        // Reset copies the weapon's attributes into the game components and sets rifleSetup to the
        // weapon type.
        if (WeaponsSetupForGame.Instance != null)
            WeaponsSetupForGame.Instance.Reset();
    }

    void Start()
    {
        storage = GetComponent<Storage>();

        // Both arrays share the same order, so one rifleSetup index picks a rifle name and its
        // matching hands controller.
        string[] riffleArray = new string[] { 
            "AS50", 
            "AWM", 
            "Barret", 
            "Cheytac", 
            "L42Enfield", 
            "M21", 
            "PGM", 
            "PSG1", 
            "SR25", 
            "SVD", 
            "Vyhlop", 
            "ORSIS", 
            "DSR50",
            "TRAC300",
            "Vyhlop2",
            "Barret2",
            "PGM2"
        };
        RuntimeAnimatorController[] handsAnimatorArray = new RuntimeAnimatorController[] { 
            storage.AS50HandsController, 
            storage.AWMHandsController, 
            storage.BarretHandsController, 
            storage.CheytacHandsController, 
            storage.L42EnfieldHandsController, 
            storage.M21HandsController, 
            storage.PGMHandsController, 
            storage.PSG1HandsController,
            storage.SR25HandsController, 
            storage.SVDHandsController, 
            storage.VyhlopHandsController, 
            storage.OrsisHandsController, 
            storage.DSR50HandsController,
            storage.TRAC300HandsController,
            storage.Vyhlop2HandsController,
            storage.Barret2HandsController,
            storage.PGM2HandsController
        };


        string riffle = riffleArray[rifleSetup];
        handsAnimator = handsAnimatorArray[rifleSetup];

        // Vyhlop2, Barret2 and PGM2 reuse their base rifle's sounds.
        string soundRifle = riffle;
        if (riffle == "Vyhlop2")
            soundRifle = "Vyhlop";
        if (riffle == "Barret2")
            soundRifle = "Barret";
        if (riffle == "PGM2")
            soundRifle = "PGM";

        shotSounds = new AudioClip[3];
        shotSounds[0] = Sounds.weapon.GetSound(soundRifle + "_shot");
        shotSounds[1] = Sounds.weapon.GetSound(soundRifle + "_shot_2");
        shotSounds[2] = Sounds.weapon.GetSound(soundRifle + "_shot_3");

        // Only these rifles get a per-shot reload sound. For the others, reloadSound keeps
        // whatever value it already had.
        if ((soundRifle == "AWM") || (soundRifle == "Cheytac") || (soundRifle == "L42Enfield") || (soundRifle == "PGM") || (soundRifle == "ORSIS") || (soundRifle == "DSR50"))
            reloadSound = Sounds.weapon.GetSound(soundRifle + "_reload");

        reloadMagazineSound = Sounds.weapon.GetSound(soundRifle + "_reload_magazine");

        // The first Rifle in storage whose name matches supplies the timing data and the starting
        // ammoCount.
        for (int i = 0; i < storage.RiflesArray.Count; i++)
        {
            Rifle item = (Rifle)storage.RiflesArray[i];
            if (item.name == riffle)
            {
                currentRifle = item;
                ammoCount = item.ammoCount;
                i = storage.RiflesArray.Count;
                break;
            }
        }
        // Both lookups must succeed, because LoadRifle and LoadHands use the results without null
        // checks.
        riflePrefab = FindRiffleSkeleton(rifleSetup);
        handsPrefab = FindHandsPrefab(hands);

        LoadRifle();
        LoadHands();
    }

    GameObject FindHandsPrefab(HandsEnum h)
    {
        if (handsSetupPrefab.hands == h)
            return handsSetupPrefab.prefab;
        return null;
    }
    GameObject FindRiffleSkeleton(int setup)
    {
        foreach (RifflePrefabSetup rifflePrefabSetup in rifflePrefabSetupArray)
        {
            if (rifflePrefabSetup.rifleSetup == setup)
            {
                currentRps = rifflePrefabSetup;
                return rifflePrefabSetup.skeleton;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the first part whose name, with "(Clone)" removed, contains partName. For example,
    /// "Scope_01(Clone)" matches "Scope_01".
    /// </summary>
    GameObject FindRifflePart(string partName)
    {
        foreach (GameObject rifflePart in currentRps.parts)
            if (rifflePart.name.Replace("(Clone)", string.Empty).Contains(partName))
                return rifflePart;
        return null;
    }

    void LoadRifle()
    {
        riflePrefab.transform.position = transform.position;
        riflePrefab.transform.rotation = transform.rotation;
        riflePrefab.transform.parent = transform;
        riflePrefab.transform.localScale = meshScale;
        riflePrefab.name = "Player_Rifle";

        RifleAnimator = riflePrefab.GetComponent<Animator>();
        RifleAnimator.applyRootMotion = false;

        // Shell cases spawn at the first WeaponCaseSpawnpoint under the skeleton. One must exist.
        CaseSpawnpoint = riflePrefab.GetComponentInChildren<WeaponCaseSpawnpoint>().gameObject.transform;

        WeaponContainer[] weaponContainers = riflePrefab.GetComponentsInChildren<WeaponContainer>();

        GameObject[] goToSet = new GameObject[weaponContainers.Length];
        for (int i = 0; i < weaponContainers.Length; i++)
        {
            // Each WeaponContainer names the part it holds. For example, "Scope_Container" takes
            // "Scope_01", while Core and Bolt take a rifle-specific part such as "AWM_Bolt" for
            // the AWM.
            var n = weaponContainers[i].name.Replace("_Container", string.Empty);
            if ((n != "Core") && (n != "Bolt"))
                goToSet[i] = FindRifflePart(n + "_01");
            else
                goToSet[i] = FindRifflePart(currentRifle.name + "_" + n);
            // Setting transform.parent keeps the world position, so the local pose is saved first
            // and restored afterwards. This keeps the part at the same offset inside its
            // container.
            Vector3 lpos = goToSet[i].transform.localPosition;
            Quaternion lrot = goToSet[i].transform.localRotation;

            goToSet[i].transform.parent = weaponContainers[i].transform;
            goToSet[i].transform.localScale = meshScale;
            goToSet[i].transform.localPosition = lpos;
            goToSet[i].transform.localRotation = lrot;
        }

        rifleLoaded = true;
    }
    void LoadHands()
    {
        handsPrefab.transform.position = transform.position;
        handsPrefab.transform.rotation = transform.rotation;
        handsPrefab.transform.parent = transform;
        handsPrefab.transform.localScale = meshScale;
        handsPrefab.name = "Player_Hands";

        HandsAnimator = handsPrefab.GetComponent<Animator>();
        // Uses the controller picked by rifleSetup in Start.
        HandsAnimator.runtimeAnimatorController = handsAnimator;
        HandsAnimator.applyRootMotion = false;

        handsLoaded = true;
    }

    /// <summary>
    /// speed is the length of the action in seconds. It sets the animator playback rate and the
    /// delay before RiflePrepear returns the state to ready.
    /// </summary>
    public void Shoot(float speed)
    {
        if (state == State.ready)
        {
            if (ammoCount > 0)
            {
                // While zoomed, no shot animation is triggered, but the state still changes to
                // shooting.
                if ((!HandsAnimator.GetBool("ZoomBool")) && (!RifleAnimator.GetBool("ZoomBool")))
                {
					// Restarting both animators at Idle lets a new shot trigger begin from a known
					// pose.
					HandsAnimator.Play("Idle");
					RifleAnimator.Play("Idle");

					HandsAnimator.SetTrigger("ShootTrigger");
                    RifleAnimator.SetTrigger("ShootTrigger");
                }

                // This reduces to shootDelay / speed. For example, a shootDelay of 2 with a speed
                // of 1 plays the animation at twice normal rate.
                HandsAnimator.speed = (0.001f * currentRifle.shootDelay) / speed * 1000;
                RifleAnimator.speed = (0.001f * currentRifle.shootDelay) / speed * 1000;

                state = State.shooting;
                // Started by name so that StopCoroutine("RiflePrepear") can cancel it.
                StartCoroutine("RiflePrepear", speed);

                if (currentRifle.type == Rifle.Type.auto)
                    DropCase();
            }
            else
            {
                Debug.Log("Out of ammo, reload needed!");
            }
        }
        else if (state == State.reloading)
        {
            if (ammoCount > 0)
            {
                StopCoroutine("RiflePrepear");

                HandsAnimator.speed = (0.001f * currentRifle.shootDelay) / speed * 1000;
                RifleAnimator.speed = (0.001f * currentRifle.shootDelay) / speed * 1000;

                HandsAnimator.SetTrigger("ShootTrigger");
                RifleAnimator.SetTrigger("ShootTrigger");

                state = State.shooting;
                StartCoroutine("RiflePrepear", speed);

                if (currentRifle.type == Rifle.Type.auto)
                    DropCase();
                Debug.Log("Instant switch!");
            }
        }
    }
    /// <summary>
    /// Reload does not check state. It only requires that neither animator is zoomed, and
    /// RiflePrepear refills ammoCount after speed seconds if the state is still reloading.
    /// </summary>
    public void Reload(float speed)
    {
        if ((!HandsAnimator.GetBool("ZoomBool")) && (!RifleAnimator.GetBool("ZoomBool")))
        {
            HandsAnimator.SetTrigger("ReloadTrigger");
            RifleAnimator.SetTrigger("ReloadTrigger");

            HandsAnimator.speed = (0.001f * currentRifle.reloadDelay) / speed * 1000;
            RifleAnimator.speed = (0.001f * currentRifle.reloadDelay) / speed * 1000;

            state = State.reloading;
            StartCoroutine("RiflePrepear", speed);
        }
    }
    /// <summary>
    /// Zoom can only start from ready. ZoomBool stays set for speed seconds, and Shoot and Reload
    /// check it to suppress their triggers.
    /// </summary>
    public void ZoomIn(float speed)
    {
        if (state == State.ready)
        {
            HandsAnimator.SetBool("ZoomBool", true);
            RifleAnimator.SetBool("ZoomBool", true);
            HandsAnimator.speed = (0.001f * currentRifle.zoomDelay) / speed * 1000;
            RifleAnimator.speed = (0.001f * currentRifle.zoomDelay) / speed * 1000;
            StartCoroutine("OnZoomEndCoroutine", speed);
        }
    }
    
    IEnumerator OnZoomEndCoroutine(float speed)
    {
        yield return new WaitForSeconds(speed);
        HandsAnimator.speed = 1f;
        RifleAnimator.speed = 1f;
        HandsAnimator.SetBool("ZoomBool", false);
        RifleAnimator.SetBool("ZoomBool", false);
    }

    /// <summary>
    /// Waits for both models to load, then tells the animators through PlayerLoaded and allows
    /// shooting.
    /// </summary>
    void Update()
    {
        if (state == State.loading)
        {
            if (handsLoaded && rifleLoaded)
            {
                HandsAnimator.SetBool("PlayerLoaded", true);
                RifleAnimator.SetBool("PlayerLoaded", true);
                state = State.ready;
            }
        }
    }

    // Прекращает состояние при котором игрок не может произвести выстрел
    public IEnumerator RiflePrepear(float delay)
    {
        yield return new WaitForSeconds(delay);

        // The refill happens only if the state is still reloading when the delay ends.
        if (state == State.reloading)
            ammoCount = currentRifle.ammoCount;

        if (HandsAnimator != null)
            HandsAnimator.speed = 1f;
		if (RifleAnimator != null)
			RifleAnimator.speed = 1f;
		state = State.ready;

    }

    /// <summary>
    /// Requires storage.CasePrefab and the spawn point found by LoadRifle.
    /// </summary>
    public void DropCase()
    {
        GameObject bulletCase = Instantiate(storage.CasePrefab, CaseSpawnpoint.position, CaseSpawnpoint.rotation) as GameObject;
    }
}
