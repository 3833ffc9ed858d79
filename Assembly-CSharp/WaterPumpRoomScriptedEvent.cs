/*
 * Plays a one-shot water pump animation on the player's first trigger entry, kept only for a
 * non-sane character and a passed roll.
 */
using UnityEngine;

public class WaterPumpRoomScriptedEvent : MonoBehaviour {
	private enum AnimationState {
		idle,
		play,
		despawn 
	};
	
	private AnimationState animState;
	
	// Use this for initialization
	void Start () {
		// Survives only if the 1 to 100 roll is at most CreatureProb*25, e.g. CreatureProb 1 gives
		// 25 in 100.
		if(SanityManager.Instance.CharacterSanityLevel == SanityManager.SanityLevel.Sane 
		   || Random.Range(1,101) > MapManager.Instance.CreatureProb*25){
			DestroyObject(this.gameObject);
		}
		else{
			animState = AnimationState.idle;
		}
	}
	
	// Update is called once per frame
	void Update () {
		switch(animState){
			case AnimationState.play:
				animation.CrossFade("scriptWaterPump01");
				animState = AnimationState.despawn;
				break;
			case AnimationState.despawn:
				if (!animation.IsPlaying("scriptWaterPump01")){
					DestroyObject(this.gameObject);
				}
				break;
		}
		
	}
	
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player" && animState == AnimationState.idle){
			animState = AnimationState.play;
		}
	}
}
