using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using StateMachine.Action.Upsight;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Analytics, the remote log and debug console, debug saves, trace, settings and the reference
/// filters, in the booted game.
/// </summary>
[Collection("Engine")]
public class TelemetryTests
{
	static Boot Loaded()
	{
		var boot = new Boot();
		boot.Start();
		Assert.True(boot.Run(() => Preloader.instance.status == "Loaded." && Storage.isIdle), "boot did not finish");
		return boot;
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Step(1 / 30f);
	}

	/// <summary>
	/// The analytics messages of a type in the tracker's save file, as "st1 st2 st3 n" with their
	/// decoded data.
	/// </summary>
	static (string name, JObject data)[] Saved(string type)
	{
		var file = Directory.GetFiles(Application.persistentDataPath).Single(f => Path.GetFileName(f).Length == 22);
		return JArray.Parse(File.ReadAllText(file)).Where(m => (string)m["type"] == type).Select(m => m["params"])
			.Select(p => (string.Join(" ", new[] { "st1", "st2", "st3", "n" }.Select(k => (string)p[k])),
				p["data"] == null ? null : JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)p["data"]))))).ToArray();
	}

	/// <summary>
	/// J63: an inventory change, a script's custom event, a level up and a paid purchase each make
	/// their analytics message; with no network the sends fail and the messages stay queued, and
	/// the next session start saves the queue.
	/// </summary>
	[Fact]
	public void GameEventsMakeAnalyticsMessagesThatStayQueuedWithNoNetwork()
	{
		using (var boot = Loaded()) {
			Inventory.instance.AddItem<CleaningTraffic>(Model.MONEY_UID, 5);
			var track = ScriptableObject.CreateInstance<TrackCustomEvent>();
			track.st1 = "quest"; track.st2 = "tutorial"; track.st3 = "door"; track.n = "open"; track.data = "{\"step\":\"2\"}";
			track.OnEnter();
			RemoteStatistic.LevelUp("start", 2);
			int crystals = Inventory.instance.GetItem(Model.MONEY_UID).count;
			UnityPurchasing.testPurchasesPaid = true;
			try {
				BankManager.instance.Purchase(0);
				Assert.True(boot.Run(() => Inventory.instance.GetItem(Model.MONEY_UID).count > crystals));
			} finally {
				UnityPurchasing.testPurchasesPaid = false;
			}
			float end = Time.time + 6;
			boot.Run(() => Time.time > end);
			RemoteStatistic.Init(RemoteBackend.externId);

			var events = Saved("evt");
			Assert.Contains(events, e => e.name == "inventory currency diamond receive" && (string)e.data["drop_value"] == "5");
			Assert.Equal("2", (string)events.First(e => e.name == "quest tutorial door open").data["step"]);
			Assert.Contains(events, e => e.name == "content level level_2 start");
			Assert.NotEmpty(Saved("mtu"));
			Assert.Equal(2, Saved("apa").Length);
		}
	}
}
