/*
 * Checks that a request which fails in transport, or gets an empty reply, is reported through a
 * Messenger broadcast and never through the caller's callback. Run builds a fresh service for each
 * request, starts the request as a coroutine on a new runner object, pumps the engine until the
 * named event is heard, and returns what the event carried. The two facts send three kinds of
 * request: one to a port with no listener and one to a loopback server whose replies are empty.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// A request that fails in transport, or comes back empty, reaches the managers as a broadcast and
/// never as a reply.
/// </summary>
public class ServiceFailureTests
{
	/// <summary>
	/// When no call is given the request is InitGame. The done action only sets called, and Run
	/// asserts that it stays false.
	/// </summary>
	static string Run(string url, string eventName, Func<TyrantMobileService, Action, IEnumerator> call = null)
	{
		string heard = null;
		bool called = false;
		// A null message is stored as "" because null in heard means nothing has been heard yet,
		// so RunUntil would not stop on a null broadcast.
		Messenger<string>.AddListener(eventName, m => heard = m ?? "");
		TyrantMobileService service = new TyrantMobileService(url, "1", "pw");
		new GameObject("Runner").AddComponent<LocalTimer>().StartCoroutine(call != null ? call(service, () => called = true) : service.InitGame(r => called = true));
		Assert.True(Engine.RunUntil(() => heard != null, 10f));
		Assert.False(called);
		return heard;
	}

	[Fact]
	public void TransportErrorBroadcastsWWWError()
	{
		// Runs the same setup as the empty-body test, then disposes its server at once; the
		// requests below go to a closed port instead.
		ManagerReplyTests.Start().Dispose();
		// Port 0 makes the OS choose a free port. Stopping the listener leaves that port with
		// nothing listening, so a connection to it fails in transport.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Assert.NotEmpty(Run("http://127.0.0.1:" + closedPort + "/", "CONNECTION_WWW_ERROR"));
		Assert.NotEmpty(Run("http://127.0.0.1:" + closedPort + "/", "CONNECTION_WWW_ERROR", (s, done) => s.FightCampaignBattle(1, r => done())));
		Assert.NotEmpty(Run("http://127.0.0.1:" + closedPort + "/", "CONNECTION_WWW_ERROR", (s, done) => s.startConquestBattle("1", r => done())));
	}

	[Fact]
	public void EmptyBodyBroadcastsBadResponse()
	{
		using (Loopback server = ManagerReplyTests.Start())
		{
			Assert.Equal("", Run(server.Url, "CONNECTION_BAD_RESPONSE"));
			Assert.Equal("", Run(server.Url, "CONNECTION_BAD_RESPONSE", (s, done) => s.FightCampaignBattle(1, r => done())));
			Assert.Equal("", Run(server.Url, "CONNECTION_BAD_RESPONSE", (s, done) => s.startConquestBattle("1", r => done())));
		}
	}
}
