// Stand-in: the relay gateway (the socket host that CommunicationLayer talks to), which can't be
// had here. It listens on 127.0.0.1, registers each connection as the Sender or the Receiver of
// an id, tells every connection the registered ids, joins a Sender to the Receiver that it asks
// for, and passes a joined Sender's objects on unchanged.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Gateway.Common;

namespace Relay
{
	public class RelayHost : IDisposable
	{
		class Connection
		{
			public TcpClient Client;
			public Connection Target;
		}

		readonly TcpListener listener;
		readonly List<Connection> connections = new List<Connection>();
		readonly Dictionary<string, Connection> receivers = new Dictionary<string, Connection>();

		public RelayHost(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public void Start()
		{
			listener.Start();
			Thread accept = new Thread(Accept);
			accept.IsBackground = true;
			accept.Start();
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					Connection c = new Connection { Client = listener.AcceptTcpClient() };
					lock (connections) connections.Add(c);
					Thread reader = new Thread(delegate() { Read(c); });
					reader.IsBackground = true;
					reader.Start();
				}
			}
			catch (SocketException) { } // stopped
			catch (ObjectDisposedException) { }
		}

		void Read(Connection c)
		{
			DataReceiver receiver = new DataReceiver();
			receiver.OnDataArrived += delegate(byte[] payload) { Handle(c, payload); };
			byte[] buffer = new byte[65536];
			try
			{
				NetworkStream stream = c.Client.GetStream();
				int n;
				while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					byte[] chunk = new byte[n];
					Buffer.BlockCopy(buffer, 0, chunk, 0, n);
					receiver.Add(chunk);
				}
			}
			catch (Exception) { } // the connection went away
			lock (connections)
			{
				connections.Remove(c);
				foreach (string id in new List<string>(receivers.Keys))
					if (receivers[id] == c)
						receivers.Remove(id);
			}
			c.Client.Close();
		}

		void Handle(Connection c, byte[] payload)
		{
			object o = Serialization.Serializer.Deserialize(payload);
			oAction action = o as oAction;
			lock (connections)
			{
				if (o is oRequest)
				{
					oRequest r = (oRequest)o;
					if (r.Type == oSocketType.Receiver)
						receivers[r.Id] = c;
					oIdList list = new oIdList();
					list.List.AddRange(receivers.Keys);
					foreach (Connection other in connections)
						Write(other, slEncode.Encode(list));
				}
				else if (action != null && action.Type == oActionType.Connect)
				{
					if (receivers.ContainsKey(action.Param ?? ""))
						c.Target = receivers[action.Param];
					else
						Write(c, slEncode.Encode(oAction.Create(oActionType.Failure, "No receiver for " + action.Param)));
				}
				else if (c.Target != null)
				{
					byte[] framed = new byte[payload.Length + 4];
					Buffer.BlockCopy(BitConverter.GetBytes(payload.Length), 0, framed, 0, 4);
					Buffer.BlockCopy(payload, 0, framed, 4, payload.Length);
					Write(c.Target, framed);
				}
				else
					Write(c, slEncode.Encode(oAction.Create(oActionType.Failure, "Not joined")));
			}
		}

		static void Write(Connection c, byte[] data)
		{
			try
			{
				c.Client.GetStream().Write(data, 0, data.Length);
			}
			catch (Exception) { } // its reader cleans up
		}

		public void Dispose()
		{
			listener.Stop();
			lock (connections)
				foreach (Connection c in connections)
					c.Client.Close();
		}
	}
}
