using UnityEngine;

/* This script allows you to easily disable looped particle systems and particle scripts after a specific time has passed.
 * It also disables scripts responsible for translating or moving particle systems.
 * This is key to having looped effects that disable themselves when not visible.
 * The OnBecameInvisible()/OnBecameVisible() functions are unreliable for enabling/disabling effects because looped effects
 * continue playing particles even if the effect is off screen (and OnBecameVisible/Invisible don't trigger for child systems).
 * Font end developers only have to drag the CFX Prefab to their Resources folder and instantiate to get a self-disabling CFX prefab.
 * This script is only effective if the effect is destroyed after a specific time, like
 * historyEffect = Instantiate(modEffect.historyEffect) as GameObject; Destroy (historyEffect, modEffect.historyEffectDuration);
*/

[RequireComponent (typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour {

	public float effectDuration = 2.5f;
	private float disableTimeStamp;

	/// <summary>
	/// The countdown is reset on every enable, so a reused or reactivated effect gets its full
	/// duration again.
	/// </summary>
	void OnEnable () {
		disableTimeStamp = effectDuration;
    }

    void Update () {
		// The guard makes the stop happen once. After the timer reaches zero, nothing more runs.
		// With effectDuration at or below zero, the effect never stops.
		if (disableTimeStamp > 0) {
			disableTimeStamp -= Time.deltaTime;
		
			if (disableTimeStamp <= 0) {
				// Passing true stops child particle systems too. The default 2.5 s is about 150
				// frames at 60 fps.
				this.GetComponent<ParticleSystem>().Stop( true);
				
				//Disable script translating/moving particle system. So effect still stays where expected. Stationary effects don't use this script.
				CFX_Demo_Translate b = this.gameObject.GetComponent<CFX_Demo_Translate>();
				if (b != null) {
					b.enabled = false;
				}
			 }
		}
	}
    
}
