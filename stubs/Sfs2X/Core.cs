// Stand-in for the SmartFox client's event types (Sfs2X.Core) and its message framing on the socket.
using System;
using System.Collections.Generic;
using System.IO;
using Sfs2X.Entities.Data;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public string Type { get; private set; }
		public Dictionary<string, object> Params { get; private set; }

		public BaseEvent(string type, Dictionary<string, object> args)
		{
			Type = type;
			Params = args ?? new Dictionary<string, object>();
		}
	}

	public class SFSEvent : BaseEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string EXTENSION_RESPONSE = "extensionResponse";

		public SFSEvent(string type, Dictionary<string, object> args) : base(type, args)
		{
		}
	}

	// One message on the wire: a 4-byte length, then an SFSObject { "c": command, "p": params }.
	internal static class SFSWire
	{
		public static void Write(Stream stream, string cmd, ISFSObject parameters)
		{
			SFSObject msg = SFSObject.NewInstance();
			msg.PutUtfString("c", cmd);
			msg.PutSFSObject("p", parameters ?? SFSObject.NewInstance());
			byte[] body = msg.ToBinary();
			byte[] frame = new byte[4 + body.Length];
			BitConverter.GetBytes(body.Length).CopyTo(frame, 0);
			body.CopyTo(frame, 4);
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		// Blocks until a whole message arrives; null when the connection closed or broke.
		public static ISFSObject Read(Stream stream)
		{
			try
			{
				byte[] head = ReadExactly(stream, 4);
				if (head == null) return null;
				byte[] body = ReadExactly(stream, BitConverter.ToInt32(head, 0));
				return body == null ? null : SFSObject.NewFromBinaryData(body);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static byte[] ReadExactly(Stream stream, int count)
		{
			byte[] buf = new byte[count];
			for (int got = 0; got < count; )
			{
				int n = stream.Read(buf, got, count - got);
				if (n <= 0) return null;
				got += n;
			}
			return buf;
		}
	}
}
