/*
 * Drives the world editor through faked input and checks the cell grid, the editor's template and
 * marker, saved files and the camera. Aim, Click, Gui and Key set the static Input fields and
 * advance a frame. The asserts then read cells, cluster meshes, GUI controls drawn in that frame,
 * or debug lines. State is static and shared, which is why the tests run one at a time.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The editor's scene, in a copy of Assets/, with the camera 200 units above (100, 0, 100) looking down.</summary>
public class WorldTests : Scene
{
	WorldGenerator world;
	EditorCamera editor;
	MeshFilter marker;
	readonly Mesh markerMesh = new Mesh();

	public WorldTests()
	{
		// Copying Assets into a fresh temporary folder and making it current means the save and
		// catalogue writes change only this test's copy.
		string dir = Directory.CreateTempSubdirectory().FullName;
		Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(Path.Combine(AppContext.BaseDirectory, "Assets"), Path.Combine(dir, "Assets"));
		Directory.SetCurrentDirectory(dir);
		Build(new Vector3(100, 200, 100), Quaternion.Euler(90, 0, 0));
	}

	void Build(Vector3 position, Quaternion rotation)
	{
		world = Make<WorldGenerator>("_Scene", Vector3.zero);
		Camera camera = Make<Camera>("Main Camera", position);
		camera.tag = "MainCamera";
		camera.transform.rotation = rotation;
		editor = camera.gameObject.AddComponent<EditorCamera>();
		editor.target = Make<Transform>("Cam Target", new Vector3(100, 0, 100));
		marker = Make<MeshFilter>("Marker", Vector3.zero);
		marker.mesh = markerMesh;
		editor.markerObj = marker.gameObject;
		editor.markerObject = marker.transform;
	}

	static void Aim(float x, float z)
	{
		// Half the ground height seen from 200 units up with a 60° vertical view is 200 · tan 30°
		// ≈ 115.5. World x and z map linearly from that view onto pixels, so (100, 100) lands
		// mid-screen.
		float half = 200f * (float)Math.Tan(Math.PI / 6);
		Input.mousePosition = new Vector3(((x - 100) / (half * Screen.width / Screen.height) + 1) * Screen.width / 2, ((z - 100) / half + 1) * Screen.height / 2, 0);
	}

	static void Click()
	{
		Input.buttonsUp[0] = true;
		Host.Frame();
	}

	static void Gui(float x, float y)
	{
		// GUI y counts down from the top while mousePosition counts up, hence the flip. The button
		// is held for one frame and then released.
		Input.mousePosition = new Vector3(x, Screen.height - y, 0);
		Input.buttons[0] = true;
		Host.Frame();
		Input.buttons[0] = false;
		Click();
	}

	static void Key(KeyCode key)
	{
		Input.keysUp.Add(key);
		Host.Frame();
	}

	static Vector3[] Geometry(string cluster) =>
		GameObject.Find(cluster).GetComponent<MeshFilter>().sharedMesh.vertices.Where(v => v != Vector3.zero).ToArray();

	/// <summary>The marker's polys where it stands are the polys the click painted into the cluster.</summary>
	void ShownIsPainted(string cluster)
	{
		Host.Frame();
		// Comparing distinct, sorted vertex strings ignores order and shared corners. The marker's
		// vertices are moved by its position so they compare in world space.
		Assert.Equal(Corners(marker.sharedMesh.vertices.Select(v => v + marker.transform.position)), Corners(Geometry(cluster)));
	}

	static string[] Corners(IEnumerable<Vector3> points) =>
		points.Select(p => p.ToString()).Distinct().OrderBy(p => p).ToArray();

	float[] Extent(Func<Vector3, float> axis) =>
		new[] { marker.sharedMesh.vertices.Min(axis), marker.sharedMesh.vertices.Max(axis) }.Select(f => MathF.Round(f)).ToArray();

	[Fact]
	public void TheCatalogueListsCellsUnderTheirTab()
	{
		File.WriteAllText("Assets/Resources/Cells/Cell0001.txt", "size;20;20\n");
		Host.Frame();
		Assert.Equal(8, editor.CellReferences.Count);
		CellReference road = editor.CellReferences.Single(c => c.Index == 1822);
		Assert.Equal(("Straight road", "_Road A", "Streets"), (road.Name, road.Group, road.SubGroup));
		Host.Frames(31);
		Gui(250, 45);
		// The click landed on the GUI tab, so the cell under the selection stays empty.
		Assert.Equal(0, world.GetCell(editor.SelectX, editor.SelectZ));
		Host.Frame();
		// Takes the text of each control drawn after the ScrollView up to the New button: the
		// group heading first, then its cells in any order.
		string[] rows = GUI.drawn.SkipWhile(d => d.kind != "ScrollView").Skip(1).TakeWhile(d => d.text != "New").Select(d => d.text).ToArray();
		Assert.Equal("Streets", rows[0]);
		Assert.Equal(new[] { "Crossing", "Straight road", "T junction" }, rows.Skip(1).OrderBy(r => r));
		Gui(101, 73 + 30 * Array.IndexOf(rows, "Crossing"));
		Assert.Equal((1925, 1, 1, 1925), (editor.TemplateIndex, editor.TemplateSizeX, editor.TemplateSizeZ, editor.Template[0, 0]));
		Assert.Equal(new[] { -10f, 0f }, Extent(v => v.z));
	}

	[Fact]
	public void KeysSetTheTemplateAndShiftTakesACell()
	{
		Host.Frame();
		Key(KeyCode.Q);
		Assert.Equal((1822, 1, 1, 1822), (editor.TemplateIndex, editor.TemplateSizeX, editor.TemplateSizeZ, editor.Template[0, 0]));
		Assert.Equal(8, marker.sharedMesh.vertices.Length);
		Key(KeyCode.E);
		Assert.Equal((10, 5, 19210904), (editor.TemplateSizeX, editor.TemplateSizeZ, editor.Template[9, 4]));
		// E's 10×5 template spans 200 by 100 units, which is 20 units per cell.
		Assert.Equal(new[] { -100f, 100f }, Extent(v => v.x));
		Assert.Equal(new[] { -50f, 50f }, Extent(v => v.z));
		Key(KeyCode.W);
		Assert.Equal((25, 25, 19230302), (editor.TemplateSizeX, editor.TemplateSizeZ, editor.Template[3, 2]));
		Key(KeyCode.Escape);
		Assert.Equal(0, editor.TemplateIndex);
		Assert.Equal(markerMesh, marker.sharedMesh);

		world.SetCell(5, 5, 1926, 2);
		Host.Frames(31);
		// Shift with a click copies the cell under the cursor, with its index and rotation, into
		// the defaults and the template.
		Input.keys.Add(KeyCode.LeftShift);
		Aim(110, 110);
		Click();
		Assert.Equal((1926, 2, 1926), (editor.DefaultCellIndex, editor.DefaultRotation, editor.TemplateIndex));
	}

	[Fact]
	public void ClicksPaintTheTemplate()
	{
		Host.Frame();
		Key(KeyCode.E);
		Key(KeyCode.F);
		// Cells are 20 units wide: 110 / 20 = 5.5 falls in cell (5, 5), and (30, 90) below falls
		// in (1, 4).
		Aim(110, 110);
		Click();
		Assert.Equal(0, world.GetCell(5, 5));
		// A click straight after key presses leaves the cell empty, while the same click 30 frames
		// later paints. This is why later steps idle 31 frames first.
		Host.Frames(30);
		Click();
		// After F the template is 5×10, so from (5, 5) it covers cells 5–9 by 5–14.
		Assert.Equal((19210004, 19210900), (world.GetCell(5, 5), world.GetCell(9, 14)));
		ShownIsPainted("Cluster_10_0_0");
		Assert.Equal(12, Geometry("Cluster_10_0_0").Length);

		Key(KeyCode.T);
		Key(KeyCode.F);
		Host.Frames(31);
		Aim(30, 90);
		Click();
		Assert.Equal((1925, 2), (world.GetCell(1, 4), world.GetRotation(1, 4)));
		ShownIsPainted("Cluster_3_0_0");

		Key(KeyCode.W);
		Host.Frames(31);
		Aim(130, 130);
		Click();
		Assert.Equal((19232424, 19230000), (world.GetCell(5, 5), world.GetCell(29, 29)));

		Key(KeyCode.Q);
		Host.Frames(31);
		Input.keys.Add(KeyCode.LeftControl);
		// Holding Control and the left button paints each cell the cursor crosses: (50, 50) and
		// (70, 50) are cells (2, 2) and (3, 2).
		Input.buttons[0] = true;
		Aim(50, 50);
		Host.Frame();
		Aim(70, 50);
		Host.Frame();
		Assert.Equal((1822, 1822), (world.GetCell(2, 2), world.GetCell(3, 2)));

		Input.keys.Clear();
		// Once the right button is pressed mid-drag, moving on to cell (4, 2) and releasing paints
		// nothing there.
		Input.buttons[1] = true;
		Host.Frame();
		Input.buttons[1] = false;
		Aim(90, 50);
		Host.Frame();
		Input.buttons[0] = false;
		Click();
		Assert.Equal(0, world.GetCell(4, 2));
	}

	[Fact]
	public void GAndFTurnTheTemplateOrTheCell()
	{
		Host.Frame();
		Key(KeyCode.E);
		Key(KeyCode.F);
		Assert.Equal((1, 5, 10), (editor.DefaultRotation, editor.TemplateSizeX, editor.TemplateSizeZ));
		Key(KeyCode.G);
		Key(KeyCode.G);
		// F turns one step and G turns the other way, wrapping at 4. The template goes 0 → 1 with
		// F, 1 → 0 → 3 with two G, and back to 0 with F.
		Assert.Equal(3, editor.DefaultRotation);
		Key(KeyCode.F);
		Assert.Equal(0, editor.DefaultRotation);
		Key(KeyCode.Escape);
		world.SetCell(5, 5, 1925, 3);
		Aim(110, 110);
		// With no template, F and G turn the cell under the cursor instead: 3 → 0, then back to 3.
		Key(KeyCode.F);
		Assert.Equal(0, world.GetRotation(5, 5));
		Key(KeyCode.G);
		Assert.Equal((1925, 3), (world.GetCell(5, 5), world.GetRotation(5, 5)));
	}

	[Fact]
	public void TheSavedWorldAndPositionComeBack()
	{
		Host.Frame();
		world.SetCell(5, 5, 1822, 2);
		Key(KeyCode.Escape);
		// Judging by the checks after each click, the top buttons at x = 150, 50 and 250 save,
		// clear and load.
		Gui(150, 15);
		Assert.Equal("size;100;100\ncell;5;5;1822;2\n", File.ReadAllText("Assets/Resources/World.txt"));
		Gui(50, 15);
		Assert.Equal(0, world.GetCell(5, 5));
		Gui(250, 15);
		Host.Frame();
		Assert.Equal((1822, 2), (world.GetCell(5, 5), world.GetRotation(5, 5)));
		Assert.Equal(6, Geometry("Cluster_3_0_0").Length);

		// Host.Reset empties the scene but leaves the temporary folder, and within two frames the
		// new camera stands at the saved position.
		Host.Reset();
		Build(new Vector3(0, 50, 0), Quaternion.identity);
		Host.Frames(2);
		Near(new Vector3(100, 200, 100), editor.transform.position);
		Near(new Vector3(0, -1, 0), editor.transform.forward);
	}

	[Fact]
	public void TheCameraMovesOrbitsPansAndZooms()
	{
		Host.Frame();
		Transform target = editor.target;
		Input.keys.Add(KeyCode.RightArrow);
		Host.Frame();
		Input.keys.Clear();
		Near(new Vector3(101, 0, 100), target.position);
		Input.buttons[1] = true;
		Input.axes["Mouse X"] = 1;
		Host.Frame();
		Near(new Vector3(70.7f, 0, 100), target.position);
		Input.buttons[0] = Input.buttons[1] = true;
		Input.axes["Mouse X"] = 1;
		Host.Frame();
		Assert.True(editor.transform.right.z < -0.05f);
		Input.buttons[0] = Input.buttons[1] = false;
		Input.axes["Mouse ScrollWheel"] = 1;
		Host.Frame();
		// One scroll step leaves the camera about 184 units from the target, and a large negative
		// scroll leaves it about 2165 away.
		Assert.InRange(Vector3.Distance(editor.transform.position, target.position), 183.9f, 184.1f);
		Input.axes["Mouse ScrollWheel"] = -1000;
		Host.Frame();
		Assert.InRange(Vector3.Distance(editor.transform.position, target.position), 2165f, 2166f);
	}

	[Fact]
	public void TheStatusLabelAndTheGridLinesDrawnOnce()
	{
		world.SetCell(5, 5, 1822, 0);
		Aim(110, 110);
		Host.Frames(2);
		string label = GUI.drawn.Single(d => d.kind == "Label").text;
		Assert.StartsWith("[EC] X=5 Z=5 DefaultRotation=0 CurrentCellIndex=1822 MouseX=", label);
		Assert.EndsWith("TemplateX=1 TemplateZ=1", label);
		Assert.Equal(44, Debug.lines.Count);
		Assert.Equal(6, Debug.lines.Count(l => l.color.Equals(Color.yellow)));
	}

	[Fact]
	public void CellsBuildOnlyTheirOwnGeometry()
	{
		world.SetCell(2, 3, 1925, 1);
		// Setting the same cell twice still leaves the geometry of a single cell: six vertices.
		world.SetCell(2, 3, 1925, 1);
		Host.Frame();
		Vector3[] half = Geometry("Cluster_3_0_0");
		Assert.Equal(6, half.Length);
		// With rotation 1, cell 1925 fills only half of cell (2, 3), whose square spans x 40–60
		// and z 60–80.
		Assert.Equal((50f, 60f, 60f, 80f), (half.Min(v => v.x), half.Max(v => v.x), half.Min(v => v.z), half.Max(v => v.z)));
		world.SetCell(0, 0, 19210904, 0);
		Host.Frame();
		Assert.Equal(new[] { 6f }, Geometry("Cluster_10_0_0").Select(v => v.y).Distinct());
		// Cells outside 0–99 are ignored: setting one stores nothing and no cluster appears for
		// it.
		world.SetCell(100, 5, 1822, 1);
		world.SetCell(-1, 5, 1822, 1);
		Assert.Equal(0, world.GetCell(100, 5) + world.GetCell(-1, 5) + world.GetRotation(100, 5));
		Assert.Null(GameObject.Find("Cluster_5_4_0"));
	}
}
