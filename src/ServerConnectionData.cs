// One game server the player can pick: its shown name and its address.
public class ServerConnectionData
{
	public string name = string.Empty;
	public string host = "localhost";
	public int port = 9933;
}
