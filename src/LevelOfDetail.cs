/*
 * Every 50 frames, measures the horizontal distance from the MissionControl player position to
 * this object. Within LodDistance it restores the meshes cached at start on this object and its
 * children, and beyond it clears them. Start also caches the MissionControl found on "_Main".
 * Frame starts at a random count so that objects spread their checks over different frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelOfDetail : MonoBehaviour {

private MissionControl MainMissionControl;
private GameObject MainObject;
private List<Transform> MeshTransform = new List<Transform>();
private List<Mesh> MeshList = new List<Mesh>();
public float LodDistance = 100f;
private int CurrentLod = 1;
private int Frame;

	void Start () {
	// An int Range excludes its maximum, so the start value is 1..49.
	Frame = Random.Range(1,50);
	CurrentLod = 1;
	MainObject = GameObject.Find("_Main");
		if(MainObject != null)
		{	
			MainMissionControl = MainObject.GetComponent <MissionControl>();
		}

		Transform[] meshes = gameObject.GetComponentsInChildren<Transform>();

		if(meshes != null)
		{
			foreach(Transform aMesh in meshes)
			{
				if(aMesh != null)
				{
					MeshTransform.Add(aMesh);
					// Every child, the root included, must carry a MeshFilter, or this fails.
					MeshList.Add(aMesh.GetComponent<MeshFilter>().mesh);
				}
			}		
		}
	}
	
	void Update () {
		if(Frame >= 50)
		{
			Frame = 0;
			float distance = Vector2.Distance(new Vector2(MainMissionControl.PlayerPos.x, MainMissionControl.PlayerPos.z), new Vector2(gameObject.transform.position.x, gameObject.transform.position.z));
			// At exactly LodDistance neither branch runs, so the current state is kept.
			if(distance < LodDistance && CurrentLod != 1)
			{
				for(int i = 0; i < MeshTransform.Count; i++)
				{
					MeshTransform[i].GetComponent<MeshFilter>().mesh = MeshList[i];
				}
				CurrentLod = 1;
			}
			else if(distance > LodDistance && CurrentLod != 0)
			{
				for(int i = 0; i < MeshTransform.Count; i++)
				{
					MeshTransform[i].GetComponent<MeshFilter>().mesh = null;
				}
				CurrentLod = 0;
			}
		}
		Frame++;
	}
}
