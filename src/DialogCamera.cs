using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the camera tagged "DialogCamera" and makes the pop-up dialogs from the prefabs the
/// scene gives it, under its centre position.
/// </summary>
public class DialogCamera : MonoBehaviour
{
	public static DialogCamera Instance;

	// Every dialog prefab; a dialog is looked up by the prefab's name.
	public List<GameObject> dialogPrefabs = new List<GameObject>();

	public Transform centerPosition;

	private void Awake()
	{
		Instance = this;
		if (centerPosition == null)
		{
			centerPosition = transform;
		}
	}

	/// <summary>
	/// Instantiates the prefab named prefabName (the name of T when none is given) and returns its
	/// T. A missing prefab or component is an error of the scene setup, so it throws.
	/// </summary>
	public T CreateDailog<T>(string prefabName = null) where T : DialogBasic
	{
		if (string.IsNullOrEmpty(prefabName))
		{
			prefabName = typeof(T).Name;
		}
		GameObject prefab = dialogPrefabs.Find((GameObject p) => p != null && p.name == prefabName);
		if (prefab == null)
		{
			throw new UnityException("DialogCamera: no dialog prefab named " + prefabName);
		}
		GameObject go = Instantiate(prefab);
		go.transform.parent = centerPosition;
		go.transform.localPosition = Vector3.zero;
		T dialog = go.GetComponent<T>();
		if (dialog == null)
		{
			Destroy(go);
			throw new UnityException("DialogCamera: prefab " + prefabName + " has no " + typeof(T).Name);
		}
		return dialog;
	}
}
