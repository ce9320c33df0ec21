using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("Engine")]
public class EngineWorldTests
{
	/// <summary>
	/// J16, J43: a tap on the floor (the camera's ray through the screen point) walks the player
	/// there in a straight line at the agent's speed, and the camera pans after it.
	/// </summary>
	[Fact]
	public void TapOnFloorWalksPlayerThereAndCameraFollows()
	{
		using (var boot = Boot.Booted()) {
			var player = PlayerController.instance;
			var machine = player.GetComponent<StateMachine.StateMachineBehaviour>();
			Assert.True(boot.Run(() => machine.executingStateMachine != null));
			var start = player.transform.position;
			var floor = new GameObject("Floor");
			floor.transform.position = start;
			floor.AddComponent<BoxCollider>().size = new Vector3(30, 0, 30);
			floor.AddComponent<MeshRenderer>();
			floor.AddComponent<FloorController>();
			var cam = CameraSingleton.instance.cam;
			var camX = cam.transform.position.x;
			var hits = Physics.RaycastAll(cam.ScreenPointToRay(new Vector3(Screen.width * 0.8f, Screen.height * 0.3f, 0)));
			var target = Assert.Single(hits).point;
			Assert.True(target.x > start.x + 1);

			PointerInput.Click(floor, target);
			float walk = (target - start).magnitude / player.GetComponent<NavMeshAgent>().speed;
			float begun = Time.time;
			Assert.True(boot.Run(() => player.transform.position == target), "the player did not arrive");
			Assert.InRange(Time.time - begun, walk - 0.1f, walk + 0.2f);
			Assert.True(cam.transform.position.x > camX, "the camera did not follow");
		}
	}

	/// <summary>
	/// J48: a looped sound from the data keeps its pooled source playing until stopped by its uid;
	/// a window's button sounds the data's click and the window's close, each for its clip's length.
	/// </summary>
	[Fact]
	public void LoopedSoundPlaysUntilStoppedAndOneShotForItsLength()
	{
		using (var boot = Boot.Booted()) {
			var audio = AudioManager.instance;
			var sources = audio.GetComponentsInChildren<AudioSource>();
			audio.PlayLooped(GamePreferences.instance.questCompleteSound, Vector3.one, "rain");
			MessageWindow.instance.Show("Hello");
			for (int i = 0; i < 5; i++)
				Engine.Step(0.1f);
			PointerInput.Click(MessageWindow.instance.transform.Find("Ok").gameObject);
			var oneShots = new[] { 0.1f, 0.2f, 0.2f }.Select(t => { Engine.Step(t); return sources.Count(s => s.isPlaying && !s.loop); }).ToArray();
			Assert.Equal(new[] { 2, 1, 0 }, oneShots);	// the click lasts 0.2 s, the close 0.4 s
			var looped = Assert.Single(sources, s => s.loop);
			Assert.True(looped.isPlaying);
			Assert.Equal(Vector3.one, looped.transform.position);
			audio.Stop("rain");
			Assert.DoesNotContain(sources, s => s.isPlaying);
			Assert.Null(looped.clip);
		}
	}
}
