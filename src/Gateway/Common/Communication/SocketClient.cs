/*
 * Keeps one TCP connection to the socket host. Start connects to Host at Port; a failed connect
 * reports Failed and starts nothing. Otherwise it starts a background reader that feeds raw bytes
 * to a DataReceiver, whose whole payloads are deserialized and raised through OnReceive, and then
 * reports success. Send frames an object with slEncode and writes it under _sendLock, so
 * concurrent senders don't interleave. Disconnect sets _closing before closing, so the reader's
 * resulting exception goes unreported. The reader clears _stream on exit, which makes IsConnected
 * false and Send refuse.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace Gateway.Common.Communication
{
	public enum ConnectStatus
	{
		Connected,
		Failed
	}

	public delegate void MessageDelegate(string message);
	public delegate void ConnectHandler(ConnectStatus status, string error);
	public delegate void ObjectHandler(object o);
	public delegate void SocketMessageHandler(string message);

	/// <summary>
	/// One TCP connection to the socket host: sends framed objects and hands out the ones that arrive
	/// </summary>
	public class SocketClient : IDisposable
	{
		/// <summary>
		/// Port of the socket host
		/// </summary>
		public static int Port = 4530;

		public string Host;
		public oSocketType Type;
		public long Sent;
		public long Received;

		public event ConnectHandler OnConnect;
		public event MessageDelegate OnFailure;
		public event ObjectHandler OnReceive;
		public event SocketMessageHandler OnMessage;

		TcpClient _client;
		NetworkStream _stream;
		readonly object _sendLock = new object();
		volatile bool _closing;

		public bool IsConnected
		{
			get { return _stream != null && !_closing; }
		}

		/// <summary>
		/// Connects to Host, raises OnConnect and then reads in the background
		/// </summary>
		public void Start()
		{
			try
			{
				_client = new TcpClient();
				_client.Connect(Host, Port);
				_stream = _client.GetStream();
			}
			catch (Exception ex)
			{
				if (OnConnect != null) { OnConnect(ConnectStatus.Failed, ex.Message); }
				return;
			}
			DataReceiver receiver = new DataReceiver();
			// Runs on the reader thread, so OnReceive handlers run there too, not on the thread
			// that called Start.
			receiver.OnDataArrived += delegate(byte[] payload)
			{
				object o = Serialization.Serializer.Deserialize(payload);
				if (OnReceive != null) { OnReceive(o); }
			};
			Thread reader = new Thread(delegate() { Read(_stream, receiver); });
			reader.IsBackground = true;
			reader.Start();
			// Raised only after the reader has started, so objects can reach OnReceive before
			// this; attach OnReceive before Start.
			if (OnConnect != null) { OnConnect(ConnectStatus.Connected, null); }
		}

		void Read(NetworkStream stream, DataReceiver receiver)
		{
			byte[] buffer = new byte[65536];
			try
			{
				int n;
				while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					Received += n;
					// Copied because buffer is overwritten by the next Read.
					byte[] chunk = new byte[n];
					System.Buffer.BlockCopy(buffer, 0, chunk, 0, n);
					receiver.Add(chunk);
				}
				if (OnMessage != null) { OnMessage("Connection closed by host"); }
			}
			catch (Exception ex)
			{
				if (!_closing && OnFailure != null) { OnFailure(ex.Message); }
			}
			_stream = null;
		}

		/// <summary>
		/// Writes the object framed; false when not connected or the write fails
		/// </summary>
		public bool Send(object o)
		{
			// Read once into a local, since the reader thread can set _stream to null between the
			// check and the write.
			NetworkStream stream = _stream;
			if (stream == null || _closing)
				return false;
			byte[] data = slEncode.Encode(o);
			try
			{
				lock (_sendLock)
				{
					stream.Write(data, 0, data.Length);
					Sent += data.Length;
				}
				return true;
			}
			catch (Exception ex)
			{
				if (OnFailure != null) { OnFailure(ex.Message); }
				return false;
			}
		}

		public void Disconnect()
		{
			_closing = true;
			if (_client != null)
				_client.Close();
		}

		public void Dispose()
		{
			Disconnect();
		}
	}
}
