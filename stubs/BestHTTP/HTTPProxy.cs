// Stand-in for the BestHTTP plug-in (Asset Store): a proxy's address, as HTTPManager.Proxy takes it.
using System;

namespace BestHTTP
{
	public class HTTPProxy
	{
		public Uri Address { get; private set; }

		public HTTPProxy(Uri address)
		{
			Address = address;
		}
	}
}
