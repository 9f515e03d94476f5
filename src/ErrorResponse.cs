/// <summary>
/// Error body of a server reply. isEmpty is true only when every field is null, empty or zero, and
/// isBadTokenError detects a 401 status or the INVALID_TOKEN code.
/// </summary>
[System.Serializable]
public class ErrorResponse
{
	public string name;
	public int status;
	public string message;
	public int statusCode;
	public string code;
	public string stack;

	public bool isEmpty()
	{
		return string.IsNullOrEmpty(name)
			&& string.IsNullOrEmpty(message)
			&& string.IsNullOrEmpty(code)
			&& string.IsNullOrEmpty(stack)
			&& status == 0
			&& statusCode == 0;
	}

	public bool isBadTokenError()
	{
		return status == 401 || statusCode == 401 || code == "INVALID_TOKEN";
	}
}
