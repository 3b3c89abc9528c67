/*
 * A two-button dialog. Init fills the header and either the plain message or the resources message
 * with crystals, chosen by the resources flag, and stores the yes and cancel actions. Start
 * subscribes the buttons. Each click calls Hide before running its action, and a null action is
 * skipped.
 */
using System;

using UnityEngine;

public class YesNoDialog : DialogBasic
{

    public tk2dUIItem okbutton;
    public tk2dUIItem cancelbutton;

    public tk2dTextMesh header;

    public tk2dTextMesh message;

    public bool resources = false;
    public tk2dTextMesh messageResources;
    public GameObject crystals;
    public tk2dTextMesh crystalsValue;

    private Action OnYes = null;
    private Action OnCancel = null;

    /// <summary>
    /// Set resources before calling Init, because it decides which message object receives the text
    /// and whether the crystals object shows.
    /// </summary>
    public void Init(string headerText, string messageText, Action yesHandler, Action cancelAction)
    {
        message.gameObject.SetActive(!resources);
        messageResources.gameObject.SetActive(resources);
        crystals.SetActive(resources);
        if (resources)
        {
            messageResources.text = messageText; 
        }
        else
        {
            message.text = messageText;
        }
        header.text = headerText;
        OnYes = yesHandler;
        OnCancel = cancelAction;
    }

    public override void Start()
    {
        base.Start();
        okbutton.OnClick += OnOkClick;
        cancelbutton.OnClick += OnCancelClick;
    }

    private void OnCancelClick()
    {
        Hide();
        if (OnCancel != null)
        {
            OnCancel();
        }
    }
    private void OnOkClick()
    {
        Hide();
        if (OnYes != null)
        {
            OnYes();
        }
    }

    /// <summary>
    /// maxChars is raised to the text length so the mesh can hold every character.
    /// </summary>
    public void SetHeader(string text)
    {
        header.maxChars = text.Length;
        header.text = text;
    }
    /// <summary>
    /// Writes only to message, not messageResources.
    /// </summary>
    public void SetMessage(string text)
    {
        message.maxChars = text.Length;
        message.text = text;
    }
}
