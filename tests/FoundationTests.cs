/*
 * Builds single components and static helpers under the engine host, steps it so their start and
 * update code run, and checks what each leaves behind: a child object, an audio volume, parsed
 * settings or a written file. The FeatureConfig tests share its static state, so after a failed
 * load they check the text or values an earlier load left in place. The HTTP test serves one
 * response from a local listener on a background thread, then points the loader at a port with
 * nothing listening.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class FoundationTests : EngineTest
{
	[Fact]
	public void ColliderDisplay_ShowsASphereOfTheColliderSize()
	{
		var withCollider = new GameObject("Target", typeof(SphereCollider), typeof(ColliderDisplay));
		withCollider.GetComponent<SphereCollider>().radius = 0.5f;
		var without = new GameObject("Plain", typeof(ColliderDisplay));
		Host.Step();

		Assert.Equal(1, withCollider.transform.childCount);
		Transform sphere = withCollider.transform.GetChild(0);
		Assert.NotNull(sphere.GetComponent<SphereCollider>());
		// The asserted scale of one is twice the 0.5 radius, so the child sphere matches the
		// collider's diameter.
		Assert.Equal(Vector3.one, sphere.localScale);
		Assert.Equal(0, without.transform.childCount);
	}

	[Fact]
	public void EnviromentSound_FadesLinearlyPastTheMinimumDistance()
	{
		var cameraObject = new GameObject("Main Camera", typeof(Camera));
		// Camera.main returns only a camera tagged MainCamera, so the tag makes this the scene's
		// main camera.
		cameraObject.tag = "MainCamera";
		var source = new GameObject("Sound", typeof(AudioSource), typeof(EnviromentSound));
		source.GetComponent<EnviromentSound>().Play(5f, 20f, null, null);
		AudioSource audio = source.GetComponent<AudioSource>();

		// The camera stays at the origin and the sound moves along z, so each key is its distance:
		// 3 lies inside the minimum of 5, 15 between 5 and 20, and 40 beyond the maximum.
		var expected = new Dictionary<float, float> { { 3f, 1f }, { 15f, 0.5f }, { 40f, 0f } };
		foreach (var pair in expected)
		{
			source.transform.position = new Vector3(0f, 0f, pair.Key);
			Host.Step();
			Assert.Equal(pair.Value, audio.volume, 3);
		}
	}

	[Fact]
	public void FeatureConfig_ReadsValuesAndKeepsBrokenText()
	{
		var errors = new List<string>();
		Application.logMessageReceived += (c, s, t) => { if (t == LogType.Error) errors.Add(c); };
		FeatureConfig.LoadFromText("<FeatureConfig><ExceptionMsgDlg enabled=\"true\"/><Development><Console enabled=\"yes\"/></Development></FeatureConfig>");

		Assert.Equal("true", FeatureConfig.GetValue("//FeatureConfig/ExceptionMsgDlg/@enabled"));
		Assert.True(FeatureConfig.GetAsBool("//FeatureConfig/ExceptionMsgDlg/@enabled", false));
		Assert.True(FeatureConfig.GetAsBool("//FeatureConfig/Missing/@enabled", true));
		// "yes" does not read as true here: with a default of false the result is false.
		Assert.False(FeatureConfig.GetAsBool("//FeatureConfig/Development/Console/@enabled", false));

		// The unclosed element makes the parse fail, and GetXmlData still returns the raw text
		// that was passed in.
		FeatureConfig.LoadFromText("<FeatureConfig><broken></FeatureConfig>");
		Assert.Contains("FeatureConfig xml parsing is failed.", errors);
		Assert.Equal("<FeatureConfig><broken></FeatureConfig>", FeatureConfig.GetXmlData());
	}

	[Fact]
	public void FeatureConfig_InitFromHttpLoadsOverHttpAndLogsAFailure()
	{
		var listener = new HttpListener();
		int port = FreePort();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() =>
		{
			HttpListenerContext ctx = listener.GetContext();
			byte[] body = Encoding.UTF8.GetBytes("<FeatureConfig><Http served=\"true\"/></FeatureConfig>");
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}) { IsBackground = true }.Start();
		try
		{
			RunCoroutine(FeatureConfig.InitFromHttp("http://127.0.0.1:" + port + "/FeatureConfig.xml"));
			Assert.Equal("true", FeatureConfig.GetValue("//FeatureConfig/Http/@served"));
		}
		finally { listener.Stop(); }

		var errors = new List<string>();
		Application.logMessageReceived += (c, s, t) => { if (t == LogType.Error) errors.Add(c); };
		// A port just released by FreePort has no listener, so the request fails, and the value
		// from the earlier successful load must still be readable.
		RunCoroutine(FeatureConfig.InitFromHttp("http://127.0.0.1:" + FreePort() + "/FeatureConfig.xml"));
		Assert.Contains(errors, e => e.StartsWith("FeatureConfig load failed."));
		Assert.Equal("true", FeatureConfig.GetValue("//FeatureConfig/Http/@served"));
	}

	[Fact]
	public void ScreenshotUtility_WritesTheFileItNames()
	{
		new GameObject("Screenshot", typeof(VoxelBusters.NativePlugins.Demo.Utility));
		string path = VoxelBusters.NativePlugins.Demo.Utility.GetScreenshotPath();
		Assert.Equal(Path.Combine(dataPath, "Screenshot.png"), path);
		Host.Step();
		Assert.True(File.Exists(path));
	}

	/// <summary>
	/// Port 0 lets the system pick an unused loopback port; the listener reads which one it got and
	/// releases it for the test.
	/// </summary>
	static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}
