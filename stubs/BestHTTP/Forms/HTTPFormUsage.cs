// Stand-in for the BestHTTP plug-in (Asset Store): how a request's fields are sent.
namespace BestHTTP.Forms
{
	public enum HTTPFormUsage
	{
		Automatic,
		UrlEncoded,
		Multipart
	}
}
