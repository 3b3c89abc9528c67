// Stand-in for the SmartFox client (Sfs2X.SmartFox): a TCP connection whose received events wait in a queue until ProcessEvents().
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X
{
	public class SmartFox
	{
		private readonly object m_Lock = new object();
		private readonly Queue<BaseEvent> m_Events = new Queue<BaseEvent>();
		private readonly Dictionary<string, EventListenerDelegate> m_Listeners = new Dictionary<string, EventListenerDelegate>();
		private TcpClient m_Client;
		private NetworkStream m_Stream;
		private bool m_Connected;
		// Bumped on every connect and disconnect, so a reader thread of an old socket stays quiet.
		private int m_Session;

		public bool IsConnected
		{
			get { lock (m_Lock) return m_Connected; }
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			lock (m_Lock)
			{
				EventListenerDelegate d;
				m_Listeners.TryGetValue(eventType, out d);
				m_Listeners[eventType] = d + listener;
			}
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener)
		{
			lock (m_Lock)
			{
				EventListenerDelegate d;
				if (m_Listeners.TryGetValue(eventType, out d)) m_Listeners[eventType] = d - listener;
			}
		}

		// Connects at once; the outcome is reported as a CONNECTION event ("success", "errorMessage")
		// on the next ProcessEvents(). Events still queued from an earlier connection are dropped.
		public void Connect(string host, int port)
		{
			Close();
			TcpClient client = new TcpClient();
			client.NoDelay = true;
			try
			{
				client.Connect(host, port);
			}
			catch (Exception e)
			{
				client.Dispose();
				Enqueue(SFSEvent.CONNECTION, "success", false, "errorMessage", e.Message);
				return;
			}
			int session;
			NetworkStream stream = client.GetStream();
			lock (m_Lock)
			{
				m_Events.Clear();
				m_Client = client;
				m_Stream = stream;
				m_Connected = true;
				session = ++m_Session;
				m_Events.Enqueue(MakeEvent(SFSEvent.CONNECTION, "success", true, "errorMessage", null));
			}
			Thread reader = new Thread(() => ReadLoop(stream, session));
			reader.IsBackground = true;
			reader.Name = "SmartFox reader";
			reader.Start();
		}

		// A manual disconnect is reported as CONNECTION_LOST with reason "manual", as the real client does.
		public void Disconnect()
		{
			if (Close()) Enqueue(SFSEvent.CONNECTION_LOST, "reason", "manual");
		}

		public void Send(ExtensionRequest request)
		{
			NetworkStream stream;
			int session;
			lock (m_Lock)
			{
				if (!m_Connected) return;
				stream = m_Stream;
				session = m_Session;
			}
			try
			{
				lock (stream) SFSWire.Write(stream, request.ExtCmd, request.Parameters);
			}
			catch (Exception)
			{
				Lost(session);
			}
		}

		// Hands queued events to the listeners on the calling thread, one at a time, in arrival order.
		public void ProcessEvents()
		{
			while (true)
			{
				BaseEvent evt;
				EventListenerDelegate listener;
				lock (m_Lock)
				{
					if (m_Events.Count == 0) return;
					evt = m_Events.Dequeue();
					m_Listeners.TryGetValue(evt.Type, out listener);
				}
				if (listener != null) listener(evt);
			}
		}

		private void ReadLoop(NetworkStream stream, int session)
		{
			while (true)
			{
				ISFSObject msg = SFSWire.Read(stream);
				if (msg == null) break;
				lock (m_Lock)
				{
					if (session != m_Session) return;
					m_Events.Enqueue(MakeEvent(SFSEvent.EXTENSION_RESPONSE, "cmd", msg.GetUtfString("c"), "params", msg.GetSFSObject("p")));
				}
			}
			Lost(session);
		}

		private void Lost(int session)
		{
			lock (m_Lock)
			{
				if (session != m_Session || !m_Connected) return;
			}
			if (Close()) Enqueue(SFSEvent.CONNECTION_LOST, "reason", "unknown");
		}

		private bool Close()
		{
			TcpClient client;
			lock (m_Lock)
			{
				bool was = m_Connected;
				client = m_Client;
				m_Client = null;
				m_Stream = null;
				m_Connected = false;
				m_Session++;
				if (client == null) return false;
				client.Dispose();
				return was;
			}
		}

		private void Enqueue(string type, params object[] keyValues)
		{
			lock (m_Lock) m_Events.Enqueue(MakeEvent(type, keyValues));
		}

		private static BaseEvent MakeEvent(string type, params object[] keyValues)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			for (int i = 0; i < keyValues.Length; i += 2) args[(string)keyValues[i]] = keyValues[i + 1];
			return new SFSEvent(type, args);
		}
	}
}
