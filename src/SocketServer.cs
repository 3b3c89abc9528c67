using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// Owns the SmartFox client for the whole app (its object, "SocketServer", is kept across scenes).
/// Each frame it hands the client's queued events to their listeners; extension responses go to
/// SocketServerLink, except the matchmaking answers, which it raises itself.
/// </summary>
public class SocketServer : MonoBehaviour
{
	public delegate void OnBoolDgt(bool success);
	public delegate void OnLevelUpDgt(Money.MoneyTypes moneytype, int value);
	public delegate void OnBoosterRewardDgt(Money.MoneyTypes moneytype, long value);
	public delegate void OnIntIntDgt(int a, int b);
	public delegate void OnIntDgt(int a);
	public delegate void OnIntIntStringDgt(int a, int b, string s);
	public delegate void OnSocketServerDgt();

	// Created once, so it can be asked IsConnected before any SocketServer exists.
	public static SmartFox smartFox = new SmartFox();

	public event OnBoolDgt OnGameFinded;
	public event OnBoolDgt OnJoinedToGame;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
		smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
	}

	private void Update()
	{
		smartFox.ProcessEvents();
	}

	private void OnDestroy()
	{
		smartFox.RemoveEventListener(SFSEvent.CONNECTION, OnConnection);
		smartFox.RemoveEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		smartFox.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
	}

	public void CreateGameRoom(SniperArena.GameNames map, int battleMode)
	{
		SendRoomRequest("CreateGameRoom", map, battleMode);
	}

	public void FindGameRoom(SniperArena.GameNames map, int battleMode)
	{
		SendRoomRequest("FindGameRoom", map, battleMode);
	}

	private void SendRoomRequest(string cmd, SniperArena.GameNames map, int battleMode)
	{
		SocketServerLink.Instance.Send(cmd, "map", map.ToString(), "battle_mode", battleMode);
	}

	private void OnConnection(BaseEvent evt)
	{
		if ((bool)evt.Params["success"])
		{
			Debug.Log("SocketServer: connected");
		}
		else
		{
			Debug.LogWarning("SocketServer: connection failed: " + evt.Params["errorMessage"]);
		}
	}

	private void OnConnectionLost(BaseEvent evt)
	{
		Debug.LogWarning("SocketServer: connection lost: " + evt.Params["reason"]);
	}

	private void OnExtensionResponse(BaseEvent evt)
	{
		string cmd = (string)evt.Params["cmd"];
		ISFSObject data = (ISFSObject)evt.Params["params"];
		if (cmd == "OnGameFinded")
		{
			OnGameFinded?.Invoke(data.GetBool("success"));
		}
		else if (cmd == "OnJoinedToGame")
		{
			OnJoinedToGame?.Invoke(data.GetBool("success"));
		}
		else
		{
			SocketServerLink.Instance.HandleResponse(cmd, data);
		}
	}
}
