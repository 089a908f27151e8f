/*
 * Blinks its light using two independent countdowns: when the off timer expires, the intensity
 * drops to zero and the timer restarts at 2 or 3 seconds, while expiry of the on timer restores
 * the start-up intensity and restarts it at 2 seconds.
 */
using UnityEngine;
// flickering lamps
// each lamp will behave differently

	public class Lamp_Behaviour : MonoBehaviour
	{
		private float delayTimer = 3f;
		private float interval = 5f;
		private float defaultIntensity = 0.3f;
		public static bool Off;

		void Start()
		{
			defaultIntensity = light.intensity;
			Flicker();
		}


		void Update()
		{
			if (interval >= 0)
			{
				interval -= Time.deltaTime;
			}
			else
			{
				TurnOffLight();

			}
			// turn light off

			// start delay
			if (delayTimer >= 0)
			{
				delayTimer -= Time.deltaTime;
			}
			else
			{
				TurnOnLight();
			}
			// turn light on
		}

		void Flicker()
		{
        interval = Random.Range(2, 4);
		}

		void TurnOffLight()
		{
			Flicker();


			light.intensity = 0;
        
			Off = true;


		}
		void TurnOnLight()
		{
        delayTimer = 2f;
           
			light.intensity = defaultIntensity;
			Off = false;
		}
	}
