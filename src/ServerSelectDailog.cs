/*
 * Builds the server list dialog in one call: Instantiate creates it through DialogCamera, hands
 * the server map and selection callback to its controller, and shows it. The back button hides it.
 */
using System.Collections.Generic;

public class ServerSelectDailog : DialogBasic
{
    public tk2dCameraAnchor anchor;
    public tk2dUIItem backButton;

    [UnityEngine.SerializeField]
    private ServerSelectController controller;

    public static DialogBasic Instantiate(Dictionary<int, ServerConnectionData> servers, System.Action<ServerConnectionData> OnSelect)
    {
        ServerSelectDailog d = DialogCamera.Instance.CreateDailog<ServerSelectDailog>("ServerSelectDialog");
        d.controller.servers = servers;
        d.controller.OnSelect += OnSelect;

        d.Show();

        return d;
    }

    public override void Start()
    {
        base.Start();
        anchor.AnchorCamera = dialogCamera.GetComponent<UnityEngine.Camera>();
        backButton.OnClick += Hide;
    }
}
