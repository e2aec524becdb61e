using UnityEngine;

public class AutoPlay : MonoBehaviour
{
	public bool isActive = true;

	private bool Pending = false;

	private void OnEnable()
	{
		Pending = true;
	}

	private void OnSpawned()
	{
		Pending = true;
	}

	/// <summary>
	/// Starts the tweens one frame step after spawn or enable, so a state load in the same call
	/// (TileVisualization.LoadState) can play them itself and clear isActive first. A skipped start
	/// re-arms isActive for the object's next use. A target that already carries an iTween is left
	/// alone so its tween is not started twice.
	/// </summary>
	private void Update()
	{
		if (!Pending)
		{
			return;
		}
		Pending = false;
		if (!isActive)
		{
			isActive = true;
			return;
		}
		foreach (iTweenEvent tweenEvent in GetComponentsInChildren<iTweenEvent>())
		{
			if (tweenEvent.GetComponent<iTween>() == null)
			{
				tweenEvent.Play();
			}
		}
	}
}
