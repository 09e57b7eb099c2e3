using System;
using System.Collections.Generic;
using Gateway.Common.DesktopShare;

namespace Gateway.Common.Communication{
	/// <summary>
	/// Class for communicate wtih a V2 Socket Host.
	/// Creates a sender and a receiver to Host
	/// </summary>
    public class CommunicationLayer : IDisposable
    {
        /// <summary>
        /// Sent in both connection requests to identify this side; set it before Start.
        /// </summary>
        private string _id = Guid.NewGuid().ToString(); // current id
        /// <summary>
        /// Random until set, so no host id list can match it and no connect is sent.
        /// </summary>
        private string _otherID = Guid.NewGuid().ToString(); // other client id
        private SocketClient _sender;   // downstream client
        private SocketClient _receiver; // upstream client
        private oIdList IdList = new oIdList(); // contains a list of id's of open connections
        /// <summary>
        /// Never reset, so OnConnect is raised at most once per instance.
        /// </summary>
        private bool AllConnected = false; // indicator for connected sender or recevier
        public int LastChange;  // last tickcount

        /// <summary>
        /// Gets or sets the local ID
        /// </summary>
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Gets or sets the ID of the other remote connection
        /// </summary>
        public string OtherID
        {
            get { return _otherID; }
            set { _otherID = value; }
        }

        /// <summary>
        /// returns the received bytes
        /// </summary>
        public long Received
        {
            // Throws until Start has created the clients; the same holds for Sent.
            get { return _receiver.Received; }
        }

        /// <summary>
        /// returns the sent bytes
        /// </summary>
        public long Sent
        {
            get { return _sender.Sent; }
        }

		/// <summary>
		/// Event for triggering log information
		/// </summary>
		/// <param name="message">information to log</param>
        public delegate void uiLogHandler(string message);
        public event uiLogHandler OnLog;

        /// <summary>
        /// Does nothing
        /// </summary>
        public void Dispose()
        {
        }

		/// <summary>
		/// Event indicating a communication exception (called OnFailure because it contains all errornces during connection
		/// </summary>
		/// <param name="error"></param>
        public delegate void FailureHandler(string error);
        public event FailureHandler OnFailure;

		/// <summary>
		/// Event indicating that both conenctions (receiver and sender) are correct connected
		/// </summary>
        public delegate void ConnectedHandler();
        public event ConnectedHandler OnConnect;

		/// <summary>
		/// Event for all received objects except id lists and actions
		/// </summary>
        public delegate void ObjectDelegate(object _object);
        public event ObjectDelegate OnObject;
        
		/// <summary>
		/// Event for ping operation
		/// </summary>
        public delegate void LogHandler(string message);
        public event LogHandler OnPing;        

		/// <summary>
		/// Start 2 connections to the host using the hostip, check the current status connector for more information.
		/// </summary>
		/// <param name="ip"></param>
		public void Start(string ip)
        {
            // A second Start is ignored, so one instance connects only once, even after Stop.
            if (_sender != null)
                return;

			// create the sender
            _sender = new SocketClient();
            _sender.Host = ip;
            _sender.Type = oSocketType.Sender;
            _sender.OnFailure += new MessageDelegate(sender_OnFailure);
            _sender.OnConnect += new ConnectHandler(sender_OnConnect);
            _sender.OnReceive += new ObjectHandler(sender_OnReceive);
            _sender.OnMessage += new SocketMessageHandler(sender_OnMessage);

			// create the receiver
            _receiver = new SocketClient();
            _receiver.Host = ip;
            _receiver.Type = oSocketType.Receiver;
            _receiver.OnFailure += new MessageDelegate(receiver_OnFailure);
            _receiver.OnConnect += new ConnectHandler(_receiver_OnConnect);
            _receiver.OnReceive += new ObjectHandler(receiver_OnReceive);
            _receiver.OnMessage += new SocketMessageHandler(_receiver_OnMessage);
            
			// connect to host
            _sender.Start();
            _receiver.Start();
        }

		/// <summary>
        /// Disconnect from host
        /// </summary>
        public void Stop()
        {
            // Before Start this throws and is only logged; if the sender fails to disconnect, the
            // receiver is left connected.
            try
            {
                _sender.Disconnect();
                _receiver.Disconnect();
            }
            catch (Exception ex)
            {
                Log("Failed to disconnect : " + ex.Message);
            }
        }

        /// <summary>
        /// happens when some message is written to event log of the receiver
        /// </summary>
        /// <param name="message"></param>
        void _receiver_OnMessage(string message)
        {
            Log("Receiver.OnMessage:" + message);
        }

        /// <summary>
        /// Occurs when receiver is connected to host
        /// </summary>
        /// <param name="status"></param>
        /// <param name="error"></param>
        private void _receiver_OnConnect(ConnectStatus status, string error)
        {
            if (status == ConnectStatus.Connected)
            {
                // Connect receiver to sender
                oRequest r = new oRequest();
                // Tells the host this socket is the receiver for _id; the sender registers under
                // the same id.
                r.Type = oSocketType.Receiver;
                r.Id = _id;
                _receiver.Send(r);
                Log("Request connect as receiver");
            }
            else
            {
                Log("Request connect as receiver failed " + status.ToString());
                // The client's error text is passed on, and CheckAllConnected still runs after the
                // failure.
                if (OnFailure != null) { OnFailure(error); }                
            }

            // check if both connections are up
            CheckAllConnected();
        }

