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
		using (var boot = new Boot()) {
			boot.Start();
			Assert.True(boot.Loaded(), "boot did not finish");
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
	/// J48: a looped sound keeps its pooled source playing until stopped by its uid; a one-shot
	/// plays for its clip's length and its source goes back to the pool.
	/// </summary>
	[Fact]
	public void LoopedSoundPlaysUntilStoppedAndOneShotForItsLength()
	{
		Engine.Reset();
		var clip = new AudioClip { length = 0.5f };
		var audio = AudioManager.instance;
		audio.PlayLooped(clip, Vector3.one, "rain");
		audio.Play(clip);
		Engine.Step(0.1f);
		var sources = audio.GetComponentsInChildren<AudioSource>();
		Assert.Equal(2, sources.Count(s => s.isPlaying));
		for (int i = 0; i < 10; i++)
			Engine.Step(0.1f);
		var looped = Assert.Single(sources, s => s.isPlaying);
		Assert.Equal(Vector3.one, looped.transform.position);
		audio.Stop("rain");
		Assert.DoesNotContain(sources, s => s.isPlaying);
		Assert.Null(looped.clip);
		Engine.Reset();
	}
}
