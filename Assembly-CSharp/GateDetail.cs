using UnityEngine;

/// <summary>
/// Marks a detail that is a gate: it stays shown and its spawn point drops its LOD.
/// </summary>
public class GateDetail : MonoBehaviour
{
}
