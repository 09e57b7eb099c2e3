/*
 * App-side remoting object; deriving from MarshalByRefObject makes remote callers reach it by
 * reference, not by copy.
 */
using System;

namespace DesktopShare
{
    public class RemoteApp : MarshalByRefObject, RemoteObjects.IRemoteApp
    {
    }
}
