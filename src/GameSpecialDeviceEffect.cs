/*
 * Draws the vision overlay: a background that scrolls down and back up each frame, and two lines
 * that sweep across the screen in opposite directions each time AnimateLines is called. All
 * positions come from the tk2dCamera at the root of the parent, which Start must find before any
 * sweep or Off. speedtime sets the sweep length, and GameSpecialDevice shortens it to match its
 * scan interval.
 */
using UnityEngine;
using System.Collections;

public class GameSpecialDeviceEffect : MonoBehaviour {
	//Файлы текстур
	public Transform upperBgLine;
	public Transform lowerBgLine;
	public Transform background;

	
	public Transform upperLine;
	public Transform lowerLine;
	
	public GameObject lines;
	
	//Параметры текстур
	public float backgroundspeed = 5.0F;

	/// <summary>
	/// Seconds one sweep takes.
	/// </summary>
	public float speedtime = 1.0F;
	
	private bool isDownMove = true;
	
	//Переменны
	private tk2dCamera guicamera;
	private bool isStart = false;

	// Use this for initialization
	void Start () {
		guicamera = transform.parent.root.GetComponent<tk2dCamera>();
		
		SetupBgLines();
		
		isStart = true;
	}
	
	public void On() {
		gameObject.SetActive(true);
	}
	
	//Помные анимации по линиям
	public void AnimateLines(){
		StartCoroutine("LinesAnimation");
	}
	
	private IEnumerator LinesAnimation(){
		lines.SetActive(true);
		// The lines start 50 units beyond the top and bottom edges and lerp to the opposite side;
		// with speedtime 1, at t 0.5 each sits halfway.
		upperLine.localPosition = new Vector3(upperLine.localPosition.x, guicamera.ScreenExtents.yMax + 50F, upperLine.localPosition.z);
		lowerLine.localPosition = new Vector3(lowerLine.localPosition.x, guicamera.ScreenExtents.yMin - 50F, lowerLine.localPosition.z);
	
		float t = 0.0F;
		while( t < speedtime ){
			upperLine.localPosition = new Vector3(upperLine.localPosition.x, Mathf.Lerp(guicamera.ScreenExtents.yMax + 50F, guicamera.ScreenExtents.yMin - 50F, t / speedtime),
				upperLine.localPosition.z);
			lowerLine.localPosition = new Vector3(lowerLine.localPosition.x, Mathf.Lerp(guicamera.ScreenExtents.yMin - 50F, guicamera.ScreenExtents.yMax + 50F, t / speedtime),
				lowerLine.localPosition.z);
			
			yield return 0;
			t += Time.deltaTime;
		}
		lines.SetActive(false);
	}

	public void Off() {
		try {
			StopCoroutine("LinesAnimation");
			upperLine.localPosition = new Vector3(upperLine.localPosition.x, guicamera.ScreenExtents.yMax + 5F, upperLine.localPosition.z);
			lowerLine.localPosition = new Vector3(lowerLine.localPosition.x, guicamera.ScreenExtents.yMin - 5F, lowerLine.localPosition.z);
			gameObject.SetActive(false);
		} catch(System.Exception)
		{
			LogCallback.Instance.Trace("Off isStart " + isStart, string.Empty);
		}
	}
	
	private void SetupBgLines() {
		upperBgLine.localPosition = new Vector3(upperBgLine.localPosition.x, guicamera.ScreenExtents.yMax + 5F, upperBgLine.localPosition.z);
		lowerBgLine.localPosition = new Vector3(lowerBgLine.localPosition.x, guicamera.ScreenExtents.yMin - 5F, lowerBgLine.localPosition.z);
	}

	void Update () {
		// Moves backgroundspeed units per frame, not scaled by time, and reverses at -450 going
		// down and at 0 going up.
		background.localPosition = new Vector3(background.localPosition.x, background.localPosition.y - (isDownMove ? backgroundspeed : -backgroundspeed), background.localPosition.z); 
		if(isDownMove) {
			if(background.localPosition.y <= -450) {
				isDownMove = false;
			}
		}
	
		if(!isDownMove) {
			if(background.localPosition.y >= 0) {
				isDownMove = true;
			}
		}
	}
}
