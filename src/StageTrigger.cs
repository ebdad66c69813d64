using UnityEngine;

public class StageTrigger : MonoBehaviour
{
	// finish one stage of the 3 stage conquer level
	internal void Finish(){
		// Does nothing if there is no main camera or the camera has no ConquerEnemy.
		ConquerEnemy conquerEnemy = Camera.main?.GetComponent<ConquerEnemy>();
		if(conquerEnemy == null){ return; }
		conquerEnemy.EnterStage (stage);
	}

	// stage number
	public int stage;
}
