/*
 * Counts down effectDuration from each enable, then stops the particle system and its children
 * once and disables any CFX_Demo_Translate on the object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]

public class CFX_AutoStopLoopedEffect : MonoBehaviour {
	
	public float effectDuration = 2.5f;
	float timer;
	
	void OnEnable()
	{
		timer = effectDuration;
	}

	void Update()
	{	
		if(timer > 0)
		{
			timer -= Time.deltaTime;
			
			if(timer <= 0f)
			{
				GetComponent<ParticleSystem>().Stop(true);
				CFX_Demo_Translate cfxm = gameObject.GetComponent<CFX_Demo_Translate>(); 
				if(cfxm != null)
				{
					cfxm.enabled = false;
				}
			}
		}
	}
}
