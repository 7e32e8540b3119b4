using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// A loopback HTTP listener for one test: answers each message (or asset path) with the text the
/// test set, an unknown one with an empty body, and keeps the messages it was sent.
/// </summary>
sealed class Loopback : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly string Url;
	public readonly Dictionary<string, string> Replies = new Dictionary<string, string>();
	readonly List<string> received = new List<string>();

	/// <summary>A reply with the common part and the player's user data, plus the given fields.</summary>
	public static string Reply(string message, string fields)
	{
		return "{\"result\":true,\"version\":\"1\",\"time\":5000,\"request\":{\"message\":\"" + message + "\",\"product_id\":0}," +
			"\"user_data\":{\"name\":\"Ace\",\"gold\":\"150\",\"war_bonds\":7,\"energy\":12,\"salvage_points\":30,\"max_cards\":100,\"active_deck\":1}" +
			(fields.Length > 0 ? "," + fields : "") + "}";
	}

	public Loopback()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string key = context.Request.QueryString["message"] ?? context.Request.Url.AbsolutePath.TrimStart('/');
			string reply;
			lock (Replies)
			{
				received.Add(key);
				Replies.TryGetValue(key, out reply);
			}
			byte[] body = Encoding.UTF8.GetBytes(reply ?? "");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	/// <summary>Whether the message (or asset path) has been asked for; safe while requests arrive.</summary>
	public bool Received(string key)
	{
		lock (Replies)
		{
			return received.Contains(key);
		}
	}

	public void Dispose()
	{
		listener.Close();
	}
}
