/*
 * Defines the login reply's shape and a request that posts URL-encoded username and password
 * fields to the base path plus "/LoginURI".
 */
using Data.Remote;

[System.Serializable]
public class AfterLoginResponse
{
	public string userId;
	public string token;
	public ErrorResponse error;
}


public class LoginRequest : RemoteRequest<AfterLoginResponse>
{
	public string username;
	public string password;

	public override string getCompletePath(string path)
	{
		return path + "/LoginURI";
	}

	public override void initialize(string path)
	{
		request = new BestHTTP.HTTPRequest(new System.Uri(getCompletePath(path)), BestHTTP.HTTPMethods.Post);

		request.ConnectTimeout = System.TimeSpan.FromSeconds(timeBeforeTimeout);
		// The overall timeout is three times the connect timeout; for example, 10 seconds to
		// connect allows 30 in total.
		request.Timeout = System.TimeSpan.FromSeconds(timeBeforeTimeout*3);

		request.FormUsage = BestHTTP.Forms.HTTPFormUsage.UrlEncoded;
		request.AddField("username", username);
		request.AddField("password", password);
	}

	/// <summary>
	/// A reply counts as failed when it has no data or when its error object holds any non-empty
	/// field.
	/// </summary>
	public override bool hasError()
	{
		// me aseguro que el campo data este limpio
		return data == null || !data.error.isEmpty();
	}
}
