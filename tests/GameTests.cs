using System.Collections.Generic;
using System.Linq;
using Heyzap;
using UnityEngine;
using Xunit;

public class GameTests : Scene
{
	[Fact]
	public void AdsStartOnceAndLogBothAnswers()
	{
		AdsManager.AdsInitialized = 0;
		int starts = HeyzapAds.starts;
		Make<AdsManager>("_Main", Vector3.zero);
		Make<AdsManager>("_Main2", Vector3.zero);
		Host.Frame();
		Assert.Equal(starts + 1, HeyzapAds.starts);
		Assert.Equal("S:|L:fetch_failed-post-level|C:fetch_failed-post-level", AdsManager.HeyZapLog);
	}

	[Fact]
	public void AiDriverPassesTheNodesInOrderAndStops()
	{
		Transform track = Make<Transform>("Track", Vector3.zero);
		Make<Transform>("TrackNode(1)", new Vector3(0, 0, 10), track);
		Make<Transform>("Marker", new Vector3(30, 0, 0), track);
		Make<Transform>("TrackNode(2)", new Vector3(0, 0, 20), track);
		AIDriver car = Make<AIDriver>("Car", Vector3.zero);
		car.Track = track;
		Host.Frames(700);
		Vector3 end = car.transform.position;
		Host.Frames(50);
		Assert.Equal(1, Count("Next node"));
		Assert.Contains("Target reached", Log);
		Assert.Equal(end, car.transform.position);
		Assert.InRange(end.z, 17f, 17.1f);
		Assert.InRange(end.x, -0.01f, 0.01f);
	}

	[Fact]
	public void AntiRollBarPushesTowardEqualTravel()
	{
		Rigidbody body = Make<Rigidbody>("Car", Vector3.zero);
		AntiRollBar bar = body.gameObject.AddComponent<AntiRollBar>();
		bar.wheelL = Make<WheelCollider>("L", new Vector3(-1, 0.6f, 0), body.transform);
		bar.wheelR = Make<WheelCollider>("R", new Vector3(1, 0.7f, 0), body.transform);
		Host.Frame();
		// travel 1/3 left and 2/3 right: -1667 up on the left, 1667 down on the right.
		Assert.InRange(body.force.magnitude, 0f, 0.01f);
		Assert.InRange(body.torque.z, -3334f, -3333f);
		body.force = body.torque = Vector3.zero;
		bar.wheelL.transform.position = new Vector3(-1, 2, 0);
		Host.Frame();
		Assert.InRange(body.force.y, 1666f, 1667f);
	}

	static ControllerColliderHit Hit(string tag)
	{
		Collider other = Make<Collider>(tag, new Vector3(20, 0, 5));
		other.tag = tag;
		return new ControllerColliderHit { collider = other };
	}

	[Fact]
	public void AvatarWalksTurnsJumpsAndPushes()
	{
		CharacterController walker = Make<CharacterController>("Avatar", new Vector3(20, 0, 0));
		Avatar avatar = walker.gameObject.AddComponent<Avatar>();
		Host.Frames(11);
		Assert.InRange(walker.transform.position.z, 1.1f, 1.3f);
		walker.gameObject.SendMessage("OnControllerColliderHit", Hit("Platform"));
		Assert.Equal(-1, avatar.Direction);
		Assert.Equal(21f, walker.transform.position.x);
		Host.Frames(5);
		Assert.InRange(walker.transform.position.z, 0.5f, 0.7f);
		ControllerColliderHit bullet = Hit("Bullet");
		bullet.controller = walker;
		Rigidbody body = bullet.collider.gameObject.AddComponent<Rigidbody>();
		walker.gameObject.SendMessage("OnControllerColliderHit", bullet);
		Near(new Vector3(0, 0, -10000), body.force);
		walker.gameObject.SendMessage("OnControllerColliderHit", Hit("Bomb"));
		Host.Frames(3);
		Assert.True(walker.transform.position.y > 0.5f);
		Assert.Equal(1, Count("Jump now"));
	}

	List<string> built = new List<string>();

	CarDiving Diver()
	{
		Host.Reset();
		built.Clear();
		Application.levels.Clear();
		Application.levels.AddRange(new[] { "Level", "MainMenu" });
		Application.buildLevel = built.Add;
		Make<Camera>("Camera", Vector3.zero).tag = "MainCamera";
		CarDiving car = Make<CarDiving>("Car", new Vector3(0, 5, 0));
		car.Sound = new AudioClip { name = "Splash" };
		Host.Frame();
		car.transform.position = new Vector3(0, 1, 0);
		Host.Frames(2);
		return car;
	}

