using UnityEngine;

/// <summary>
/// Shows the details under it while the player is near.
/// </summary>
public class LOD : MonoBehaviour
{
}
