// Stand-in for the game's SmartFox server: accepts the client on loopback, records its requests and sends only what the host gives it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

public class GameServer : IDisposable
{
	public class Request
	{
		public readonly string Command;
		public readonly ISFSObject Params;

		public Request(string command, ISFSObject parameters)
		{
			Command = command;
			Params = parameters;
		}

		public override string ToString()
		{
			List<string> args = new List<string>();
			foreach (string key in Params.GetKeys())
			{
				args.Add(key + "=" + Params.GetData(key).Data);
			}
			return Command + "(" + string.Join(", ", args) + ")";
		}
	}

	private readonly object m_Lock = new object();
	private readonly TcpListener m_Listener;
	private readonly List<Request> m_Requests = new List<Request>();
	private readonly HashSet<Request> m_Taken = new HashSet<Request>();
	private TcpClient m_Client;
	private bool m_Running = true;

	public int Port { get; private set; }

	// port 0 takes any free port; read Port for the one in use.
	public GameServer(int port = 0)
	{
		m_Listener = new TcpListener(IPAddress.Loopback, port);
		m_Listener.Start();
		Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
		Thread accept = new Thread(AcceptLoop);
		accept.IsBackground = true;
		accept.Name = "GameServer accept";
		accept.Start();
	}

	// Every request received so far, oldest first (a copy).
	public List<Request> Requests
	{
		get { lock (m_Lock) return new List<Request>(m_Requests); }
	}

	public bool IsClientConnected
	{
		get { lock (m_Lock) return m_Client != null && m_Client.Connected; }
	}

	public bool WaitForClient(int timeoutMs = 2000)
	{
		DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
		lock (m_Lock)
		{
			while (m_Client == null)
			{
				int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
				if (left <= 0 || !Monitor.Wait(m_Lock, left)) return m_Client != null;
			}
			return true;
		}
	}

	// The oldest request with this command that no earlier WaitForRequest returned; null on timeout.
	public Request WaitForRequest(string cmd, int timeoutMs = 2000)
	{
		DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
		lock (m_Lock)
		{
			while (true)
			{
				foreach (Request r in m_Requests)
				{
					if (r.Command == cmd && m_Taken.Add(r)) return r;
				}
				int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
				if (left <= 0) return null;
				Monitor.Wait(m_Lock, left);
			}
		}
	}

	public void ClearRequests()
	{
		lock (m_Lock)
		{
			m_Requests.Clear();
			m_Taken.Clear();
		}
	}

	// Sends a response or push to the connected client; it arrives there as EXTENSION_RESPONSE (cmd, params).
	// Waits up to two seconds for the client to be accepted.
	public void Send(string cmd, ISFSObject parameters)
	{
		WaitForClient();
		TcpClient client;
		lock (m_Lock) client = m_Client;
		if (client == null) throw new InvalidOperationException("GameServer: no client connected");
		NetworkStream stream = client.GetStream();
		lock (stream) SFSWire.Write(stream, cmd, parameters);
	}

	// Closes the client's connection (it sees CONNECTION_LOST) and keeps listening.
	public void DropClient()
	{
		lock (m_Lock)
		{
			if (m_Client != null) m_Client.Dispose();
			m_Client = null;
		}
	}

	public void Dispose()
	{
		lock (m_Lock)
		{
			m_Running = false;
			Monitor.PulseAll(m_Lock);
		}
		m_Listener.Stop();
		DropClient();
	}

	private void AcceptLoop()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = m_Listener.AcceptTcpClient();
			}
			catch (Exception)
			{
				return;
			}
			client.NoDelay = true;
			// The stream is taken before the client is published: a reconnect or Dispose may close it
			// before the reader starts.
			NetworkStream stream = client.GetStream();
			lock (m_Lock)
			{
				if (!m_Running)
				{
					client.Dispose();
					return;
				}
				// One game client: a reconnect replaces the old connection.
				if (m_Client != null) m_Client.Dispose();
				m_Client = client;
				Monitor.PulseAll(m_Lock);
			}
			Thread reader = new Thread(() => ReadLoop(client, stream));
			reader.IsBackground = true;
			reader.Name = "GameServer reader";
			reader.Start();
		}
	}

	private void ReadLoop(TcpClient client, NetworkStream stream)
	{
		while (true)
		{
			ISFSObject msg = SFSWire.Read(stream);
			lock (m_Lock)
			{
				if (msg == null)
				{
					if (m_Client == client) m_Client = null;
					client.Dispose();
					return;
				}
				m_Requests.Add(new Request(msg.GetUtfString("c"), msg.GetSFSObject("p")));
				Monitor.PulseAll(m_Lock);
			}
		}
	}
}
