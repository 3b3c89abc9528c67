/*
 * Runs a timed special vision mode for the scope. A button press or Space toggles it, and
 * SwitchPower fades a black screen in and swaps the scene to a flat ambient color with no skybox,
 * lightmaps, clouds or gun lights. It then repeatedly scans enemies, giving each a detected or
 * hidden material from a random roll against its hideChance. While the state is on, Update spends
 * the battery, refreshes the counter and button mask, and reports usage to the server. Running out
 * or a second press calls Off, which runs SwitchPower in reverse and restores default materials.
 * The state moves off, poweron, on, poweroff, then off again.
 */
using System;
using System.Collections;

using GalreNor.Unity.Utils;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GameScopeControl))]
public class GameSpecialDevice : MonoBehaviour {
	
	
	//Переменные устройства
	public float worktime = 25F;
	/// <summary>
	/// Seconds between enemy scans, read from the helmet; Update raises it to at least 0.1 while
	/// the state is on.
	/// </summary>
	public float proctime = 3F;
	/// <summary>
	/// Seconds used so far; it only grows while the state is on, and remaining time is worktime
	/// minus this.
	/// </summary>
	public float workedtime = 0;
	/// <summary>
	/// Length of each black-screen fade; a full switch in either direction waits it twice.
	/// </summary>
	public float switchTime = 1F;
	
	/// <summary>
	/// SwitchPower holds poweron and poweroff while it fades, and only the coroutine itself sets on
	/// and off.
	/// </summary>
	public GameSpecialDevice.States state;
	
	public GameActionButtons actionButtons;

	public tk2dCamera guicamera;
	public BlackScreen blackScreen;
	public GameObject gunLights;
	public GameSpawnPoints spawnPoints;
	
	
	/// <summary>
	/// Awake fills the def materials from the enemy prefab so switch-off can restore them; scans
	/// apply the detected and hided materials.
	/// </summary>
	public SpecialMaterials specialMaterials;
	[Serializable]
	public class SpecialMaterials{
		public Material defBodyMaterial; 
		public Material defHeadMaterial;
		public Material detectedBodyMaterial;
		public Material detectedHeadMaterial;
		public Material defWeaponMaterial;
		public Material hidedMaterial;
	}
	
	
	public tk2dTextMesh counterMesh;
	public GameSpecialDeviceEffect noiseEffect;
	/// <summary>
	/// Awake sets this to the scene's ambient light so that switching off can restore it.
	/// </summary>
	public Color normalColor;
	public Color specialColor;
	
	public Renderer clouds = null;
	public Renderer cloudsAlpha = null;
	public Renderer mountains = null;
	/// <summary>
	/// Scene skybox saved in Start, cleared while vision is on and put back on switch-off.
	/// </summary>
	private Material skybox;
	
	/// <summary>
	/// Lets the low-battery sound start only once per activation; On and Reset clear it.
	/// </summary>
	private bool vision_finish = false;
	
	private Behaviour flareLayer;
	
	private SpecialButton specialButton;
	
	
	/// <summary>
	/// Recomputes the budget from the current helmet and weapon and refunds all used time, hiding
	/// the special button when the budget is zero. It uses specialButton, so Start must have run
	/// first.
	/// </summary>
	public void Reset(){
		worktime = Helmets.GetActiveHelmet().attributes.battery + Weapons.GetActiveWeapon().ir_bonus;
		proctime = Helmets.GetActiveHelmet().attributes.frequencyTech;
		workedtime = 0f;
		vision_finish = false;
		counterMesh.text = Mathf.Ceil(worktime).ToString();
		if(worktime == 0) {
			specialButton.gameObject.SetActive(false);
		}
		specialButton.SetMask(worktime, workedtime);
	}
	
