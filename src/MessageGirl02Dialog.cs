using UnityEngine;

/// <summary>
/// A message dialog: a header, a message and an OK button that closes it.
/// </summary>
public class MessageGirl02Dialog : DialogBasic
{
	public tk2dUIItem okButton;

	public tk2dTextMesh header;

	public tk2dTextMesh message;

	public override void Start()
	{
		base.Start();
		okButton.OnClick += Hide;
	}

	public void SetHeader(string text)
	{
		// maxChars is raised to the text length so the text isn't cut short.
		header.maxChars = text.Length;
		header.text = text;
		header.Commit();
	}

	public void SetMessage(string text)
	{
		message.maxChars = text.Length;
		message.text = text;
		message.Commit();
	}
}
