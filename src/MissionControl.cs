using UnityEngine;

/// <summary>
/// The mission on "_Main": the player's position, one mission value, the last checkpoint passed,
/// and the end of the mission at the finish or by a failure.
/// </summary>
public class MissionControl : MonoBehaviour
{
	public Transform Player;
	public Vector3 PlayerPos;

	/// <summary>
	/// A box adds 1, a hit on the criminals adds its negative amount.
	/// </summary>
	public float Value = 0f;

	public int Step;
	public int Function;
	public bool RequiresStop;
	public string Text = "";

	/// <summary>
	/// 0 while the mission runs, 1 at the finish, 2 failed; once ended nothing changes it.
	/// </summary>
	public int State = 0;

	void Update()
	{
		if (Player)
		{
			PlayerPos = Player.position;
		}
	}

	public void OnCheckpoint(int aStep, string aText, int aFunction, bool aRequiresStop)
	{
		if (State != 0)
			return;
		Step = aStep;
		Text = aText;
		Function = aFunction;
		RequiresStop = aRequiresStop;
		Debug.Log("Checkpoint " + aStep + ": " + aText);
	}

	public void ArrivedAtFinishPoint()
	{
		if (State != 0)
			return;
		State = 1;
		Text = "Finish!";
		Debug.Log("Mission finished with " + Value);
	}

	public void FailLevel(string aText)
	{
		if (State != 0)
			return;
		State = 2;
		Text = aText;
		Debug.Log("Mission failed: " + aText);
	}

	public void AddValue(int aValue)
	{
		if (State == 0)
			Value += aValue;
	}

	public void HitEnemy(float aAmount)
	{
		if (State == 0)
			Value += aAmount;
	}

	void OnGUI()
	{
		GUI.Label(new Rect(10, Screen.height - 40, 600, 30), Text + "  " + Value);
	}
}
