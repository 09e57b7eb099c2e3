using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace DesktopShare
{
    public class Remoting
    {
        static Remoting _instance;

        /// <summary>
        /// The instance is created on first read.
        /// </summary>
        public static Remoting Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Remoting();
                }
                return _instance;
            }

        }

        RemoteObjects.IRemoteApp _remoteApp;
        RemoteObjects.IRemoteUI _remoteUI;

        bool _UsedOnce=false;
        public bool AppInitialized
        {
            get { return _UsedOnce; }
        }

        public RemoteObjects.IRemoteApp CallApp
        {
            get
            {
                // This is set even when the local reference is returned. AppInitialized therefore
                // means the App caller was requested at least once, not that a connection works.
                _UsedOnce = true;

                if (_remoteApp != null)
                    return _remoteApp;

                // GetObject only builds a proxy, so an absent App side fails on the first call,
                // not here. Each read returns a new proxy.
                return (RemoteObjects.IRemoteApp)Activator.GetObject(typeof(RemoteObjects.IRemoteApp), "ipc://DS_App/DS_App_Object");
            }
        }

        /// <summary>
        /// When both sides share one process, these direct references make CallApp and CallUI skip
        /// IPC.
        /// </summary>
        public void SetCallers(RemoteApp app, RemoteUI ui)
        {
            Logger.Log("Connecting locally");
            _remoteApp = app;
            _remoteUI = ui;

        }

        public RemoteObjects.IRemoteUI CallUI
        {
            get
            {
                if (_remoteUI != null)
                    return _remoteUI;

                return (RemoteObjects.IRemoteUI)Activator.GetObject(typeof(RemoteObjects.IRemoteUI),  "ipc://DS_UI/DS_UI_Object");
            }
        }

        public void ActAsUI()
        {
            try
            {
                // The channel name and object URI must match the host and path used in CallUI.
                IpcChannel channel = new IpcChannel("DS_UI");
                ChannelServices.RegisterChannel(channel, true);
                System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteUI), "DS_UI_Object", System.Runtime.Remoting.WellKnownObjectMode.Singleton);

                Logger.Log("Channel registered for UI");
            }
            catch (Exception err)
            {
                // Registration errors, such as a channel that is already registered, are only
                // logged. The caller is not told.
                Logger.Log("ActAsUI : " + err.Message);
            }
        }

        public void ActAsApp()
        {
            try
            {

                IpcChannel channel = new IpcChannel("DS_App");
                ChannelServices.RegisterChannel(channel, true);

                System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteApp), "DS_App_Object", System.Runtime.Remoting.WellKnownObjectMode.Singleton);

                Logger.Log("Channel registered for App");

            }
            catch (Exception err)
            {
                Logger.Log("ActAsApp : " + err.Message);
            }
        }
    }
}
