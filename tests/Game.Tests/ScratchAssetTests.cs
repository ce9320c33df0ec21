using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class ScratchAssetTests
{
	[Fact]
	public void Scratch()
	{
		var dir = Directory.CreateTempSubdirectory().FullName;
		Application.SetPaths(dir, dir);
		Engine.Reset();
		File.WriteAllText(Path.Combine(dir, "b.asset"), @"{
 ""locale_en"": {""$type"":""GameLocale"",""lang"":""en"",""keys"":[""a""],""values"":[""b""]},
 ""map"": {""$type"":""MapGuid"",""GUIDs"":[""x""],""ServerIds"":[3]},
 ""txt"": [1,2],
 ""Lvl__One"": {""$type"":""Scene"",""roots"":[{""$type"":""GameObject"",""name"":""Pref"",""tag"":""ScenePreferences""}]},
 ""win"": {""$type"":""GameObject"",""name"":""win"",""components"":[{""$type"":""RectTransform""},{""$type"":""ClickHandler"",""onClick"":[{""target"":""#Child"",""method"":""SetActive"",""arg"":false}]}],
   ""children"":[{""$type"":""GameObject"",""name"":""Child"",""components"":[{""$type"":""Image"",""sprite"":""auto/icons.asset/Missing"",""color"":{""r"":1,""g"":0,""b"":0,""a"":1}}]},
                 {""$type"":""GameObject"",""name"":""Btn"",""components"":[{""$type"":""Button"",""image"":""#Child:Image"",""onClick"":[{""target"":""#Child:Image"",""method"":""set_enabled"",""arg"":false}]}]}]}
}");
		var www = new WWW("file://" + Path.Combine(dir, "b.asset"));
		Assert.True(www.isDone);
		var b = www.assetBundle;
		var loc = b.LoadAsset<GameLocale>("locale_en");
		Assert.Equal("b", loc.values[0]);
		Assert.Equal(3, b.LoadAsset<MapGuid>("map").ServerIds[0]);
		Assert.Equal("[1,2]", b.LoadAsset<TextAsset>("txt").text.Replace(" ", "").Replace("\r", "").Replace("\n", ""));
		var prefab = b.LoadAsset<GameObject>("win");
		var go = UnityEngine.Object.Instantiate(prefab);
		Assert.Equal("Missing", go.transform.Find("Child").GetComponent<Image>().sprite.name);
		Assert.True(go.transform is RectTransform);
		var btn = go.transform.Find("Btn").GetComponent<Button>();
		Assert.Same(go.transform.Find("Child").GetComponent<Image>(), btn.image);
		PointerInput.Click(btn.gameObject);
		Assert.False(btn.image.enabled);
		PointerInput.Click(go);
		Assert.False(go.transform.Find("Child").gameObject.activeSelf);
		Assert.Contains("Lvl__One", b.GetAllScenePaths());
		var op = Application.LoadLevelAsync("Lvl__One");
		Assert.False(op.isDone);
		Engine.Step(0.1f);
		Assert.True(op.isDone);
		Assert.Equal("Lvl__One", Application.loadedLevelName);
		Assert.NotNull(GameObject.FindWithTag("ScenePreferences"));
		Assert.Null(GameObject.Find("win(Clone)"));
		Assert.NotNull(new WWW("http://example.com/").error);
		var l = new System.Net.HttpListener(); int port = 0;
		var tl = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0); tl.Start(); port = ((System.Net.IPEndPoint)tl.LocalEndpoint).Port; tl.Stop();
		l.Prefixes.Add("http://127.0.0.1:" + port + "/"); l.Start();
		System.Threading.Tasks.Task.Run(() => { var c = l.GetContext(); var body = new StreamReader(c.Request.InputStream).ReadToEnd(); var o = System.Text.Encoding.UTF8.GetBytes(c.Request.HttpMethod + ":" + body); c.Response.OutputStream.Write(o); c.Response.Close(); });
		var f = new WWWForm(); f.AddField("a b", "c&d");
		var w = new WWW("http://127.0.0.1:" + port + "/x", f);
		while (!w.isDone) System.Threading.Thread.Sleep(10);
		Assert.Null(w.error);
		Assert.Equal("POST:a+b=c%26d", w.text);
		l.Stop();
	}
}
