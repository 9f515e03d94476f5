// Stand-in for the BestHTTP plug-in (Asset Store): its global settings.
// Proxy: every request (and UnityEngine.WWW's downloads) goes through it when set, which is how a run
// points the game's made-up host ("http://www.test") at a stand-in server on this machine.
using System;
using System.Net;
using System.Net.Http;

namespace BestHTTP
{
	public static class HTTPManager
	{
		public static HTTPProxy Proxy;

		// An HttpClient through the current proxy (the stand-in's own helper, not the plug-in's API).
		public static HttpClient CreateClient(TimeSpan connectTimeout, TimeSpan timeout)
		{
			SocketsHttpHandler handler = new SocketsHttpHandler();
			handler.ConnectTimeout = connectTimeout;
			handler.AllowAutoRedirect = true;
			if (Proxy != null)
			{
				handler.UseProxy = true;
				handler.Proxy = new WebProxy(Proxy.Address);
			}
			else
			{
				handler.UseProxy = false;
			}
			HttpClient client = new HttpClient(handler);
			client.Timeout = timeout;
			return client;
		}
	}
}
