using UnityEngine;

/// <summary>
/// Shows what the player carries.
/// </summary>
public class GameGUI : MonoBehaviour
{
	public static GameGUI Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	public void ShowUI(bool keys, int glowsticks, bool lit)
	{
	}
}