	void Click(float x)
	{
		Input.mousePosition = new Vector3(x, 300, 0);
		Input.buttonsUp[0] = true;
		Host.Frame();
	}

	[Fact]
	public void CarDivingEndsTheGameInTheWater()
	{
		Diver();
		Assert.Equal(1, Count("Play Splash at (0.0, 0.0, 0.0)"));
		Assert.Equal(new[] { " (0):  Game over", "Replay", "Main Menu", "Quit" }, GUI.drawn.Select(d => d.text));
		Click(100);
		Assert.Equal(new[] { "Level" }, built);
		Diver();
		Click(500);
		Assert.Equal(new[] { "MainMenu" }, built);
		Assert.Equal(1, Application.loadedLevel);
		Diver();
		Click(900);
		Assert.True(Application.quitting);
		Diver();
		Host.Frames(240);
		Assert.Empty(built);
		Host.Frames(20);
		Assert.Equal(new[] { "MainMenu" }, built);
	}

	[Fact]
	public void GravityFollowsTheTilt()
	{
		Make<Gravity>("Car", Vector3.zero);
		Input.acceleration = new Vector3(0.5f, -1f, 0.3f);
		Host.Frame();
		Near(new Vector3(4.9f, 0, -9.8f), Physics.gravity);
	}

	[Fact]
	public void LoadComesOffOnAnUntaggedHit()
	{
		Transform truck = Make<Transform>("Truck", Vector3.zero);
		LoadTrigger load = Make<LoadTrigger>("Load", new Vector3(0, 2, 0), truck);
		load.tag = "Load";
		GameObject player = new GameObject("Player") { tag = "Player" };
		load.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = player });
		Assert.Equal(truck, load.transform.parent);
		load.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject("Wall") });
		Assert.Null(load.transform.parent);
		Assert.False(load.enabled);
		Assert.Equal(new Vector3(0, 2, 0), load.transform.position);
	}

	static void Fill(List<Vector3> vertices, List<Vector2> uv, int count)
	{
		for (int i = 0; i < count; i++)
		{
			vertices.Add(new Vector3(i, 0, 1));
			uv.Add(new Vector2(i, 1));
		}
	}

	[Fact]
	public void MaterialBufferxBuildsOneStaticObject()
	{
		GameObject parent = new GameObject("_Scene");
		MaterialBufferx buffer = new MaterialBufferx(3, 1, 0, "Materials/Road");
		Fill(buffer.vectorlist, buffer.uvlist, 7);
		buffer.Finalize(parent, new Vector3(5, 0, 5));
		MeshFilter built = parent.GetComponentsInChildren<MeshFilter>().Single();
		Assert.Equal("WorldElementMat_3_0 Tris=2", built.name);
		Assert.True(built.gameObject.isStatic);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, built.mesh.triangles);
		Assert.Equal(new Vector3(5, 0, 1), built.mesh.vertices[5]);
		Assert.Equal(5f, built.mesh.uv[5].x);
		Assert.Equal(built.mesh, built.GetComponent<MeshCollider>().sharedMesh);
		Assert.Equal("Road", built.GetComponent<Renderer>().material.name);
		Assert.True(built.GetComponent<Renderer>().enabled);
		Assert.Empty(buffer.vectorlist);

		MaterialBufferx skipped = new MaterialBufferx(6, 0, 0, "Materials/Road");
		Fill(skipped.vectorlist, skipped.uvlist, 3);
		skipped.Finalize(parent, Vector3.zero);
		Assert.Single(parent.GetComponentsInChildren<MeshFilter>());
		Assert.Equal(3, skipped.vectorlist.Count);

		MaterialBufferx hidden = new MaterialBufferx(2, 0, 0, "Materials/Road");
		Fill(hidden.vectorlist, hidden.uvlist, 3);
		hidden.Finalize(parent, Vector3.zero);
		Assert.False(parent.GetComponentsInChildren<Renderer>().Last().enabled);
	}

	[Fact]
	public void MaterialBufferyCollapsesOnlyThatCell()
	{
		GameObject parent = new GameObject("_Scene");
		MaterialBuffery buffer = new MaterialBuffery(3, 0, 0, "Materials/Road");
		Fill(buffer.meshverticeslist, buffer.meshuvlist, 6);
		buffer.wlist.AddRange(new[] { 1024 * 2 + 5, 1024 * 1 + 1 });
		buffer.Finalize(parent, Vector3.zero, 0, 0, 0, 0);
		buffer.Apply();
		Mesh mesh = buffer.meshFilter.sharedMesh;
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
		Assert.Equal(6, mesh.uv.Length);
		Assert.Equal(0, buffer.DoApply);

		Assert.Equal(1, buffer.DeleteTrianglesInCell(2, 5));
		Assert.Equal(1, buffer.DoApply);
		Assert.Equal(new[] { -1, 1025 }, buffer.wlist);
		buffer.Apply();
		Assert.Equal(new[] { 0f, 0f, 0f, 3f, 4f, 5f }, mesh.vertices.Select(v => v.x));
		Assert.Equal(0, buffer.DeleteTrianglesInCell(2, 5));

		MaterialBuffery perVertex = new MaterialBuffery(3);
		Fill(perVertex.meshverticeslist, perVertex.meshuvlist, 3);
		perVertex.wlist.AddRange(new[] { 7, 2053, 7 });
		Assert.Equal(2, perVertex.DeleteTrianglesInCell3(0, 7));
		Assert.Equal(new[] { 0f, 1f, 0f }, perVertex.meshverticeslist.Select(v => v.x));
		Assert.Equal(1, perVertex.DoApply);
	}

	[Fact]
	public void PolySimpleMapsIntoItsSubCell()
	{
		PolySimple poly = new PolySimple(3, new Vector3(0.5f, 0, 0.2f), new Vector3(0.7f, 0, 0.2f), new Vector3(0.7f, 0, 0.6f), new Vector3(0.5f, 0, 0.6f),
			Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, 0, 0, 0, 0, 0, 60, 40);
		Assert.Equal(1, poly.SubCellX);
		Assert.Equal(0, poly.SubCellZ);
		Near(new Vector3(0.5f, 0, 0.4f), poly.p0);
		Near(new Vector3(1.1f, 0, 1.2f), poly.p2);
		PolySimple wide = new PolySimple(3, new Vector3(0.9f, 0, 0.9f), Vector3.zero, new Vector3(0.9f, 0, 0.9f), Vector3.zero,
			Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, 0, 0, 0, 0, 0, 20, 60);
		Assert.Equal(0, wide.SubCellX + wide.SubCellZ);
		Assert.Equal(new Vector3(0.9f, 0, 0.9f), wide.p0);
	}

	[Fact]
	public void FlattenWritesHeightsUnderTheTriangleOnly()
	{
		Terrain terrain = Make<Terrain>("Terrain", Vector3.zero);
		terrain.terrainData = new TerrainData { heightmapWidth = 10, heightmapHeight = 10, heightmapScale = new Vector3(1, 600, 1) };
		float[,] heights = new float[10, 10];
		heights[8, 8] = 0.7f;
		new PolySimple(0, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, 0, 0, 0, 0, 0)
			.Flatten(new Vector3(0, 30.45f, 0), new Vector3(8, 30.45f, 0), new Vector3(0, 30.45f, 8), terrain, heights);
		Assert.InRange(heights[2, 3], 0.0499f, 0.0501f);
		Assert.Equal(0.7f, heights[8, 8]);
		Assert.Equal(0f, heights[9, 0]);
	}

	[Fact]
	public void RoadPointMapsIntoItsSubCell()
	{
		RoadPoint point = new RoadPoint(1, new Vector3(0.6f, 0, 0.1f), new Vector3(0.8f, 0, 0.1f), 40, 40);
		Assert.Equal(1, point.SubCellX);
		Assert.Equal(0, point.SubCellZ);
		Assert.InRange(point.p0.x, 0.199f, 0.201f);
		Assert.InRange(point.p1.x, 0.599f, 0.601f);
		Assert.Equal(0.2f, point.p1.z);
	}

	[Fact]
	public void CubicEvaluates()
	{
		Assert.Equal(15f, new Cubic(1, 1, 1, 1).eval(2));
		Assert.Equal(49f, new Cubic(1, 2, 3, 4).eval(2));
	}
}
