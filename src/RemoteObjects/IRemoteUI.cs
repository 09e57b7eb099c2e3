namespace RemoteObjects
{
    /// <summary>
    /// The UI side, reached by the App through Remoting.CallUI
    /// </summary>
    public interface IRemoteUI
    {
    }
}
