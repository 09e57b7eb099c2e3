namespace Gateway.Common
{
    /// <summary>
    /// Kinds of oAction exchanged with the socket host
    /// </summary>
    public enum oActionType
    {
        Connect,
        Failure,
        Ping
    }
}
