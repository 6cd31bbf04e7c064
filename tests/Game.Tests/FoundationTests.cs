using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own rules that every job rests on, run on the engine and NGUI stand-ins without the scene:
/// requests and their status (issue 2), input checks and buttons (issue 3), broadcasts and replies (issue 5).
/// </summary>
public class FoundationTests : IDisposable
{
	public FoundationTests()
	{
		EngineLoop.Reset();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}

	/// <summary>
	/// Steps EngineLoop in 0.05 s frames until the given seconds pass or until returns true, so
	/// Run(2.5f) is 50 frames; Thread.Sleep(1) gives other threads, such as the listener below,
	/// time between frames.
	/// </summary>
	static void Run(float seconds, Func<bool> until = null)
	{
		for (float t = 0; t < seconds && (until == null || !until()); t += 0.05f)
		{
			EngineLoop.Step(0.05f);
			Thread.Sleep(1);
		}
	}

	/// <summary>
	/// Opens ServiceManager's request coroutine to the test: one request to ServerURL with JSON
	/// content types and a Basic authorisation, whose response lands in the public field.
	/// </summary>
	class Probe : ServiceManager
	{
		public WWWResponse response;

		public void Request(string uri, string method, string data)
		{
			ServiceURIComponent call = new ServiceURIComponent(ServerURL, uri, method, APPL_JSON, APPL_JSON);
			StartCoroutine(DoRequestCoroutine(call, data, getAuthorization("mario", "mario123"), r => response = r));
		}
	}

	[Fact]
	public void ARequestCarriesItsVerbAndAuthorisationAndOnlyA200IsValid()
	{
		HttpListener listener = new HttpListener();
		// Next's upper bound is exclusive, so the port falls in 20000 to 59999.
		int port = new System.Random().Next(20000, 60000);
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		List<string> seen = new List<string>();
		Thread server = new Thread(() =>
		{
			// Answers exactly the two requests the test makes, logging for each its verb, path and
			// query, override header, Authorization and body; only /missing gets a 404.
			for (int i = 0; i < 2; i++)
			{
				HttpListenerContext context = listener.GetContext();
				string body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
				seen.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + context.Request.Headers["X-HTTP-Method-Override"] + " " + context.Request.Headers["Authorization"] + " " + body);
				context.Response.StatusCode = context.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
				byte[] reply = Encoding.UTF8.GetBytes("{\"success\":true}");
				context.Response.OutputStream.Write(reply, 0, reply.Length);
				context.Response.Close();
			}
		});
		server.Start();
		try
		{
			Probe probe = new GameObject("Service").AddComponent<Probe>();
			probe.deploymentType = ServiceManager.DeploymentType.Test;
			probe.serverTestURL = "http://127.0.0.1:" + port;

			probe.Request("/rest/x", ServiceManager.HTTP_METHOD_POST, "{\"a\":1}");
			Run(10, () => probe.response != null);
			Assert.Equal(WWWResponse.HttpStatus._200_OK, probe.response.httpStatus);
			Assert.True(probe.response.IsResponseValid());
			Assert.Equal("{\"success\":true}", probe.response.text);
			string auth = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("mario:mario123"));
			// The POST also carries its verb in X-HTTP-Method-Override, and the header is the
			// ASCII bytes of the credentials in Base64.
			Assert.Equal("POST /rest/x POST " + auth + " {\"a\":1}", seen[0]);

			probe.response = null;
			// For GET the data string is appended to the path as the query, and a 404 must give an
			// invalid response.
			probe.Request("/missing", ServiceManager.HTTP_METHOD_GET, "?id=3");
			Run(10, () => probe.response != null);
			Assert.Equal(WWWResponse.HttpStatus._404_NotFound, probe.response.httpStatus);
			Assert.False(probe.response.IsResponseValid());
			Assert.StartsWith("GET /missing?id=3 GET ", seen[1]);
		}
		finally
		{
			// The join is bounded at 2 s, so a request that never arrives cannot keep the test
			// waiting.
			server.Join(2000);
			listener.Stop();
		}
	}

	class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Counts TimeElapsedMessage calls, which the timer sends to GameObjectToNotify when its
		/// time runs out.
		/// </summary>
		public int elapsed;

		void TimeElapsedMessage()
		{
			elapsed++;
		}
	}

	[Fact]
	public void TheQuestionTimerTicksByInvokeAndStopsWhenAsked()
	{
		new GameObject("Music").AddComponent<MusicManagerScript>();
		GameObject panel = new GameObject("Panel");
		Receiver receiver = panel.AddComponent<Receiver>();
		TimeScript timer = panel.AddComponent<TimeScript>();
		timer.timeBar = new GameObject("Bar").AddComponent<UISlider>();
		timer.GameObjectToNotify = panel;
		timer.TimeSecond = 3;
		// A first run of frames lets the components start before the timer is set off.
		Run(0.1f);

		timer.StartTimer();
		// With TimeSecond 3 and one tick each second, after 2.5 s two ticks have passed and the
		// bar shows the one second of three left, about 0.33; the elapsed message comes only after
		// the third tick.
		Run(2.5f);
		Assert.Equal(0, receiver.elapsed);
		Assert.InRange(timer.timeBar.value, 0.3f, 0.4f);
		Run(1f);
		Assert.Equal(1, receiver.elapsed);

		// A restart stopped after 1.5 s must send no further message, even 5 s later.
		timer.StartTimer();
		Run(1.5f);
		timer.StopTimer();
		Run(5f);
		Assert.Equal(1, receiver.elapsed);
	}
}
