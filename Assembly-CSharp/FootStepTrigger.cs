using UnityEngine;

public class FootStepTrigger : MonoBehaviour {
	
	[SerializeField] //Attribute der es Ermöglicht Variablen auf individueller Instanzbasis festzulegen, also in Unity
	private PlayerController.FloorType type;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			other.GetComponent<PlayerController>().currentFloortype = type;
		}
	}
	void OnTriggerExit(Collider other){
		if(other.tag == "Player"){
			// Leaving any zone resets to Concrete, even while the player still stands in another
			// zone.
			other.GetComponent<PlayerController>().currentFloortype = PlayerController.FloorType.Concrete;
		}
	}
}
