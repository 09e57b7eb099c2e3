/*
 * Imports SendSAS, which raises the secure attention sequence, Ctrl+Alt+Del, from code.
 */
using System.Runtime.InteropServices;

namespace CommonFromSilverlight
{
    public static class Sas32
    {
        [DllImport("sas.dll")]
        public static extern void SendSAS(bool asUser);
    }
}
