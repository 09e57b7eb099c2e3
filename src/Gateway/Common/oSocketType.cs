namespace Gateway.Common
{
    /// <summary>
    /// Role of a connection to the socket host
    /// </summary>
    public enum oSocketType
    {
        Sender,
        Receiver
    }
}
