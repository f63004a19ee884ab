using UnityEngine;
using Xunit;

public class MissionTests : Scene
{
	readonly MissionControl mission;

	public MissionTests()
	{
		mission = Make<MissionControl>("_Main", Vector3.zero);
	}

	static Collider Other(string name, string tag)
	{
		Collider other = Make<Collider>(name, Vector3.zero);
		other.tag = tag;
		return other;
	}

	AreaEnter Area(int step)
	{
		AreaEnter area = Make<AreaEnter>("Area", Vector3.zero);
		area.Step = step;
		area.Text = "Turn left";
		area.Function = 3;
		area.RequiresStop = false;
		Host.Frame();
		return area;
	}

	[Fact]
	public void AreaEnterPassesCheckpointsAndFinishes()
	{
		Area(2).gameObject.SendMessage("OnTriggerEnter", Other("Collider Base", "Untagged"));
		Assert.Equal((2, "Turn left", 3, false), (mission.Step, mission.Text, mission.Function, mission.RequiresStop));
		Area(4).gameObject.SendMessage("OnTriggerEnter", Other("Body", "Player"));
		Assert.Equal(4, mission.Step);
		Area(5).gameObject.SendMessage("OnTriggerEnter", Other("Wheel", "Untagged"));
		Assert.Equal(4, mission.Step);
		Area(0).gameObject.SendMessage("OnTriggerEnter", Other("Body", "Player"));
		Assert.Equal(1, mission.State);
		Assert.Equal("Finish!", mission.Text);
	}

	[Fact]
	public void AnEnemyAtItsDestinationFailsTheLevelUnlessFreeMode()
	{
		PlayerPrefs.SetInt("FreeMode", 1);
		Area(9).gameObject.SendMessage("OnTriggerEnter", Other("Criminals", "EnemyCollider"));
		Assert.Equal(0, mission.State);
		PlayerPrefs.SetInt("FreeMode", 2);
		Area(9).gameObject.SendMessage("OnTriggerEnter", Other("Criminals", "EnemyCollider"));
		Assert.Equal(2, mission.State);
		Assert.Equal("You didn't catch the criminals!", mission.Text);
		Host.Frame();
		Assert.Contains(GUI.drawn, d => d.text == "You didn't catch the criminals!  0");
	}

	[Fact]
	public void BeverageBoxCountsOnlyThePlayersTouch()
	{
		Make<Camera>("Camera", new Vector3(1, 2, 3)).tag = "MainCamera";
		BeverageBox box = Make<BeverageBox>("Box", Vector3.zero);
		box.Sound = new AudioClip { name = "Pling" };
		int boxes = BeverageBox.BoxesPickedUp;
		box.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = Other("Truck", "Enemy").gameObject });
		Host.Frame();
		Assert.True(box);
		box.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = Other("Car", "Player").gameObject });
		Assert.Equal(boxes + 1, BeverageBox.BoxesPickedUp);
		Assert.Equal(1f, mission.Value);
		Assert.Contains("Play Pling at (1.0, 2.0, 3.0)", Log);
		Assert.True(box);
		Host.Frame();
		Assert.False(box);
	}

	[Fact]
	public void EnemyDamageCountsContactsWithTheEnemy()
	{
		EnemyDamage enemy = Make<EnemyDamage>("Criminals", Vector3.zero);
		enemy.tag = "Enemy";
		Collider body = enemy.gameObject.AddComponent<Collider>();
		ContactPoint plain = new ContactPoint { thisCollider = Other("Car", "Player"), otherCollider = Other("Road", "Untagged") };
		Collision hit = new Collision { gameObject = plain.thisCollider.gameObject, relativeVelocity = new Vector3(3, 0, 4), contacts = new[] { plain } };
		enemy.gameObject.SendMessage("OnCollisionEnter", hit);
		Assert.Equal(0f, mission.Value);
		hit.contacts = new[] { plain, new ContactPoint { thisCollider = body, otherCollider = plain.thisCollider } };
		enemy.gameObject.SendMessage("OnCollisionEnter", hit);
		Assert.Equal(-10f, mission.Value);
	}

	[Fact]
	public void LevelOfDetailDropsFarMeshesAndBringsThemBack()
	{
		MeshFilter house = Make<MeshFilter>("House", new Vector3(100, 0, 0));
		MeshFilter roof = Make<MeshFilter>("Roof", new Vector3(100, 5, 0), house.transform);
		house.gameObject.AddComponent<LevelOfDetail>().LodDistance = 60;
		mission.Player = Make<Transform>("Car", new Vector3(100, 0, 130));
		Host.Frame();
		Mesh roofMesh = roof.sharedMesh;
		Assert.NotNull(roofMesh);
		Host.Frames(50);
		Assert.Null(house.sharedMesh);
		Assert.Null(roof.sharedMesh);
		mission.Player.position = new Vector3(100, 500, 59);
		Host.Frames(50);
		Assert.Equal(roofMesh, roof.sharedMesh);
		Assert.NotNull(house.sharedMesh);
	}
}