        private void receiver_OnFailure(string message)
        {
            Log("Receiver.OnFailure:" + message);
        }
        
        /// <summary>
        /// Occurs when receiver receives an object
        /// </summary>
        /// <param name="o"></param>
        private void receiver_OnReceive(object o)
        {
            HandleObject("Receiver", o);
        }
        

        /// <summary>
        /// Occurs when sender gets an object
        /// </summary>
        /// <param name="o"></param>
        private void sender_OnReceive(object o)
        {
            HandleObject("Sender", o);
        }

        /// <summary>
        /// Handles all incomming object for sender and receiver
        /// </summary>
        /// <param name="source"></param>
        /// <param name="o"></param>
        private void HandleObject(string source, object o)
        {            
            // Every incoming object, including pings and id lists, counts as activity.
            LastChange = System.Environment.TickCount;

            if (o is oIdList)
            {
                // Got a connection overview from the host
                IdList = (o as oIdList);
                Log(source + " Found ids " + IdList.ToString());
                if (IdList.List.Count > 0)
                {
                    foreach (string id in IdList.List)
                    {
                        // Only the first match sends a connect, always through the sender,
                        // whichever socket delivered the list.
                        if (id == _otherID) // if our specific id is in the list, connect
                        {                            
                            _sender.Send(oAction.Create(oActionType.Connect, id));
                            Log("Send connect to found id");
                            return;
                        }
                    }
                    Log("No connection found for " + _otherID);
                }
            }
            else if (o is oAction)
            {
                oAction action = (oAction)o;
                switch (action.Type)
                {
                    case oActionType.Failure:
                        // A failure action carries no text, so handlers get null.
                        if (OnFailure != null) { OnFailure(null); }
                        break;
                    case oActionType.Ping:
                        if (OnPing != null) { OnPing(action.Param); }
                        break;
                    default:
                        Log(source + " Found oAction " + action.Type.ToString() + " param=" + action.Param);
                        break;
                }
            }
            else
            {
                // retrieved an Object
                if (OnObject != null) { OnObject(o); }
            }
        }

        /// <summary>
        /// occurs when sender receives a message from host
        /// </summary>
        /// <param name="message"></param>
        private void sender_OnMessage(string message)
        {
            Log("Sender.OnMessage:" + message);
        }

        /// <summary>
        /// when sender got connection with host check status
        /// </summary>
        /// <param name="status"></param>
        /// <param name="error"></param>
        private void sender_OnConnect(ConnectStatus status, string error)
        {
            if (status == ConnectStatus.Connected)
            {
                oRequest r = new oRequest();
                r.Type = oSocketType.Sender;
                r.Id = _id;
                _sender.Send(r);
                Log("Request connect as sender");
            }
            else
            {
                if (OnFailure != null) { OnFailure(error); }
                Log("Request connect as sender failed: " + status.ToString());
            }

            // check if both connections are up
            CheckAllConnected();
        }
                       
        private void sender_OnFailure(string message)
        {
            Log("Sender.OnFailure:" + message);
        }

        /// <summary>
        /// Raises OnConnect once when sender and receiver are both connected
        /// </summary>
        private void CheckAllConnected()
        {
            // Both links must report connected; the flag stops a second OnConnect when a later
            // connect callback arrives.
            if (_sender.Type == oSocketType.Sender && _receiver.Type == oSocketType.Receiver &&
            _sender.IsConnected && _receiver.IsConnected && !AllConnected)
            {
                AllConnected = true;
                if (OnConnect != null) { OnConnect(); }
            }            
        }

        /// <summary>
        /// create a log
        /// </summary>
        /// <param name="message"></param>
        private void Log(string message)
        {
            if (OnLog != null) { OnLog(message); }
        }

        /// <summary>
        /// Send a object to the other connection with a specified ObjectType and byte[]
        /// </summary>
        /// <param name="oType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Send(ObjectType oType, byte[] data)
        {
            // Wraps the payload in a dsObject tagged with its type.
            dsObject obj = new dsObject();
            obj.ObjectType = oType;
            obj.Data = data;
            return Send(obj);
        }

        /// <summary>
        /// Send any object to the other connection
        /// </summary>
        /// <param name="_object"></param>
        /// <returns>returns true of object is sent</returns>
        public bool Send(object _object)
        {
            // Counts as activity even when nothing is sent.
            CheckConnection();
            // False only before Start; otherwise the sender's result is returned.
            if (_sender == null)
            {
                return false;
            } else
                return _sender.Send(_object);
        }

        /// <summary>
        /// stores the tickcount of the last activity
        /// </summary>
        private void CheckConnection()
        {
            // Milliseconds since system start, overwritten on every send and receive.
            LastChange = System.Environment.TickCount;
        }
    }
}
