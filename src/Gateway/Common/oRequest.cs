using System;

namespace Gateway.Common
{
    /// <summary>
    /// Class for request to relay to socket for
    /// connecting receiver or sender
    /// </summary>
    public class oRequest
    {        
        /// <summary>
        /// Both sockets send the same Id; Type tells the host their role.
        /// </summary>
        public oSocketType Type;    // sender or receiver
        public string Id;           // id to use to identify connection
    }    
}
