using UnityEngine;

/// <summary>
/// A point enemies spawn at; it registers itself with the SpawnpointController while it exists.
/// </summary>
public class Spawnpoint : MonoBehaviour
{
	private void Awake()
	{
		SpawnpointController.Instance.RegisterSpawnpoint(this);
	}

	private void OnDestroy()
	{
		SpawnpointController.Instance.UnregisterSpawnpoint(this);
	}
}
