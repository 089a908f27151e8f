/*
 * Calls an empty Cheat method every frame; it has no other effect.
 */
using UnityEngine;

	public class GameManager : MonoBehaviour
	{
		void Start(){
	
		}


		void Update(){
        Cheat();
		}

		void Cheat() {
		}
	}
