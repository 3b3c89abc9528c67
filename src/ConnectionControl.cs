using UnityEngine;

/// <summary>
/// The connection setting of the scene: where SocketServer's client connects.
/// </summary>
public class ConnectionControl : MonoBehaviour
{
	public string host = "localhost";
	public int port = 9933;
	public bool connectOnStart = true;

	private void Start()
	{
		if (connectOnStart && !SocketServer.smartFox.IsConnected)
		{
			SocketConnect();
		}
	}

	// The outcome arrives as a CONNECTION event on a later frame.
	public void SocketConnect()
	{
		Debug.Log("ConnectionControl: connecting to " + host + ":" + port);
		SocketServer.smartFox.Connect(host, port);
	}
}