	void Awake() {
		switch(SniperArena.gametoload){
			case(SniperArena.GameNames.Map04):
				// On this map the whole map prefab counts as gun lights and is hidden while vision
				// is on.
				gunLights = GameEnvironment.environmentGame.mapPrefab;
				break;
			default:
				Debug.Log("Skip");
				break;
		}

		
		gameObject.AddComponent<LightmapsBehaviour>();
		flareLayer = (GetComponent<GameScopeControl>().mainCamera.GetComponent("FlareLayer") as Behaviour);
		
		//изменяем цвета ночного и дневного прицела
		normalColor = RenderSettings.ambientLight;
		
		//fog
		if(clouds != null) {
			clouds.material.SetFloat("_AMultiplier",1f);
			cloudsAlpha.material.SetFloat("_AMultiplier",1f);
			mountains.material.SetFloat("_AMultiplier",1f);
			mountains.material.renderQueue = 2970;
		}
		
		// Records the enemy prefab's default materials by tag so that SwitchPower(false) can put
		// them back after scans have swapped them.
		GameObjectUtil.IterateChildren(EnemyCharacter.enemy.standPrefab, 
			(GameObject go) => {
				if(go.GetComponent<SkinnedMeshRenderer>()!=null) {
					SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
				  	if(go.tag == "EnemyMeshBody"){
						specialMaterials.defBodyMaterial = smr.sharedMaterial;
					} 
					if(go.gameObject.tag == "EnemyMeshHead") {
						specialMaterials.defHeadMaterial = smr.sharedMaterial;
					}
				}
				if(go.GetComponent<MeshRenderer>()!=null) {
					MeshRenderer mr = go.GetComponent<MeshRenderer>();
					if(go.gameObject.tag == "EnemyMeshWeapon") {
						specialMaterials.defWeaponMaterial = mr.sharedMaterial;
					}
				}
			}, true
		);
		    
	}



    /// <summary>
    /// Static, so every instance of this component shares the three-second send limit.
    /// </summary>
    static long last_sent_time = 0;
	
	/// <summary>
	/// Reads helmet and weapon like Reset does but keeps workedtime. It also subscribes to the hide
	/// button and saves the skybox.
	/// </summary>
	void Start () {
		worktime = Helmets.GetActiveHelmet().attributes.battery + Weapons.GetActiveWeapon().ir_bonus;
		proctime = Helmets.GetActiveHelmet().attributes.frequencyTech;
		actionButtons.hideButton.OnDown += OnSpecialButtonDown;

		skybox = RenderSettings.skybox;

		UpdateCounter();
		specialButton = actionButtons.hideButton.GetComponent<SpecialButton>();
		if(worktime == 0) {
			specialButton.gameObject.SetActive(false);
		}
		specialButton.SetMask(worktime, workedtime);
	}
	public GameObject freeScope;
	
	void Update () {
		// Skips the mask until some time is used, so an unused device keeps the mask set in Start
		// or Reset.
		if(worktime > 0f && workedtime > 0f && specialButton.gameObject.activeSelf) {
				specialButton.SetMask(worktime, workedtime);	
			}

		if(worktime == 0) {
			specialButton.gameObject.SetActive(false);	
		}			

		// Each press of Space toggles the scope once; the state checks in On and Off ignore a press
		// until the current switch finishes.
		if(SniperArena.inputType == SniperArena.InputType.mouse && tk2dUIManager.Instance.InputEnabled && Input.GetKeyDown(KeyCode.Space)) {
			OnSpecialButtonDown();
		}

		if(this.state == GameSpecialDevice.States.on) {
			// Floors the scan interval at 0.1 seconds and keeps the line sweep no longer than it.
			// Because each scan waits proctime plus half a sweep, one sweep ends before the next
			// begins.
			if(proctime<0.1) {
				proctime = 0.1F;
			}
			if(proctime<noiseEffect.speedtime){
				noiseEffect.speedtime = proctime;
			}
			workedtime += Time.deltaTime;
			// Stops once the budget is spent; worktime 25 with workedtime 25.01 leaves -0.01, so
			// Off runs this frame.
			if(!IsAllowWorking()) {
				Off();
			}

			UpdateCounter();

			// The warning loop starts once fewer than 5 seconds remain, for example after 20.1 of
			// 25 seconds.
			if (!vision_finish && (worktime - workedtime) < 5)
			{				
				Sounds.game.PlaySoundLoop("vision_finish", 1);
				vision_finish = true;
			}

			long nowTime = Util.GetUTCUnixTimeSecs();

			// Reports used seconds rounded up at most once every 3 seconds, so 7.3 is sent as 8.
			if(nowTime - last_sent_time >= 3) {
                SocketServerLink.Instance.SendIRWorkTime((int) System.Math.Ceiling(workedtime));          
				last_sent_time = nowTime;
			}
		}
	}
	
