// Stand-in for the game server: the HTTP endpoint, the message dispatch and the part common to every
// reply. Not the real server; written from what the client sends and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
	/// <summary>
	/// One api.php request: the message and user id of the query string, the form fields, and the
	/// player the user id names (made on the spot for an unknown id; getUserAccount, which checks
	/// the credentials, and a request without a user id start with null).
	/// </summary>
	public class Call
	{
		public string Message;
		public string UserId;
		public Dictionary<string, string> Form;
		public Player Player;

		/// <summary>
		/// The form field, "" when absent.
		/// </summary>
		public string Arg(string name)
		{
			string value;
			return Form.TryGetValue(name, out value) ? value : string.Empty;
		}

		public int IntArg(string name)
		{
			int value;
			int.TryParse(Arg(name), out value);
			return value;
		}
	}

	/// <summary>
	/// One api.php request as the server got it: message, user id and all form fields (e.g. a
	/// recordEvent's category, sub_category and item_id, a setDeviceToken's platform and
	/// device_token).
	/// </summary>
	public class ServerEvent
	{
		public string Message;
		public string UserId;
		public Dictionary<string, string> Fields;

		public string this[string field]
		{
			get
			{
				string value;
				return Fields.TryGetValue(field, out value) ? value : string.Empty;
			}
		}
	}

	/// <summary>
	/// POST /api.php?message=NAME&amp;user_id=ID answers the message (see Messages.cs) as JSON;
	/// GET /assets/FILE serves DataRoot/FILE. Requests are handled one at a time; players live in
	/// memory only.
	/// </summary>
	public partial class Server
	{
		public const int DefaultPort = 8642;

		readonly object _sync = new object();
		readonly Dictionary<string, Func<Call, JsonObject>> _messages;
		readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
		readonly List<ServerEvent> _events = new List<ServerEvent>();
		HttpListener _listener;
		string _dataRoot;

		/// <summary>
		/// Sent as "version" in every reply; a change makes the client load ResetScreen.
		/// </summary>
		public string Version { get; set; } = "1";

		/// <summary>
		/// Sent as "client_version" in init; above the client's own (AppInfo) it shows the update alert.
		/// </summary>
		public int ClientVersion { get; set; } = 1;

		/// <summary>
		/// The data folder (holding cards.xml...). By default the "data" folder of the first folder
		/// above AppContext.BaseDirectory, the current directory or this file's source path that
		/// has data/cards.xml.
		/// </summary>
		public string DataRoot
		{
			get { return _dataRoot ?? (_dataRoot = FindDataRoot()); }
			set { _dataRoot = value; }
		}

		public int Port { get; private set; }

		public string Url
		{
			get { return "http://127.0.0.1:" + Port + "/"; }
		}

		/// <summary>
		/// Gets each request line with its status; null logs nothing.
		/// </summary>
		public Action<string> Log { get; set; }

		/// <summary>
		/// A copy of every api.php request received, oldest first.
		/// </summary>
		public List<ServerEvent> Events
		{
			get { lock (_sync) return new List<ServerEvent>(_events); }
		}

		public Server()
		{
			_messages = new Dictionary<string, Func<Call, JsonObject>>();
			RegisterMessages();
		}

		/// <summary>
		/// The player with that user id, or null.
		/// </summary>
		public Player FindPlayer(string userId)
		{
			lock (_sync)
			{
				Player player;
				return userId != null && _players.TryGetValue(userId, out player) ? player : null;
			}
		}

		/// <summary>
		/// Listens on http://127.0.0.1:port/; port 0 takes a free loopback port.
		/// </summary>
		public void Start(int port = 0)
		{
			for (int attempt = 0; ; attempt++)
			{
				int chosen = port != 0 ? port : FreePort();
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
				try
				{
					listener.Start();
				}
				catch (HttpListenerException)
				{
					listener.Close();
					if (port != 0 || attempt >= 5) throw;
					continue;
				}
				_listener = listener;
				Port = chosen;
				new Thread(() => Serve(listener)) { IsBackground = true, Name = "GameServer" }.Start();
				return;
			}
		}

		public void Stop()
		{
			if (_listener != null)
			{
				_listener.Close();
				_listener = null;
			}
		}

		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		void Serve(HttpListener listener)
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return; // stopped
				}
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Write("error on " + context.Request.RawUrl + ": " + e);
					try
					{
						context.Response.StatusCode = 500;
						context.Response.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			byte[] body = null;
			string type = "application/json; charset=utf-8";

			if (path == "/api.php")
			{
				body = Encoding.UTF8.GetBytes(Api(request));
			}
			else if (path.StartsWith("/assets/", StringComparison.Ordinal))
			{
				string name = Uri.UnescapeDataString(path.Substring("/assets/".Length));
				string file = Path.Combine(DataRoot, name);
				if (!name.Contains("..") && File.Exists(file))
				{
					body = File.ReadAllBytes(file);
					type = "text/xml; charset=utf-8";
				}
			}

			HttpListenerResponse response = context.Response;
			response.StatusCode = body != null ? 200 : 404;
			Write(request.HttpMethod + " " + request.RawUrl + " " + response.StatusCode);
			if (body != null)
			{
				response.ContentType = type;
				response.ContentLength64 = body.Length;
				response.OutputStream.Write(body, 0, body.Length);
			}
			response.Close();
		}

		/// <summary>
		/// Runs the message's handler (the common part alone for a message without one), then adds
		/// the common part: request, result, version, time, and user_data when a player is known.
		/// </summary>
		string Api(HttpListenerRequest request)
		{
			string text;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				text = reader.ReadToEnd();
			}
			Dictionary<string, string> form = new Dictionary<string, string>();
			var fields = HttpUtility.ParseQueryString(text);
			foreach (string key in fields.AllKeys)
			{
				if (key != null) form[key] = fields[key];
			}

			Call call = new Call
			{
				Message = request.QueryString["message"] ?? string.Empty,
				UserId = request.QueryString["user_id"] ?? string.Empty,
				Form = form
			};

			lock (_sync)
			{
				_events.Add(new ServerEvent { Message = call.Message, UserId = call.UserId, Fields = form });

				// getUserAccount checks the credentials itself; any other message from an unknown
				// user id gets a fresh player under that id (the stand-in does not check).
				if (call.Message != "getUserAccount" && call.UserId.Length > 0)
				{
					call.Player = FindOrAdd(call.UserId, call.Arg("password"));
				}

				Func<Call, JsonObject> handler;
				JsonObject reply = _messages.TryGetValue(call.Message, out handler) ? handler(call) : new JsonObject();

				if (!reply.ContainsKey("request"))
				{
					reply["request"] = new JsonObject { ["message"] = call.Message, ["product_id"] = 0 };
				}
				if (!reply.ContainsKey("result"))
				{
					reply["result"] = true;
				}
				reply["version"] = Version;
				reply["time"] = Now;
				if (call.Player != null && !reply.ContainsKey("user_data"))
				{
					reply["user_data"] = call.Player.UserData();
				}
				return reply.ToJsonString();
			}
		}

		/// <summary>
		/// Server time in seconds.
		/// </summary>
		public static long Now
		{
			get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}

		Player FindOrAdd(string userId, string password)
		{
			Player player;
			if (!_players.TryGetValue(userId, out player))
			{
				player = new Player(userId, password);
				_players[userId] = player;
			}
			return player;
		}

		void Write(string line)
		{
			Action<string> log = Log;
			if (log != null) log(line);
		}

		/// <summary>
		/// Also walks up from this source file's own path (known at build time), for builds whose
		/// output lies outside the repository (--artifacts-path).
		/// </summary>
		static string FindDataRoot([CallerFilePath] string sourceFile = "")
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Path.GetDirectoryName(sourceFile) })
			{
				if (string.IsNullOrEmpty(start)) continue;
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					if (File.Exists(Path.Combine(dir.FullName, "data", "cards.xml")))
					{
						return Path.Combine(dir.FullName, "data");
					}
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "data");
		}
	}
}
