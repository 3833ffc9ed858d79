/*
 * Runs a one-shot tunnel animation: Start keeps the object only under set conditions and picks one
 * of two idle loops, a player entering the trigger starts the matching play state, and Update
 * cross-fades once, then destroys the object when that clip stops.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class TunnelEvent : MonoBehaviour {
	private enum AnimationState {
		idle1,
		play1,
		idle2,
		play2,
		despawn1,
		despawn2 
	};
	
	public List<Transform> possibleAnchors;

	private AnimationState animState;

	// Use this for initialization
	void Start () {
		// Needs a non-sane character, exactly one anchor with a connected block on the sibling
		// trigger (Single throws otherwise) that is in possibleAnchors, and a roll of 1 to 100 at
		// most CreatureProb*50, e.g. 0.5 gives 25 in 100.
		if(SanityManager.Instance.CharacterSanityLevel != SanityManager.SanityLevel.Sane 
		   && possibleAnchors.Contains((from x in transform.parent.FindChild("Trigger").GetComponent<TriggerManager>().blockAnchores
				where x.connectedBlock != null
				select x).Single().transform) && Random.Range(1,101) <= MapManager.Instance.CreatureProb*50){
			if(Random.Range(0,2) == 0){
				animState = AnimationState.idle1;
			}
			else{
				animState = AnimationState.idle2;
			}
		}
		else{
			DestroyObject(this.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		switch(animState){
			case AnimationState.idle1:
				animation.Play("scriptEscapeTunnelIdle01");
				break;
			case AnimationState.idle2:
				animation.Play("scriptEscapeTunnel02Idle");
				break;
			case AnimationState.play1:
				animation.CrossFade("scriptEscapeTunnel01");
				// Moving on at once issues the cross-fade a single time.
				animState = AnimationState.despawn1;
				break;
			case AnimationState.play2:
				animation.CrossFade("scriptEscapeTunnel02");
				animState = AnimationState.despawn2;
				break;
			case AnimationState.despawn1:
				if (!animation.IsPlaying("scriptEscapeTunnel01")){
					DestroyObject(this.gameObject);
				}
				break;
			case AnimationState.despawn2:
				if (!animation.IsPlaying("scriptEscapeTunnel02")){
					DestroyObject(this.gameObject);
				}
				break;
		}
		
	}
	
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			if(animState == AnimationState.idle1){
				animState = AnimationState.play1;
			}
			else if(animState == AnimationState.idle2){
				animState = AnimationState.play2;
			}
		}
	}
}
