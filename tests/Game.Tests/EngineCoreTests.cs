/*
 * Tests of engine core behaviour: display objects that replace one another, a label registry,
 * variations shown by a director's bit mask, cloning with reference remapping, a persistent
 * singleton, and a polled coroutine wait. xUnit builds a new instance for each test, so the
 * constructor's Engine.Reset runs before every test. Being in the "Engine" collection, these tests
 * run one after another and never in parallel with others that share the engine. Time only moves
 * through Engine.Step, and destroyed objects disappear only after a step.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class EngineCoreTests
{
	public EngineCoreTests() { Engine.Reset(); }

	[Fact]
	public void TraceShowKeepsOneDisplayObject()
	{
		Hidden.Trace.Show("first");
		// This is captured before the argument-less Show so the test can check that the second
		// call replaced the object and carried over the "first" text.
		var first = Hidden.Trace.objectShowed;
		Hidden.Trace.Show();
		Engine.Step(0.02f);
		// Unity's == reports a destroyed object as null, so this holds once the step has run.
		Assert.True(first == null);
		Assert.Equal("first", Hidden.Trace.objectShowed.GetComponent<Hidden.Trace>().text);
		var shown = Hidden.Trace.objectShowed;
		Hidden.Trace.Hide();
		Engine.Step(0.02f);
		// An object's bool conversion is false once it is destroyed, and Hide leaves no root
		// object behind.
		Assert.False(shown);
		Assert.Empty(Engine.RootObjects);
	}

	[Fact]
	public void LabeledObjectRegistersOnFirstActivationAndLeavesOnDestroy()
	{
		var go = new GameObject("label");
		go.SetActive(false);
		var label = go.AddComponent<LabeledObject>();
		Assert.DoesNotContain(label, LabeledObject.AllLabels());
		go.SetActive(true);
		Assert.Contains(label, LabeledObject.AllLabels());
		Object.Destroy(go);
		// Destroy is deferred to the end of the frame, so the label stays registered until the
		// next step.
		Assert.Contains(label, LabeledObject.AllLabels());
		Engine.Step(0.02f);
		Assert.DoesNotContain(label, LabeledObject.AllLabels());
	}

	[Fact]
	public void ContentVariationFollowsDirectorMaskWhenEnabled()
	{
		var root = new GameObject("root");
		root.AddComponent<ContentVariationsDirector>().visibleVariations = 0b101;
		var variations = new[] { 0, 1, 2 }.Select(i =>
		{
			var v = new GameObject("v" + i);
			// The object is kept inactive until it sits under the root, so its first activation
			// already finds the director above it.
			v.SetActive(false);
			v.transform.SetParent(root.transform, false);
			v.AddComponent<Renderer>();
			v.AddComponent<ContentVariation>().index = i;
			v.SetActive(true);
			return v.GetComponent<ContentVariation>();
		}).ToArray();
		Assert.Equal(new[] { true, false, true }, variations.Select(v => v.GetComponent<Renderer>().enabled));
		// Disabling the component hides its renderer, and enabling it again restores what the mask
		// allows: bit 2 is set, so it shows.
		variations[2].enabled = false;
		Assert.False(variations[2].GetComponent<Renderer>().enabled);
		variations[2].enabled = true;
		Assert.True(variations[2].GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void ContentVariationWithoutDirectorShowsItsChildrenAgainWhenReenabled()
	{
		var variation = new GameObject("variation").AddComponent<ContentVariation>();
		var child = new GameObject("child").AddComponent<Renderer>();
		child.transform.SetParent(variation.transform, false);
		variation.enabled = false;
		Assert.False(child.enabled);
		variation.enabled = true;
		Assert.True(child.enabled && variation.visible);
	}

	[Fact]
	public void InstantiatedDependencyProxyPointsIntoItsCopy()
	{
		var outside = new GameObject("outside");
		var go = new GameObject("proxy");
		var child = new GameObject("child");
		child.transform.SetParent(go.transform, false);
		var proxy = go.AddComponent<DependencyProxy>();
		proxy.dependencies.Add(child.transform);
		proxy.dependencies.Add(outside);
		// The proxy's list points at the child in its own hierarchy, which is remapped to the
		// clone's child, while the outside object stays shared; the child's zero local offset puts
		// it at (1, 2, 3).
		var copy = Object.Instantiate(proxy, new Vector3(1f, 2f, 3f), Quaternion.identity);
		Assert.Equal("proxy(Clone)", copy.name);
		Assert.NotSame(proxy.dependencies, copy.dependencies);
		Assert.Same(copy.transform.Find("child"), copy.dependencies[0]);
		Assert.Same(outside, copy.dependencies[1]);
		Assert.Equal(new Vector3(1f, 2f, 3f), copy.transform.GetChild(0).position);
	}

	[Fact]
	public void SingletonBuildsItsDoNotRequirePrefabInstanceOnceAndKeepsItAcrossLevels()
	{
		// The singleton is created on first access, given the type's name, and then reused.
		Assert.False(Scheduler.HasInstance);
		var scheduler = Scheduler.instance;
		Assert.Same(scheduler, Scheduler.instance);
		Assert.Equal("Scheduler", scheduler.name);
		var copy = new GameObject("copy");
		copy.AddComponent<Scheduler>();
		Engine.Step(0.02f);
		// A second Scheduler component has its object destroyed within one step.
		Assert.False(copy);
		Engine.UnloadScene();
		Assert.True(scheduler);
		// HasInstance turns false at once, but the object is gone only after the next step.
		scheduler.DestroySingleton();
		Assert.False(Scheduler.HasInstance);
		Engine.Step(0.02f);
		Assert.False(scheduler);
	}

	[Fact]
	public void SchedulerWaitForResumesItsCallerOnceTheConditionHolds()
	{
		var checks = 0;
		var resumedAt = -1f;
		IEnumerator Caller()
		{
			// The increment is always positive, so it only counts polls. Five polls fit one at
			// time 0 and one after each 0.25 s step up to 1.0; the four later steps add none
			// because the wait has ended.
			yield return Scheduler.WaitFor(() => ++checks > 0 && Time.time >= 1f);
			resumedAt = Time.time;
		}
		Scheduler.instance.StartCoroutine(Caller());
		for (var i = 0; i < 8; i++)
			Engine.Step(0.25f);
		Assert.Equal(1f, resumedAt);
		Assert.Equal(5, checks);
	}
}
