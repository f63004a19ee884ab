/*
 * Drives a map editor around the WorldGenerator found on "_Scene". Update projects the mouse onto
 * the ground plane to pick the 20-unit grid cell under it and moves a marker there. LateUpdate
 * moves an orbit camera around a target object and, on a click, copies the Template array into the
 * world. SetTemplate fills Template with per-offset cell codes for the chosen rotation, and OnGUI
 * draws the grid once plus the cell menus. Init must run first: it fetches the world, loads its
 * position file and builds the cell list from text assets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class EditorCamera : MonoBehaviour
{
		public Transform 	markerObject;
		public GameObject 	markerObj;

		private Plane 		groundPlane;
		public Transform 	target;
		public Vector3 		targetOffset;
		public float 		distance 			= 5.0f;
		public float 		maxDistance 		= 20000.0f;
		public float 		minDistance 		= 0.01f;
		public float 		xSpeed 				= 1200.0f;
		public float 		ySpeed 				= 1200.0f;
		public int 			yMinLimit 			= -800;
		public int 			yMaxLimit 			= 800;
		public int 			zoomRate 			= 40;
		public float 		panSpeed 			= 30.3f;
		public float 		zoomDampening 		= 5.0f;

		private float 		MouseX;
		private float 		MouseZ;

		private float 		xDeg 				= 0.0f;
		private float 		yDeg 				= 0.0f;
		private float 		currentDistance;
		private float 		desiredDistance;
		private Quaternion 	currentRotation;
		private Quaternion 	desiredRotation;
		private Quaternion 	rotation;
		private Vector3 	position;

		/// <summary>
		/// Set to 1 by GUI clicks and rotate drags so that the following mouse release does not
		/// place cells; it is cleared only when both buttons are up.
		/// </summary>
		private int			IgnoreClickOnMap 	= 0;

		/// <summary>
		/// Grid cell under the mouse, written by Update; it is also the corner where a template is
		/// stamped.
		/// </summary>
		public int 			SelectX 			= 0;
		public int 			SelectZ 			= 0;
		/// <summary>
		/// LeftShift-click stores the picked cell here; DefaultRotation (0 to 3) is both that
		/// pick's rotation and the rotation applied when building templates.
		/// </summary>
		public int 			DefaultCellIndex 	= 1822;
		public int 			DefaultRotation 	= 0;

		/// <summary>
		/// Active template cell index, where 0 means none and clicks place nothing; TemplateSizeX
		/// and TemplateSizeZ count the cells in use along each world axis after rotation.
		/// </summary>
		public int 			TemplateIndex 		= 1822;
		public int 			TemplateSizeX 		= 1;
		public int 			TemplateSizeZ 		= 1;
		/// <summary>
		/// Indexed [x offset, z offset] when stamping; a 1x1 template holds the plain index at
		/// [0,0], and larger ones hold index*10000 + row*100 + column.
		/// </summary>
		public int[,] 		Template 			= new int[130,130];

		/// <summary>
		/// Frame when the template last changed; clicks within 30 frames after it are ignored.
		/// </summary>
		public int 			TemplateSetFrameCount = 0;

		private GameObject 	scene;
		private WorldGenerator world;
	
		/// <summary>
		/// The marker's original mesh, saved on the first Update that has a marker and restored
		/// when the template is cleared.
		/// </summary>
		private Mesh 		MeshBackup;

		public Vector2 		scrollPosition 		= Vector2.zero;
		public List<GroupReference> GroupReferences = new List<GroupReference>();
		public List<CellReference> CellReferences = new List<CellReference>();
		public string 		SelectedGroup 	= "Road";
		public GUIStyle		SubGroupStyle;
		private int 		Drawn 			= 0;

		/// <summary>
		/// Scroll content height from the previous OnGUI pass, because the row count is only known
		/// after the list has been drawn.
		/// </summary>
		private int 		OldScrollSize 	= 100;

	void Start ()
	{
			Init ();

	}

	public void Init ()
	{
			Debug.Log ("Init Editor");
			RenderSettings.fogDensity = 0.001f;

			// Without an assigned target, an empty object is created distance units in front of
			// the camera so that orbiting has a pivot.
			if (!target) {
					GameObject go = new GameObject ("Cam Target");
					go.transform.position = transform.position + (transform.forward * distance);
					target = go.transform;
			}
			scene = GameObject.Find ("_Scene");
			world = scene.GetComponent<WorldGenerator> ();
			world.LoadPos (world.WorldFileName);
		
			Template [0, 0] = 1822;
		
			groundPlane = new Plane (Vector3.up, Vector3.zero);
		
			// Distance and all rotations start from the current pose, so the first LateUpdate does
			// not jump the camera.
			distance = Vector3.Distance (transform.position, target.position);
			currentDistance = distance;
			desiredDistance = distance;
		
			position = transform.position;
			rotation = transform.rotation;
			currentRotation = transform.rotation;
			desiredRotation = transform.rotation;
		
			xDeg = Vector3.Angle (Vector3.right, transform.right);
			yDeg = Vector3.Angle (Vector3.up, transform.up);
		
			GroupReferences.Add (new GroupReference ("_Ground"));
			GroupReferences.Add (new GroupReference ("_Houses"));
			GroupReferences.Add (new GroupReference ("_Road A"));
			GroupReferences.Add (new GroupReference ("_Road B"));
			GroupReferences.Add (new GroupReference ("_Highway"));
			GroupReferences.Add (new GroupReference ("_Industry"));
			GroupReferences.Add (new GroupReference ("_Nature"));
			GroupReferences.Add (new GroupReference ("_Park"));
			GroupReferences.Add (new GroupReference ("_Water"));
			GroupReferences.Add (new GroupReference ("_World"));

			// The folder is scanned on disk relative to the working directory, then each file is
			// loaded through Resources by its name without .txt.
			string assetpath = "Assets/Resources/Cells/";
			DirectoryInfo dir = new DirectoryInfo (assetpath);
			FileInfo[] info = dir.GetFiles ("*.txt");
			foreach (FileInfo f in info) {
					string dpath = "Cells/" + f.Name;
					dpath = dpath.Replace (".txt", string.Empty);
					TextAsset textAsset = (TextAsset)Resources.Load (dpath, typeof(TextAsset));
					if (textAsset == null) {
							Debug.Log ("File is null");
							continue;
					}
					using (StringReader reader = new StringReader (textAsset.text)) {
							// Only the first line is read, and it must start with the field
							// "link"; otherwise the file is skipped.
							string aLine = reader.ReadLine ();
							if (aLine != null) {
									string[] tempGroup = aLine.Split (new [] { ';' });
									if (tempGroup [0] == "link") {
											if (tempGroup [1] == string.Empty) {
													Debug.LogError (f.Name);
											} else {
													// Characters 4 to 7 of the file name give the cell
													// index, e.g. "0123" in those places gives 123; a
													// zero or unparsable index skips the file.
													string tempIndex = f.Name.Substring (4, 4);
													int CellIndex = 0;
													int.TryParse (tempIndex, out CellIndex);
													if (CellIndex != 0) {
															// The group is the text before the first backslash,
															// the subgroup is the text between the first and
															// last backslash (empty with only one), and the name
															// starts 7 characters after the last backslash.
															int index1 = tempGroup [1].IndexOf ("\\");
															string CellGroup = tempGroup [1].Substring (0, index1);
															int index2 = tempGroup [1].LastIndexOf ("\\");
															string subGroup = string.Empty;
															string cellName = tempGroup [1].Substring ((index2 + 7), tempGroup [1].Length - index2 - 7);
															if (index2 > index1) {
																	subGroup = tempGroup [1].Substring ((index1 + 1), (index2 - index1 - 1));
																	cellName = tempGroup [1].Substring ((index2 + 7), tempGroup [1].Length - index2 - 7);
															}
															CellReferences.Add (new CellReference (CellIndex, cellName, CellGroup, subGroup));
													}
											}
									}
							}
					}


			}
	}

	void Update ()
	{
			// The mouse ray is cut with the y=0 plane; when it misses, the selection and marker
			// keep their last values.
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			float rayDistance;
			if (groundPlane.Raycast (ray, out rayDistance)) {
					Vector3 point = ray.GetPoint (rayDistance);
					MouseX = point.x;
					MouseZ = point.z;
				
					// World position over 20, truncated, e.g. x=45 gives column 2.
					SelectX = (int)(point.x / 20.0f); 
					SelectZ = (int)(point.z / 20.0f);
					// Templates of at least 5 by 5 snap to a 5-cell grid with a 10-unit bias:
					// x=245 gives (int)(255/100)=2, times 5, so column 10.
					if (TemplateSizeX >= 5 && TemplateSizeZ >= 5) {
							SelectX = (int)((point.x + 10) / 100.0f) * 5; 
							SelectZ = (int)((point.z + 10) / 100.0f) * 5;
					}

					// Centres the marker on the footprint as the corner plus half the size, e.g.
					// column 2 with size 1 gives x=50, the middle of 40..60.
					point = new Vector3 (
										(SelectX * 20.0f) + ((TemplateSizeX) * 10.0f),
										0,
										(SelectZ * 20.0f) + ((TemplateSizeZ) * 10.0f));
				
					markerObject.position = point;
			
					if (MeshBackup == null && markerObj != null) {
							MeshBackup = markerObj.GetComponent<MeshFilter> ().mesh;
					}
			}		
	}

	/// <summary>
	/// Builds the active template from a cell index: 0 or above 10000 clears it, and -1 rebuilds
	/// the current one for a new DefaultRotation. The sx and sz arguments are never read as passed;
	/// they are overwritten from the cell's object size.
	/// </summary>
	void SetTemplate (int sx, int sz, int index)
	{
			// Starts the 30-frame window in which LateUpdate ignores clicks, so the click that
			// chose the template does not also place it.
			TemplateSetFrameCount = Time.frameCount;
			Debug.Log ("Set Template " + index + " Rote=" + DefaultRotation);
			if (index == 0 || index > 10000 || (index == -1 && TemplateIndex > 10000)) {
					// TemplateIndex still holds the old value here, so the marker is hidden only
					// when clearing an already empty template.
					if (TemplateIndex == 0) {
							markerObj.SetActive (false);
					}
					markerObj.GetComponent<MeshFilter> ().mesh = MeshBackup;
					markerObject.transform.localScale = new Vector3 (20, 2, 20);
					TemplateIndex = 0;
					TemplateSizeX = 1;
					TemplateSizeZ = 1;
					return;
			}
		
			markerObj.SetActive (true);
		
			if (index != -1) {
					TemplateIndex = index;
			}

			// The cell source must be loaded before its ObjectSize is read below.
			world.LoadCellSourceByIndex (TemplateIndex);

			// Object size in 20-unit cells, truncated, e.g. 100 gives 5.
			sx = (int)(WorldGenerator.CellSource [TemplateIndex].ObjectSizeX / 20f); 
			sz = (int)(WorldGenerator.CellSource [TemplateIndex].ObjectSizeZ / 20f);
		
			// Default corners of a 20 by 20 square, which are kept when both sizes are -1 or
			// below.
			float desiredX = (1.0f * 10.0f);
			float desiredZ = (1.0f * 10.0f);
			Vector3 p1 = new Vector3 (-desiredX, 0, +desiredZ);
			Vector3 p2 = new Vector3 (+desiredX, 0, +desiredZ);
			Vector3 p3 = new Vector3 (+desiredX, 0, -desiredZ);
			Vector3 p4 = new Vector3 (-desiredX, 0, -desiredZ);

			if (sx <= -1 && sz <= -1) {
					Template [0, 0] = TemplateIndex;
			} else {
					// Rotations 0 and 2 swap the footprint and 1 and 3 keep it; the corners p1..p4
					// shift one place per step. Each loop writes its codes so that the [first,
					// second] index matches the world x and z offsets used when stamping.
					if (DefaultRotation == 0) {
							TemplateSizeX = sz;
							TemplateSizeZ = sx;
							desiredX = (TemplateSizeX * 10.0f);
							desiredZ = (TemplateSizeZ * 10.0f);
							p2 = new Vector3 (-desiredX, 0, +desiredZ);
							p3 = new Vector3 (+desiredX, 0, +desiredZ);
							p4 = new Vector3 (+desiredX, 0, -desiredZ);
							p1 = new Vector3 (-desiredX, 0, -desiredZ);

							for (int x = 0; x < sx; x++) {
									for (int z = 0; z < sz; z++) {
									// Example: index 1923, z=2, x=3 gives 19230203. Here the first
									// index runs over sz, which is TemplateSizeX.
									Template [z, x] = (TemplateIndex * 10000) + (z * 100) + x;
									}
							}
					} else if (DefaultRotation == 1) {
							TemplateSizeX = sx;
							TemplateSizeZ = sz;
							desiredX = (TemplateSizeX * 10.0f);
							desiredZ = (TemplateSizeZ * 10.0f);
							p3 = new Vector3 (-desiredX, 0, +desiredZ);
							p4 = new Vector3 (+desiredX, 0, +desiredZ);
							p1 = new Vector3 (+desiredX, 0, -desiredZ);
							p2 = new Vector3 (-desiredX, 0, -desiredZ);
						
							for (int x = 0; x < sx; x++) {
									for (int z = 0; z < sz; z++) {
									// The first axis is mirrored: x=0 lands at [sx-1, z].
									Template [sx - x - 1, z] = (TemplateIndex * 10000) + (z * 100) + x;
									}
							}
					} else if (DefaultRotation == 2) {
							TemplateSizeX = sz;
							TemplateSizeZ = sx;
							desiredX = (TemplateSizeX * 10.0f);
							desiredZ = (TemplateSizeZ * 10.0f);
							p4 = new Vector3 (-desiredX, 0, +desiredZ);
							p1 = new Vector3 (+desiredX, 0, +desiredZ);
							p2 = new Vector3 (+desiredX, 0, -desiredZ);
							p3 = new Vector3 (-desiredX, 0, -desiredZ);
							for (int x = 0; x < sx; x++) {
									for (int z = 0; z < sz; z++) {
									// Both axes are mirrored and swapped: z=0, x=0 lands at [sz-1,
									// sx-1].
									Template [sz - z - 1, sx - x - 1] = (TemplateIndex * 10000) + (z * 100) + x;
									}
							}
					} else if (DefaultRotation == 3) {
							TemplateSizeX = sx;
							TemplateSizeZ = sz;
							desiredX = (TemplateSizeX * 10.0f);
							desiredZ = (TemplateSizeZ * 10.0f);
							p1 = new Vector3 (-desiredX, 0, +desiredZ);
							p2 = new Vector3 (+desiredX, 0, +desiredZ);
							p3 = new Vector3 (+desiredX, 0, -desiredZ);
							p4 = new Vector3 (-desiredX, 0, -desiredZ);
							for (int x = 0; x < sx; x++) {
									for (int z = 0; z < sz; z++) {
									// z is mirrored onto the second axis: z=0 lands at [x, sz-1].
									Template [x, sz - z - 1] = (TemplateIndex * 10000) + (z * 100) + x;
									}
							}
					}
					// A single-cell object stores the plain index rather than an encoded code.
					if (sx == 1 && sz == 1) {
							Template [0, 0] = TemplateIndex;
					}
			}
			// Scale returns to 1 because the template mesh is built at world size, unlike the
			// backup mesh shown at 20x2x20.
			markerObject.transform.localScale = Vector3.one;
			world.CreateTemplateMesh (TemplateIndex, markerObj, p1, p2, p3, p4);
	}

	void LateUpdate ()
	{
			if (world == null) {
					Debug.LogError ("World handle is null");
					return;
			}
		
			// Speeds are in units per second: 50 normally, 10 with LeftShift and 200 with
			// RightShift, which wins when both are held.
			float movementSpeed = 50.0f * Time.deltaTime;
			if (Input.GetKey (KeyCode.LeftShift)) {
					movementSpeed = 10.0f * Time.deltaTime;
			}
			if (Input.GetKey (KeyCode.RightShift)) {
					movementSpeed = 200.0f * Time.deltaTime;
			}
		
			if (Input.GetKey (KeyCode.Home)) {
					// Cells are 20 units, so Size * 10 is the middle of the map.
					target.transform.position = new Vector3 (world.SizeX * 10.0f, 0, world.SizeY * 10.0f);
			}

			if (Input.GetKey (KeyCode.UpArrow)) {		
					MoveForwards (movementSpeed);
			}
			if (Input.GetKey (KeyCode.DownArrow)) {
					MoveForwards (-movementSpeed);
			}
			if (Input.GetKey (KeyCode.LeftArrow)) {
					Strafe (-movementSpeed);
			}
			if (Input.GetKey (KeyCode.RightArrow)) {
					Strafe (movementSpeed);
			}
			if (Input.GetKey (KeyCode.PageUp)) {
					Lift (movementSpeed);
			}
			if (Input.GetKey (KeyCode.PageDown)) {
					Lift (-movementSpeed);
			}
		
			// Placement fires on left-button release only when no rotate drag happened, the
			// template settled at least 30 frames ago and the press was not on a GUI control (OnGUI
			// runs after this, so its flags come too late for the release).
			if (Input.GetMouseButtonUp (0) && !Input.GetMouseButton (1) && Time.frameCount > TemplateSetFrameCount + 30) {
					if (IgnoreClickOnMap == 1 || GUIUtility.hotControl != 0) {
							return;
					}
				// Shift picks up the cell under the mouse and its rotation as the new template
				// instead of placing.
				if (Input.GetKey (KeyCode.LeftShift)) {
						DefaultCellIndex = world.GetCell (SelectX, SelectZ);
						DefaultRotation = world.GetRotation (SelectX, SelectZ);
						SetTemplate (1, 1, DefaultCellIndex);
				} else if (TemplateIndex != 0) {
						// Writes entry [x, z] to the cell at SelectX + x, SelectZ + z.
						for (int TemplateX = 0; TemplateX < TemplateSizeX; TemplateX++) {
								for (int TemplateZ = 0; TemplateZ < TemplateSizeZ; TemplateZ++) {
										world.SetCell (SelectX + TemplateX, SelectZ + TemplateZ, Template [TemplateX, TemplateZ], DefaultRotation);
								}				
						}
				}
			} else if (Input.GetMouseButton (0) && !Input.GetMouseButton (1) && Time.frameCount > TemplateSetFrameCount + 30 && TemplateSizeX == 1 && TemplateSizeZ == 1 && Input.GetKey (KeyCode.LeftControl)) {
					// This branch paints on every held frame while LeftControl is down, for 1x1
					// templates only.
					if (IgnoreClickOnMap == 1 || GUIUtility.hotControl != 0) {
							return;
					}
					if (TemplateIndex != 0) {
							for (int TemplateX = 0; TemplateX < TemplateSizeX; TemplateX++) {
									for (int TemplateZ = 0; TemplateZ < TemplateSizeZ; TemplateZ++) {
											world.SetCell (SelectX + TemplateX, SelectZ + TemplateZ, Template [TemplateX, TemplateZ], DefaultRotation);
									}				
							}
					}
			}
		
			// This runs after the placement checks, so the release that ends a GUI click or rotate
			// drag is still ignored.
			if (!Input.GetMouseButton (0) && !Input.GetMouseButton (1)) {
					IgnoreClickOnMap = 0;
			}

			// Fixed hotkey templates; Escape passes 0, which clears the template.
			if (Input.GetKeyUp (KeyCode.W)) {
					SetTemplate (25, 25, 1923);
			}
			if (Input.GetKeyUp (KeyCode.H)) {
					SetTemplate (25, 25, 1402);
			}
			if (Input.GetKeyUp (KeyCode.J)) {
					SetTemplate (25, 25, 1422);
			}
			if (Input.GetKeyUp (KeyCode.E)) {
					SetTemplate (5, 10, 1921);
			}
			if (Input.GetKeyUp (KeyCode.Escape)) {
					SetTemplate (5, 10, 0);
			}
			if (Input.GetKeyUp (KeyCode.R)) {
					SetTemplate (10, 25, 1920);
			}
			if (Input.GetKeyUp (KeyCode.Q)) {
					SetTemplate (1, 1, 1822);
			}
			if (Input.GetKeyUp (KeyCode.T)) {
					SetTemplate (1, 1, 1925);
			}
			if (Input.GetKeyUp (KeyCode.Z)) {
					SetTemplate (1, 1, 1926);
			}
			if (Input.GetKeyUp (KeyCode.G)) {
					// G and F step DefaultRotation down or up within 0..3 and rebuild the current
					// template through -1; with no template they rotate the placed cell under the
					// mouse.
					if (TemplateIndex > 0) {
							DefaultRotation--;
							if (DefaultRotation < 0) {
									DefaultRotation = 3;
							}
							SetTemplate (1, 1, -1);
					} else 
						world.RotateCell (SelectX, SelectZ, -1);
			}
			if (Input.GetKeyUp (KeyCode.F)) {
					if (TemplateIndex > 0) {
							DefaultRotation++;
							if (DefaultRotation > 3) {
									DefaultRotation = 0;
							}
							SetTemplate (1, 1, -1);
					} else
						world.RotateCell (SelectX, SelectZ, 1);
			}			
		
			if (Input.GetMouseButton (2) && Input.GetKey (KeyCode.LeftControl) && Input.GetKey (KeyCode.LeftAlt)) {
					// The step is proportional to the distance, so zoom speed feels the same near
					// and far.
					desiredDistance -= Input.GetAxis ("Mouse Y") * Time.deltaTime * zoomRate * 0.125f * Mathf.Abs (desiredDistance);
			} else if (Input.GetMouseButton (0) && Input.GetMouseButton (1)) {
					// Marks the orbit drag so that its release places nothing; the vertical angle
					// is limited to yMinLimit..yMaxLimit.
					IgnoreClickOnMap = 1;
					xDeg += Input.GetAxis ("Mouse X") * xSpeed * 0.05f;
					yDeg -= Input.GetAxis ("Mouse Y") * ySpeed * 0.05f;	
					yDeg = ClampAngle (yDeg, yMinLimit, yMaxLimit);
					desiredRotation = Quaternion.Euler (yDeg, xDeg, 0);		
					currentRotation = transform.rotation;				
					rotation = Quaternion.Lerp (currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
					transform.rotation = rotation;
			} else if (Input.GetMouseButton (1)) {
					// Copying the camera rotation makes Translate's local right the camera's
					// right, so the target pans in the screen plane.
					target.rotation = transform.rotation;
					target.Translate (Vector3.right * -Input.GetAxis ("Mouse X") * panSpeed);
					target.Translate (transform.up * -Input.GetAxis ("Mouse Y") * panSpeed, Space.World);			
			}
			
			// Example: distance 100, scroll 0.1, deltaTime 0.02, zoomRate 40 gives 100 -
			// 0.1*0.02*40*100 = 92, which is then clamped and eased.
			desiredDistance -= Input.GetAxis ("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs (desiredDistance);
			desiredDistance = Mathf.Clamp (desiredDistance, minDistance, maxDistance);
			currentDistance = Mathf.Lerp (currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
			// The camera sits currentDistance behind the target along rotation, which only changes
			// while orbiting.
			position = target.position - (rotation * Vector3.forward * currentDistance + targetOffset);	
			transform.position = position;
	}

	void MoveForwards (float aVal)
	{
			// Flattening keeps the height fixed; when looking straight down the vector is zero and
			// nothing moves.
			Vector3 forward = transform.forward;
			forward.y = 0;
			forward.Normalize ();
			target.transform.position += aVal * forward;
	}

	void Strafe (float aVal)
	{
			target.transform.position += aVal * transform.right;
	}

	void Lift (float aVal)
	{
			target.transform.position += aVal * transform.up;
	}

	static float ClampAngle (float angle, float min, float max)
	{
			// Shifts by at most one turn before clamping, e.g. 370 becomes 10.
			if (angle < -360) {
					angle += 360;
			}
			if (angle > 360) {
					angle -= 360;
			}
			return Mathf.Clamp (angle, min, max);
	}

	void OnGUI ()
	{
			// Draws debug lines once, lasting 500 seconds: white every 5 cells, yellow every 25, a
			// red border and blue diagonals.
			if (Drawn == 0) {
					float mapEndX = world.SizeX * 20.0f;
					float mapEndY = world.SizeY * 20.0f;

					for (int x = 5; x < world.SizeX; x += 5) {
							if (x % 25 == 0) {
									Debug.DrawLine (new Vector3 (x * 20.0f, 0.1f, 0.0f), new Vector3 (x * 20.0f, 0.1f, mapEndY), Color.yellow, 500.0f, false);					
							} else {
									Debug.DrawLine (new Vector3 (x * 20.0f, 0.1f, 0.0f), new Vector3 (x * 20.0f, 0.1f, mapEndY), Color.white, 500.0f, false);					
							}
					}
					for (int y = 5; y < world.SizeY; y += 5) {
							if (y % 25 == 0) {
									Debug.DrawLine (new Vector3 (0.0f, 0.1f, y * 20.0f), new Vector3 (mapEndX, 0.1f, y * 20.0f), Color.yellow, 500.0f, false);
							} else {
									Debug.DrawLine (new Vector3 (0.0f, 0.1f, y * 20.0f), new Vector3 (mapEndX, 0.1f, y * 20.0f), Color.white, 500.0f, false);
							}
					}

					//Draw Border
					Debug.DrawLine (new Vector3 (0.0f, 0.1f, 0.0f), new Vector3 (mapEndX, 0.1f, 0.0f), Color.red, 500.0f, false);
					Debug.DrawLine (new Vector3 (0.0f, 0.1f, 0.0f), new Vector3 (0.0f, 0.1f, mapEndY), Color.red, 500.0f, false);
					Debug.DrawLine (new Vector3 (0.0f, 0.1f, mapEndY), new Vector3 (mapEndX, 0.1f, mapEndY), Color.red, 500.0f, false);
					Debug.DrawLine (new Vector3 (mapEndX, 0.1f, 0.0f), new Vector3 (mapEndX, 0.1f, mapEndY), Color.red, 500.0f, false);

					//Draw Cross
					Debug.DrawLine (new Vector3 (0.0f, 0.1f, 0.0f), new Vector3 (mapEndX, 0.1f, mapEndY), Color.blue, 500.0f, false);
					Debug.DrawLine (new Vector3 (mapEndX, 0.1f, 0.0f), new Vector3 (0.0f, 0.1f, mapEndY), Color.blue, 500.0f, false);
					Drawn = 1;
			}
			GUI.Label (new Rect (280, 60, 1600, 30), "[EC] X=" + SelectX + " Z=" + SelectZ + " DefaultRotation=" + DefaultRotation + " CurrentCellIndex=" + world.GetCell (SelectX, SelectZ) + 
			           " MouseX=" + MouseX + " MouseZ=" + MouseZ + " TemplateX=" + TemplateSizeX + " TemplateZ=" + TemplateSizeZ);


			for (int i = 0; i < GroupReferences.Count; i++) {
					if (GUI.Button (new Rect (i * 100, 30, 100, 30), GroupReferences [i].Name)) {
							SelectedGroup = GroupReferences [i].Name;
							IgnoreClickOnMap = 1;
					} 
			}
			scrollPosition = GUI.BeginScrollView (new Rect (1, 60, 240, Screen.height - 60), scrollPosition, new Rect (0, 0, 224, OldScrollSize));
			int CreateCount = 0;
			string SubGroupPrint = string.Empty;
			for (int i = 0; i < CellReferences.Count; i++) {
					if (CellReferences [i].Group == SelectedGroup) {
							// A header is emitted whenever the subgroup differs from the previous
							// listed cell, so one subgroup shows a single header only if its cells
							// are adjacent in CellReferences.
							if(CellReferences[i].SubGroup != SubGroupPrint)
							{
									GUI.Button (new Rect (0, CreateCount * 30, 224, 26), CellReferences [i].SubGroup, SubGroupStyle);
									SubGroupPrint = CellReferences[i].SubGroup;
									CreateCount++;
							}
							if (GUI.Button (new Rect (0, CreateCount * 30, 224, 26), CellReferences [i].Name)) {
								Debug.Log ("On GUI Press");
								SetTemplate (1, 1, CellReferences [i].Index);
								IgnoreClickOnMap = 1;
							} 
							CreateCount++;
					}
			}
			// The next pass uses this height, e.g. 12 rows give 360.
			OldScrollSize = CreateCount * 30;
			GUI.EndScrollView ();

			if (GUI.Button (new Rect (0, 0, 100, 30), "New")) {
					world.CreateNewMap ();
					IgnoreClickOnMap = 1;
			}
			if (GUI.Button (new Rect (100, 0, 100, 30), "Save")) {
					// Writes the world and camera position files, then unloads the last loaded
					// world asset and clears that reference.
					world.SaveWorld (world.WorldFileName);
					world.SavePos (world.WorldFileName);
					UnityEngine.Object oldWorld = world.LastLoadedWorld;
					if(oldWorld != null)
					{
						Debug.Log("Unload old world and UnloadUnusedAssets = " + oldWorld.ToString());
						Resources.UnloadAsset(world.LastLoadedWorld);
						world.LastLoadedWorld = null;
					}
					Debug.Log ("Asset database refresh");
					IgnoreClickOnMap = 1;
			}
			if (GUI.Button (new Rect (200, 0, 100, 30), "Load")) {
					world.RefreshMap ();
					world.LoadWorld (world.WorldFileName);
					IgnoreClickOnMap = 1;
			}
	}
}
