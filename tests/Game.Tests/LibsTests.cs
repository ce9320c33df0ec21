using System;
using System.IO;
using System.Linq;
using Kontagent;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LibsTests
{
	readonly string data;

	public LibsTests()
	{
		Engine.Reset();
		var root = Path.Combine(Path.GetTempPath(), "libs-" + Guid.NewGuid().ToString("N"));
		data = Path.Combine(root, "data");
		Directory.CreateDirectory(Path.Combine(data, "Resources"));
		Application.SetPaths(data, root);
		File.WriteAllText(Path.Combine(data, "Resources", "config.json"), "{\"server_ip\":\"http://127.0.0.1:5000\",\"server_base\":\"/game\",\"address_cdn\":\"http://127.0.0.1:5001\",\"dev_gui_enabled\":true}");
		Config.ResetInstance();
	}

	[Fact]
	public void ConfigReadsResourcesThenSettingsOverride()
	{
		Binary.FileWrite("settings.json", "{\"config\":{\"server_base\":\"/test\",\"dev_gui_enabled\":false}}");
		Assert.Equal("http://127.0.0.1:5000/test", Config.instance.ServerPath);
		Assert.Equal("http://127.0.0.1:5001/test", Config.instance.CDNPath);
		Assert.False(Config.DevGuiEnabled);
	}

	[Fact]
	public void ConfigKeepsBundledValuesWhenSettingsHaveNoConfig()
	{
		Binary.FileWrite("settings.json", "{\"server_base\":\"/test\"}");
		Assert.Equal("http://127.0.0.1:5000/game", Config.instance.ServerPath);
		Assert.True(Config.DevGuiEnabled);
	}

	[Fact]
	public void KontagentQueueIsSavedAcrossSessionsAndSentMessagesLeaveIt()
	{
		var tracker = new KontagentTracker("key", "user");
		tracker.StartSession();
		tracker.StopSession();
		var save = Directory.GetFiles(Application.persistentDataPath).Single(f => !f.EndsWith("PlayerPrefs.json"));
		Func<int> queued = () => JArray.Parse(File.ReadAllText(save)).Count(m => (string)m["type"] == "apa" && (string)m["params"]["s"] == "user");
		Assert.Equal(2, queued());

		tracker = new KontagentTracker("key", "user");
		tracker.StartSession();
		tracker.StopSession();
		Assert.Equal(2, queued());

		tracker.StartSession();
		for (var i = 0; i < 4; i++)
			Engine.Step(0.02f);
		tracker.StopSession();
		Assert.Equal(0, queued());
	}
}