	private bool IsAllowWorking() {
		if(worktime - workedtime <= 0) { 
			return false;
		}
		
		return true;
	}
	
	private void OnSpecialButtonDown(){
		if(state == States.off) {
			On();
		
		} else if(state == States.on) {
			Off();
		}
	}
	
	/// <summary>
	/// Shows remaining seconds rounded up, so 25 minus 3.2 gives 21.8 and displays 22; Commit
	/// rebuilds the text mesh.
	/// </summary>
	public void UpdateCounter() {
		counterMesh.text = Mathf.Ceil((worktime - workedtime)).ToString();
		counterMesh.Commit();
	}
	
	//Включение
	private void On(){
		// Refuses to start with no time left, so an empty battery never enters poweron.
		if(state == States.off && IsAllowWorking()){			
			state = States.poweron;
			vision_finish = false;
			StartCoroutine("SwitchPower", true);	
		}	
	}
	
	//Выключение
	public void Off(){
		if(state == States.on || state == States.poweron) {
			// Stopping by name ends any running switch-on or scan loop before the switch-off
			// starts, so the two never change the scene and materials at the same time.
			StopCoroutine("SwitchPower");
			state = States.poweroff;
			StartCoroutine("SwitchPower", false);
			Sounds.game.StopSound("vision_scan");
			Sounds.game.StopSound("vision_finish");
		}			
	}

	

	
	
	
	
