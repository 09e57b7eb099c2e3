using System;

namespace DesktopShare
{
    public static class Logger
    {
        /// <summary>
        /// Writes the message as one line to standard output
        /// </summary>
        public static void Log(string message)
        {
            Console.WriteLine(message);
        }
    }
}
