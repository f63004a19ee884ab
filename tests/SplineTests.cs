/*
 * Checks that a walker moves along a spline in each mode and that a decorator places copies of its
 * items along the same straight spline. The constructor builds that spline again for every test.
 * The decorator's copies are read back as its child transforms.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SplineTests : Scene
{
	// A straight spline of 30 units, turned so that its own z runs along the world's x from (5, 0, 0).
	readonly BezierSpline spline;

	public SplineTests()
	{
		spline = Make<BezierSpline>("Spline", new Vector3(5, 0, 0));
		spline.transform.rotation = Quaternion.Euler(0, 90, 0);
		// The points are local, so after the 90° turn local z = 10 lands at world x = 15 and the
		// end lands at x = 35.
		spline.points = new[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(0, 0, 20), new Vector3(0, 0, 30) };
	}

	SplineWalker Walker(SplineWalkerMode mode, int frames)
	{
		SplineWalker walker = Make<SplineWalker>("Walker " + mode, Vector3.zero);
		walker.spline = spline;
		walker.duration = 1f;
		walker.mode = mode;
		walker.lookForward = true;
		// The asserts fit a step of 0.02 of the duration per frame. After 55 frames that reaches
		// 1.1, so Loop wraps to 0.1 at x = 5 + 3 = 8, while PingPong turns back to 0.9 at x = 32.
		Host.Frames(frames);
		return walker;
	}

	[Fact]
	public void WalkerStopsLoopsOrTurnsBack()
	{
		SplineWalker once = Walker(SplineWalkerMode.Once, 60);
		Near(new Vector3(35, 0, 0), once.transform.position);
		Near(Vector3.right, once.transform.forward);
		Assert.InRange(Walker(SplineWalkerMode.Loop, 55).transform.position.x, 7.9f, 8.1f);
		SplineWalker pingPong = Walker(SplineWalkerMode.PingPong, 55);
		Assert.InRange(pingPong.transform.position.x, 31.9f, 32.1f);
		Host.Frames(55);
		Assert.InRange(pingPong.transform.position.x, 10.9f, 11.1f);
		Near(Vector3.right, pingPong.transform.forward);
	}

	Transform[] Decorate(int frequency, bool loop, params Transform[] items)
	{
		spline.Loop = loop;
		GameObject go = new GameObject("Decorator");
		// The object stays inactive until every field is set, so whatever the decorator does on
		// activation already sees them.
		go.SetActive(false);
		SplineDecorator decorator = go.AddComponent<SplineDecorator>();
		decorator.spline = spline;
		decorator.frequency = frequency;
		decorator.items = items;
		decorator.lookForward = true;
		go.SetActive(true);
		// Skip(1) drops the decorator's own transform and keeps only the placed copies.
		return go.GetComponentsInChildren<Transform>().Skip(1).ToArray();
	}

	[Fact]
	public void DecoratorPlacesItemsAlongTheSpline()
	{
		Transform a = Make<Transform>("A", Vector3.zero), b = Make<Transform>("B", Vector3.zero);
		Transform[] open = Decorate(2, false, a, b);
		Assert.Equal(new[] { "A(Clone)", "B(Clone)", "A(Clone)", "B(Clone)" }, open.Select(t => t.name));
		// Two rounds of two items give four copies, at 0, 1/3, 2/3 and 1 of the open spline.
		Assert.Equal(new[] { 5f, 15f, 25f, 35f }, open.Select(t => System.MathF.Round(t.position.x)));
		Near(Vector3.right, open[1].forward);
		// A looped spline spaces the four copies by quarters instead, so the last one stops at x =
		// 27.5.
		Assert.Equal(new[] { 5f, 12.5f, 20f, 27.5f }, Decorate(2, true, a, b).Select(t => System.MathF.Round(t.position.x * 2) / 2));
		Assert.Empty(Decorate(0, false, a));
		Assert.Empty(Decorate(1, false));
	}
}