	//Включение/Выключение устройства
	IEnumerator SwitchPower(bool isOn){	
		// Both directions first fade the black screen in over switchTime, one unit in front of the
		// noise effect by depth, so the scene change happens behind it.
		this.blackScreen.showhideSpeed = switchTime;
		blackScreen.transform.localPosition = new Vector3(blackScreen.transform.localPosition.x, blackScreen.transform.localPosition.y, this.noiseEffect.transform.localPosition.z - 1F);
		blackScreen.showFlag = true;
		yield return new WaitForSeconds(this.switchTime);



		if(isOn)
		{	
			flareLayer.enabled = false;		
			
			// Errors in the scene swap are logged and the switch carries on, so the state still
			// reaches on.
			try {
				Sounds.game.PlaySound("vision_activate");
				Sounds.game.PlaySoundLoop("vision_scan", 1);
				RenderSettings.skybox = null;
				RenderSettings.ambientLight = this.specialColor;
				this.gameObject.GetComponent<LightmapsBehaviour>().DisableLightmaps(this.specialColor);//Disable lightmap and change fog
				if(clouds!=null) {
					mountains.enabled = false;
					clouds.enabled = false;
					cloudsAlpha.enabled = false;
				}
				if(gunLights!=null) {
					gunLights.SetActive(false);
				}

				noiseEffect.On();
			
				blackScreen.hideFlag = true;
			}  catch(Exception e) {
					LogCallback.Instance.Trace("SwitchPower on", e.ToString() + " end " );
			}
				
			// This second wait lets the black screen fade out before scanning begins.
			yield return new WaitForSeconds(this.switchTime);
			if(GetComponent<GameScopeControl>().InScope()){
				freeScope.SetActive(false);
			}
			this.state = States.on;
			// Each pass waits proctime, starts a line sweep and waits half the sweep. It then
			// rolls detection for each enemy that is on team 0 or not on the player's team.
			while(IsAllowWorking())
			{
				yield return new WaitForSeconds(this.proctime);
				this.noiseEffect.AnimateLines();
				yield return new WaitForSeconds(this.noiseEffect.speedtime/2);
				foreach(GameEnemy enemy in this.spawnPoints.GetEnemies()){
					
					if(enemy.team == 0 || enemy.team != SAUser.my_team) {
						// The integer Range gives 0 to 99; with hideChance 30, a roll of 31 or
						// more reveals the enemy and 30 or less hides it, while the location
						// booster always reveals.
						float chance = UnityEngine.Random.Range(0,100);
						bool chanceOverride = SAUser.GetBoosterState(SniperArena.BoosterTypes.location);
						SkinnedMeshRenderer[] meshParts = enemy.GetComponentsInChildren<SkinnedMeshRenderer>();
						
						foreach(SkinnedMeshRenderer mesh in meshParts){
							if(mesh.tag == "EnemyMeshHead"){
							
								if(chance > enemy.hideChance || chanceOverride) {
									mesh.material = this.specialMaterials.detectedHeadMaterial;
								}
							}
							if(mesh.tag == "EnemyMeshBody")
							{
								if(chance > enemy.hideChance || chanceOverride) {
									mesh.material = this.specialMaterials.detectedBodyMaterial;
								}
							} 
							
							// Hides a part only when the roll fails, no booster is active and the
							// part's shared material is not one of the detected materials.
							if(chance <= enemy.hideChance && !chanceOverride 
								&& mesh.sharedMaterial != specialMaterials.detectedHeadMaterial 
								&& mesh.sharedMaterial != specialMaterials.detectedBodyMaterial) 
							{
								mesh.material = specialMaterials.hidedMaterial;
							}
						}
						
						
						MeshRenderer[] meshWeaponParts = enemy.GetComponentsInChildren<MeshRenderer>();
						foreach (MeshRenderer mesh in meshWeaponParts) {
							if(mesh.tag == "EnemyMeshWeapon") {
								if(chance > enemy.hideChance || chanceOverride) {
									// Revealed weapons take the detected head material.
									mesh.material = this.specialMaterials.detectedHeadMaterial;
								}
								if(chance <= enemy.hideChance && !chanceOverride && mesh.sharedMaterial != specialMaterials.detectedHeadMaterial) {
									mesh.material = specialMaterials.hidedMaterial;
								}
							}
						}
					}
				}
			}
			// Reached when the budget runs out inside the loop; Off then starts the switch-off.
			Off();
			yield break;
		} 
		else
		{
			try {
				Sounds.game.PlaySound("vision_deactivate");
				this.noiseEffect.Off();
				//enable lightmaps and restore skybox
				this.gameObject.GetComponent<LightmapsBehaviour>().EnableLightmaps();
				RenderSettings.skybox = this.skybox;
			} catch (Exception) {
					LogCallback.Instance.Trace("SwitchPower 1", string.Empty);
			}
			
			try	{				
				RenderSettings.ambientLight = this.normalColor;
				if(clouds!=null) {
					mountains.enabled = true;
					clouds.enabled = true;
					cloudsAlpha.enabled = true;
				}
				if(gunLights!=null) {
						
					gunLights.SetActive(true);
				}
				
				flareLayer.enabled = true;	

			
			
				// Restores the Awake defaults on every opposing enemy, undoing any detected or
				// hidden material left by scans.
				foreach(GameEnemy enemy in this.spawnPoints.GetEnemies()){ 
					if(enemy.team == 0 || enemy.team != SAUser.my_team) {
						SkinnedMeshRenderer[] meshParts = enemy.GetComponentsInChildren<SkinnedMeshRenderer>();
						foreach(SkinnedMeshRenderer mesh in meshParts){
							if(mesh.tag == "EnemyMeshHead"){
								mesh.material = this.specialMaterials.defHeadMaterial;
							}
							if(mesh.tag == "EnemyMeshBody"){
								mesh.material = this.specialMaterials.defBodyMaterial;
							}
						}
						MeshRenderer[] meshWeaponParts = enemy.GetComponentsInChildren<MeshRenderer>();
						foreach (MeshRenderer mesh in meshWeaponParts) {
							if(mesh.tag == "EnemyMeshWeapon") {
								mesh.material = this.specialMaterials.defWeaponMaterial;
							}
						}
					}
				}
				blackScreen.hideFlag = true;
			}  catch(Exception) {
					LogCallback.Instance.Trace("SwitchPower 2", string.Empty);
			}			
			
			yield return new WaitForSeconds(this.switchTime);
			// off is set only after the fade-out wait, so On ignores presses until then.
			this.state = States.off;
			yield break;
		}
	}
	
	public enum States{
		off,
		poweron,
		on,
		poweroff
	}
}
