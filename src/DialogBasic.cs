using UnityEngine;

/// <summary>
/// Base of the pop-up dialogs made by DialogCamera. Show() grows the panel from nothing to its
/// prefab scale over a few frames, Hide() shrinks it back and then destroys the dialog. Only the
/// scale moves, so the panel's localPosition stays where the prefab put it.
/// </summary>
public class DialogBasic : MonoBehaviour
{
	public enum State
	{
		Hided,
		Showing,
		Showed,
		Hiding
	}

	// Dialogs with a higher priority sit nearer the camera, in front of the others.
	public const int priorityAgreementDialog = 100;

	private const float AnimationTime = 0.2f;

	public int priority = 0;

	// The panel that grows and shrinks; the dialog's own object when the prefab names none.
	[SerializeField]
	protected GameObject dialog;

	// The object tagged "DialogCamera" (it carries the dialogs' Camera).
	protected GameObject dialogCamera;

	protected State state = State.Hided;

	private Vector3 restScale;
	private bool restScaleKept = false;
	private float progress = 1f;

	public virtual void Start()
	{
		FindDialog();
		dialogCamera = GameObject.FindGameObjectWithTag("DialogCamera");
		if (dialogCamera == null && DialogCamera.Instance != null)
		{
			dialogCamera = DialogCamera.Instance.gameObject;
		}
	}

	protected virtual void Update()
	{
		if (state == State.Showing)
		{
			progress += Time.deltaTime / AnimationTime;
			if (progress >= 1f)
			{
				SetShowed();
			}
			else
			{
				ApplyScale();
			}
		}
		else if (state == State.Hiding)
		{
			progress -= Time.deltaTime / AnimationTime;
			if (progress < 0f)
			{
				progress = 0f;
			}
			ApplyScale();
			if (progress <= 0f)
			{
				SetHided();
			}
		}
	}

	public virtual void Show()
	{
		FindDialog();
		gameObject.SetActive(true);
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x, pos.y, -priority);
		progress = 0f;
		ApplyScale();
		state = State.Showing;
	}

	public virtual void SetShowed()
	{
		progress = 1f;
		ApplyScale();
		state = State.Showed;
	}

	public void Hide()
	{
		if (state == State.Hiding)
		{
			return;
		}
		FindDialog();
		state = State.Hiding;
	}

	public void SetHided()
	{
		state = State.Hided;
		Destroy(gameObject);
	}

	private void FindDialog()
	{
		if (dialog == null)
		{
			dialog = gameObject;
		}
		if (!restScaleKept)
		{
			restScale = dialog.transform.localScale;
			restScaleKept = true;
		}
	}

	private void ApplyScale()
	{
		dialog.transform.localScale = restScale * progress;
	}
}
