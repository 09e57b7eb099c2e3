/*
 * UI-side remoting object, reached by reference across remoting because it derives from
 * MarshalByRefObject.
 */
using System;

namespace DesktopShare
{
    public class RemoteUI : MarshalByRefObject, RemoteObjects.IRemoteUI
    {
    }
}
