// Stand-in for Unity's legacy Network connection tester (Network, ConnectionTesterStatus): a real TCP try to connectionTesterIP:connectionTesterPort.
using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum ConnectionTesterStatus
	{
		Error = -2,
		Undetermined = -1,
		PrivateIPNoNATPunchthrough = 0,
		PrivateIPHasNATPunchThrough = 1,
		PublicIPIsConnectable = 2,
		PublicIPPortBlocked = 3,
		PublicIPNoServerStarted = 4,
		LimitedNATPunchthroughPortRestricted = 5,
		LimitedNATPunchthroughSymmetric = 6,
		NATpunchthroughFullCone = 7,
		NATpunchthroughAddressRestrictedCone = 8
	}

	public sealed class Network
	{
		const int ConnectTimeoutMs = 3000;
		static readonly object _lock = new object();
		static string _testerIP = "";
		static int _testerPort;
		static Task<ConnectionTesterStatus> _test;

		// Empty / 0 (the stand-in's default): no tester is set, and a test answers Error.
		public static string connectionTesterIP
		{
			get { return _testerIP; }
			set { _testerIP = value ?? ""; }
		}

		public static int connectionTesterPort
		{
			get { return _testerPort; }
			set { _testerPort = value; }
		}

		public static ConnectionTesterStatus TestConnection()
		{
			return TestConnection(false);
		}

		// The first call (or one with forceTest) starts a try and answers Undetermined; later calls answer its result,
		// kept until a forced test. Game time here runs faster than the clock, so a later call waits for a running try
		// (at most the connect timeout) as the second or so between Unity's polls would.
		public static ConnectionTesterStatus TestConnection(bool forceTest)
		{
			Task<ConnectionTesterStatus> test;
			lock (_lock)
			{
				if (_test == null || forceTest)
				{
					_test = StartTest(_testerIP, _testerPort);
					return _test.IsCompleted ? _test.Result : ConnectionTesterStatus.Undetermined;
				}
				test = _test;
			}
			if (!test.Wait(ConnectTimeoutMs + 1000))
			{
				return ConnectionTesterStatus.Undetermined;
			}
			return test.Result;
		}

		// No NAT here: the NAT test is the same try to the tester.
		public static ConnectionTesterStatus TestConnectionNAT()
		{
			return TestConnection(false);
		}

		public static ConnectionTesterStatus TestConnectionNAT(bool forceTest)
		{
			return TestConnection(forceTest);
		}

		static Task<ConnectionTesterStatus> StartTest(string ip, int port)
		{
			if (string.IsNullOrEmpty(ip) || port <= 0 || port > 65535)
			{
				return Task.FromResult(ConnectionTesterStatus.Error);
			}
			return Task.Run(() => TryConnect(ip, port));
		}

		static ConnectionTesterStatus TryConnect(string ip, int port)
		{
			try
			{
				using (TcpClient client = new TcpClient())
				{
					Task connect = client.ConnectAsync(ip, port);
					if (connect.Wait(ConnectTimeoutMs) && client.Connected)
					{
						return ConnectionTesterStatus.PublicIPIsConnectable;
					}
				}
			}
			catch (Exception)
			{
			}
			return ConnectionTesterStatus.Error;
		}

		// For EngineHost.Reset: no tester set and no test run.
		internal static void ResetState()
		{
			lock (_lock)
			{
				_testerIP = "";
				_testerPort = 0;
				_test = null;
			}
		}
	}
}
