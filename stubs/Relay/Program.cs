// Stand-in: runs the relay gateway on 127.0.0.1, at SocketClient's port or the one given.
using System;
using System.Threading;
using Gateway.Common.Communication;

namespace Relay
{
	static class Program
	{
		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : SocketClient.Port;
			new RelayHost(port).Start();
			Console.WriteLine("Relay stand-in listening on 127.0.0.1:" + port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
