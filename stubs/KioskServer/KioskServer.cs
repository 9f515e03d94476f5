// Stand-in for the kiosk's server (the backend the "Expo" login and sync talk to), on loopback.
// It is also the HTTP proxy the game's requests go through (BestHTTP.HTTPManager.Proxy and WWW point at
// it), so it takes requests for any host ("http://www.test/...") and answers by path:
//   POST /LoginURI  form username, password (or the same in the query)
//        200 {"userId": id, "token": t}  |  401 {"error": {ErrorResponse}}
//   GET  /users/{id}[?customId=c]        200 {"id","customId","facebookId","newlyCreated"} (RemoteUser) | 404
//   GET  /users/{id}/data?version=N      200 the user's data (User JSON) when its version is newer than N,
//                                        else 204 (nothing newer) | 404
//   GET  /files/{name}                   200 the file from the files folder | 404
// The data file (JSON) is read again on every request, so a run can change it while the server runs:
//   {"users": [{"name": "...", "password": "...", "id": "...", "data": {User JSON with "version"}}]}
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public static class KioskServer
{
	private static TcpListener listener;
	private static string dataFile;
	private static string filesFolder;
	private static readonly List<string> log = new List<string>();

	public static bool IsRunning
	{
		get { return listener != null; }
	}

	// Starts on 127.0.0.1 (port 0: any free port) and returns the port.
	public static int Start(string usersDataFile, string filesDirectory, int port = 0)
	{
		Stop();
		dataFile = usersDataFile;
		filesFolder = filesDirectory;
		TcpListener started = new TcpListener(IPAddress.Loopback, port);
		started.Start();
		listener = started;
		Thread thread = new Thread(() => acceptLoop(started));
		thread.IsBackground = true;
		thread.Start();
		return ((IPEndPoint)started.LocalEndpoint).Port;
	}

	public static void Stop()
	{
		if (listener != null)
		{
			listener.Stop();
			listener = null;
		}
	}

	// "METHOD /path" of every request answered, oldest first.
	public static List<string> RequestLog
	{
		get { lock (log) { return new List<string>(log); } }
	}

	public static void ClearLog()
	{
		lock (log) { log.Clear(); }
	}

	private static void acceptLoop(TcpListener from)
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = from.AcceptTcpClient();
			}
			catch (Exception)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(_ => serve(client));
		}
	}

	private static void serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				string requestLine = readLine(stream);
				if (string.IsNullOrEmpty(requestLine))
				{
					return;
				}
				int contentLength = 0;
				string header;
				while (!string.IsNullOrEmpty(header = readLine(stream)))
				{
					int colon = header.IndexOf(':');
					if (colon > 0 && header.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
					{
						contentLength = int.Parse(header.Substring(colon + 1).Trim());
					}
				}
				byte[] body = new byte[contentLength];
				int read = 0;
				while (read < contentLength)
				{
					int n = stream.Read(body, read, contentLength - read);
					if (n <= 0)
					{
						break;
					}
					read += n;
				}

				string[] parts = requestLine.Split(' ');
				string method = parts[0];
				// A proxied request names the whole URI; a direct one only the path.
				string target = parts.Length > 1 ? parts[1] : "/";
				Uri uri = target.StartsWith("/") ? new Uri("http://localhost" + target) : new Uri(target);
				lock (log) { log.Add(method + " " + uri.AbsolutePath); }

				int status;
				byte[] answer = handle(method, uri, Encoding.UTF8.GetString(body), out status);
				writeAnswer(stream, status, answer);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("KioskServer: " + e.Message);
			}
		}
	}

	private static byte[] handle(string method, Uri uri, string body, out int status)
	{
		string[] path = uri.AbsolutePath.Trim('/').Split('/');
		Dictionary<string, string> query = parseForm(uri.Query.TrimStart('?'));

		if (path.Length == 1 && path[0] == "LoginURI")
		{
			Dictionary<string, string> form = parseForm(body);
			foreach (KeyValuePair<string, string> pair in query)
			{
				if (!form.ContainsKey(pair.Key))
				{
					form[pair.Key] = pair.Value;
				}
			}
			JObject user = findUser("name", valueOf(form, "username"));
			if (user == null || (string)user["password"] != valueOf(form, "password"))
			{
				return error(401, "LOGIN_FAILED", "login failed", out status);
			}
			JObject ok = new JObject();
			ok["userId"] = (string)user["id"];
			ok["token"] = Guid.NewGuid().ToString("N");
			return json(ok, out status);
		}
		if (path.Length >= 2 && path[0] == "users" && method == "GET")
		{
			JObject user = findUser("id", Uri.UnescapeDataString(path[1]));
			if (user == null)
			{
				return error(404, "NOT_FOUND", "unknown user", out status);
			}
			if (path.Length == 2)
			{
				JObject remoteUser = new JObject();
				remoteUser["id"] = (string)user["id"];
				remoteUser["customId"] = valueOf(query, "customId");
				remoteUser["facebookId"] = "";
				remoteUser["newlyCreated"] = false;
				return json(remoteUser, out status);
			}
			if (path.Length == 3 && path[2] == "data")
			{
				JObject data = user["data"] as JObject ?? new JObject();
				int asked;
				int.TryParse(valueOf(query, "version"), out asked);
				int version = data["version"] != null ? (int)data["version"] : 0;
				if (version <= asked)
				{
					status = 204;
					return new byte[0];
				}
				data["id"] = (string)user["id"];
				return json(data, out status);
			}
		}
		if (path.Length == 2 && path[0] == "files" && method == "GET")
		{
			string name = Path.GetFileName(Uri.UnescapeDataString(path[1]));
			string file = Path.Combine(filesFolder, name);
			if (name.Length > 0 && File.Exists(file))
			{
				status = 200;
				return File.ReadAllBytes(file);
			}
		}
		return error(404, "NOT_FOUND", "not found", out status);
	}

	private static JObject findUser(string field, string value)
	{
		JObject all = JObject.Parse(File.ReadAllText(dataFile));
		JArray users = all["users"] as JArray;
		if (users != null && value != null)
		{
			foreach (JToken user in users)
			{
				if ((string)user[field] == value)
				{
					return (JObject)user;
				}
			}
		}
		return null;
	}

	// The error envelope of ErrorResponse.
	private static byte[] error(int code, string errorCode, string message, out int status)
	{
		JObject details = new JObject();
		details["name"] = "Error";
		details["status"] = code;
		details["message"] = message;
		details["statusCode"] = code;
		details["code"] = errorCode;
		details["stack"] = "";
		JObject envelope = new JObject();
		envelope["error"] = details;
		status = code;
		return Encoding.UTF8.GetBytes(envelope.ToString(Newtonsoft.Json.Formatting.None));
	}

	private static byte[] json(JObject value, out int status)
	{
		status = 200;
		return Encoding.UTF8.GetBytes(value.ToString(Newtonsoft.Json.Formatting.None));
	}

	private static string valueOf(Dictionary<string, string> values, string key)
	{
		string value;
		return values.TryGetValue(key, out value) ? value : "";
	}

	private static Dictionary<string, string> parseForm(string text)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string pair in text.Split('&'))
		{
			if (pair.Length == 0)
			{
				continue;
			}
			int equals = pair.IndexOf('=');
			string key = equals < 0 ? pair : pair.Substring(0, equals);
			string value = equals < 0 ? "" : pair.Substring(equals + 1);
			values[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
		}
		return values;
	}

	private static string readLine(Stream stream)
	{
		StringBuilder line = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) >= 0 && b != '\n')
		{
			if (b != '\r')
			{
				line.Append((char)b);
			}
		}
		return line.ToString();
	}

	private static void writeAnswer(Stream stream, int status, byte[] body)
	{
		string reason = status == 200 ? "OK" : status == 204 ? "No Content" : status == 401 ? "Unauthorized" : "Not Found";
		StringBuilder head = new StringBuilder();
		head.Append("HTTP/1.1 " + status + " " + reason + "\r\n");
		if (status != 204)
		{
			head.Append("Content-Length: " + body.Length + "\r\n");
			head.Append("Content-Type: " + (body.Length > 0 && body[0] == '{' ? "application/json" : "application/octet-stream") + "\r\n");
		}
		head.Append("Connection: close\r\n\r\n");
		byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
		stream.Write(headBytes, 0, headBytes.Length);
		if (status != 204)
		{
			stream.Write(body, 0, body.Length);
		}
		stream.Flush();
	}
}
