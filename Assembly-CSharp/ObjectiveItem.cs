/*
 * A pickup the player collects with the Use button. A collider tagged "Player" entering its
 * trigger adds an outline material to each listed renderer and shows the pick-up prompt; leaving
 * removes both. A press counts only while the player is near and the camera faces the item, and it
 * then reports to the manager for the item's type and destroys the item. On Start, keys and
 * glowsticks that are not in their matching room remove themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectiveItem : MonoBehaviour {
	public enum ItemType {Glowsticks, Keys, Paper}
	public ItemType itemType;
	private bool _playerNear;
	public Material outlineMaterial;
	public List<MeshRenderer> outlineObjects;
	public Texture2D useKey;
	public Texture2D useMouse;
	public GUISkin skin;
	
	private void Awake () {
		_playerNear = false;
	}
	private void Start () {
		// The keys stay only in the keys room, the glowsticks only in the other objective room.
		if(itemType != ItemType.Paper && (itemType == ItemType.Keys) != (transform.root.name == MapManager.Instance.KeysRoom))
			DestroyObject(transform.gameObject);
	}
	private void OnGUI() {
		GUI.skin = skin;
		
		if(!_playerNear)
			return;
		
		// The prompt is centred horizontally and anchored at 70% of the screen height.
		GUI.DrawTexture(new Rect(Screen.width * 0.5f - 64, Screen.height * 0.7f - 64, 64, 64), useKey);
		
		GUI.Label(new Rect(Screen.width * 0.5f - 32, Screen.height * 0.7f + 5, 256, 32), "to Pick Up");
		
		GUI.Label(new Rect(Screen.width * 0.5f - 64, Screen.height * 0.7f + 5, 64, 32), "or");
		
		GUI.DrawTexture(new Rect(Screen.width * 0.5f - 64, Screen.height * 0.7f + 32, 64,64), useMouse);
	}
	
	private void Update () {
		if(!_playerNear)
			return;
		
		if(Input.GetButtonDown("Use"))
		{
			// A dot product above 0.5 means the item lies within 60 degrees of the camera's
			// forward direction.
			if(Vector3.Dot(Camera.main.transform.forward, (transform.position - Camera.main.transform.position).normalized) > 0.5f)
			{
				switch(itemType)
				{
				case ItemType.Glowsticks:
					MapManager.Instance.GlowsticksPicked();
				break;
				case ItemType.Keys:
					MapManager.Instance.KeysPicked();
					break;
				case ItemType.Paper:
					// The paper's GameObject name is what identifies it to DetailManager.
					DetailManager.Instance.PaperPicked(transform.gameObject.name);
					AudioManager.Instance.PlayPaperGrab();
					break;
				}
				
				DestroyObject(transform.gameObject);
			}
		}
	}
	
	private void OnTriggerEnter (Collider other) {
		if(other.tag.Equals("Player"))
		{
			_playerNear = true;
			for(int i = 0; i < outlineObjects.Count; i++)
			{
				// Keeps the renderer's first material and appends the outline as a second slot.
				// OnTriggerExit rebuilds the array from the first material alone.
				outlineObjects[i].materials = new Material[] {outlineObjects[i].materials[0], outlineMaterial};
			}
		}
	}
	
	private void OnTriggerExit (Collider other) {
		if(other.tag.Equals("Player"))
		{
			_playerNear = false;
			for(int i = 0; i < outlineObjects.Count; i++)
			{
				outlineObjects[i].materials = new Material[] {outlineObjects[i].materials[0]};
			}
		}
	}
}
