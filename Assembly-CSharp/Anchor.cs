using UnityEngine;

/// <summary>
/// Index of each opening in a block's anchor list, as the blocks list them.
/// </summary>
public enum Anchor {
	FRONT,
	BACK,
	LEFT,
	RIGHT
}
