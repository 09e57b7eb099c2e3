namespace RemoteObjects
{
    /// <summary>
    /// The App side, reached by the UI through Remoting.CallApp
    /// </summary>
    public interface IRemoteApp
    {
    }
}
