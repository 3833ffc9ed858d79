using UnityEngine;

/// <summary>
/// The creature's behaviours.
/// </summary>
public class AIMecanim : MonoBehaviour
{
	public Transform patrolWaypoint;

	public void DespawnCreature()
	{
	}

	public void StartIdle()
	{
	}

	public void StartHallIdle()
	{
	}

	public void StartPatrol()
	{
	}

	public void StartBarredEvent()
	{
	}

	public void StartDeadEnd()
	{
	}
}
