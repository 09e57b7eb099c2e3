/*
 * Reads and writes named values under the current user's DesktopShare key. A missing key or value
 * reads as false or 0. A stored value goes through Convert, so it must be convertible to the asked
 * type. Registry.SetValue creates the key when it is missing.
 */
using System;
using Microsoft.Win32;

namespace DesktopShare
{
    /// <summary>
    /// Settings kept under HKEY_CURRENT_USER\Software\DesktopShare
    /// </summary>
    public static class dsRegistry
    {
        const string KeyName = @"HKEY_CURRENT_USER\Software\DesktopShare";

        public static bool ReadBool(string name)
        {
            return Convert.ToBoolean(Registry.GetValue(KeyName, name, false) ?? false);
        }

        public static int ReadInt(string name)
        {
            return Convert.ToInt32(Registry.GetValue(KeyName, name, 0) ?? 0);
        }

        public static void Write(string name, object value)
        {
            Registry.SetValue(KeyName, name, value);
        }
    }
}
