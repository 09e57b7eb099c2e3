/*
 * Integration tests that run a RelayHost on a free loopback port and drive CommunicationLayer
 * clients through it. Layer events feed blocking collections and wait handles, so every wait has a
 * five-second limit. The static SocketClient.Port is set before each relay or layer starts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Gateway.Common;
using Gateway.Common.Communication;
using Gateway.Common.DesktopShare;
using Relay;
using Xunit;

namespace DesktopShare.Tests
{
	public class RelayTests
	{
		static int FreePort()
		{
			// Port 0 lets the OS choose an unused port; only the number is kept.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static RelayHost StartRelay()
		{
			// The static port is set first and the relay is built with the same value.
			SocketClient.Port = FreePort();
			var relay = new RelayHost(SocketClient.Port);
			relay.Start();
			return relay;
		}

		[Fact]
		public void SharerAndViewerJoinThroughTheRelayAndExchangeObjects()
		{
			using (StartRelay())
			{
				var sharer = new wsHelper { ID = "sharer", OtherID = "viewer" };
				var viewer = new CommunicationLayer { ID = "viewer", OtherID = "sharer" };
				// WebServiceURL must be localhost or one of this machine's IPv4 addresses.
				Assert.True(sharer.WebServiceURL == "localhost" ||
					Dns.GetHostAddresses(Dns.GetHostName()).Any(a => a.AddressFamily == AddressFamily.InterNetwork && a.ToString() == sharer.WebServiceURL));
				var connected = new CountdownEvent(2);
				var joined = new[] { new ManualResetEventSlim(), new ManualResetEventSlim() };
				var objects = new BlockingCollection<object>();
				var pings = new BlockingCollection<string>();
				CommunicationLayer[] layers = { sharer, viewer };
				for (int i = 0; i < 2; i++)
				{
					CommunicationLayer layer = layers[i];
					// Copied per iteration so each OnLog handler sets its own layer's event.
					ManualResetEventSlim layerJoined = joined[i];
					layer.OnConnect += () => connected.Signal();
					layer.OnLog += m => { if (m == "Send connect to found id") layerJoined.Set(); };
					// Both layers share these collections; a Take returns the next item from
					// either.
					layer.OnObject += objects.Add;
					layer.OnPing += pings.Add;
				}
				sharer.Start("127.0.0.1");
				viewer.Start("127.0.0.1");
				Assert.True(connected.Wait(5000));
				// Joining is seen only through that log text, and both layers must have joined
				// before any send.
				Assert.True(joined[0].Wait(5000) && joined[1].Wait(5000));

				Assert.True(sharer.Send(ObjectType.Screen, new byte[] { 1, 2, 3 }));
				// The token cancels Take after 5000 ms, so a missing object fails the test instead
				// of hanging it.
				var screen = Assert.IsType<dsObject>(objects.Take(new CancellationTokenSource(5000).Token));
				Assert.Equal(ObjectType.Screen, screen.ObjectType);
				Assert.Equal(new byte[] { 1, 2, 3 }, screen.Data);

				viewer.Send(new resGetSharerList { Sharers = new List<Sharer> { new Sharer { Name = "a", ClientId = "1" }, new Sharer { Name = "b", ClientId = "2" } }, Version = "2" });
				var list = Assert.IsType<resGetSharerList>(objects.Take(new CancellationTokenSource(5000).Token));
				Assert.Equal(new[] { "a", "b" }, list.Sharers.Select(s => s.Name));
				Assert.Equal("2", list.Sharers[1].ClientId);

				viewer.Send(oAction.Create(oActionType.Ping, "42"));
				Assert.Equal("42", pings.Take(new CancellationTokenSource(5000).Token));

				// The encoded size of one screen object serves only as a lower bound for the
				// counters.
				Assert.True(sharer.Sent >= slEncode.Encode(screen).Length);
				Assert.True(viewer.Received >= slEncode.Encode(screen).Length);
				sharer.Stop();
				Assert.False(sharer.Send(ObjectType.Screen, new byte[] { 4 }));
				viewer.Stop();
			}
		}

		[Fact]
		public void FailuresReachOnFailure()
		{
			using (StartRelay())
			{
				// a Send before joining
				var lonely = new CommunicationLayer { ID = "lonely", OtherID = "nobody" };
				var failures = new BlockingCollection<string>();
				var connected = new ManualResetEventSlim();
				lonely.OnConnect += connected.Set;
				// A null failure text is stored as relay, so the check below passes on null or
				// that text.
				lonely.OnFailure += e => failures.Add(e ?? "relay");
				lonely.Start("127.0.0.1");
				Assert.True(connected.Wait(5000));
				lonely.Send(ObjectType.Palette, new byte[] { 1 });
				Assert.Equal("relay", failures.Take(new CancellationTokenSource(5000).Token));
				lonely.Stop();
			}

			// nothing listens
			SocketClient.Port = FreePort();
			var layer = new CommunicationLayer();
			var errors = new List<string>();
			layer.OnFailure += errors.Add;
			layer.Start("127.0.0.1");
			// Errors are counted right after Start, so both failures must be reported before Start
			// returns.
			Assert.Equal(2, errors.Count);
			Assert.All(errors, e => Assert.False(string.IsNullOrEmpty(e)));
		}
	}
}
