/*
 * Pushes the angel toward the player with physics forces whenever it is unseen, has a clear ray to
 * the player, or its nearest lamp is dark. Each fixed step applies the camera shake, refreshes the
 * target and moves, and only then records the lamp state, so movement uses the previous step's
 * value. Touching the player starts a decaying shake and a "Caught!" label, and once the shake
 * intensity drops below zero the level reloads.
 */
using UnityEngine;
using System.Collections.Generic;

    // angel follows player
    public class Angel_Behaviour : MonoBehaviour
    {
        public GameObject player;
		public int speed = 10;
        /// <summary>
        /// Holds the player's x and z at the angel's own height, so LookAt turns the angel only
        /// around its vertical axis.
        /// </summary>
        private Vector3 targetLoc;
		/// <summary>
		/// Index 0 is shown on the "Plane" renderer while far from the player and index 1 within 2
		/// units, so at least two entries are needed.
		/// </summary>
		public List<Material> angelImages;
        public Transform lamps;
        private Transform tMin;
        /// <summary>
        /// Kept between calls, so with no "Light"-tagged objects FindClosestLight returns the
        /// previous result.
        /// </summary>
        private GameObject closest;
        private bool lightOff;
        public Camera gameCam;
        private float shake_decay;
        private float shake_intensity;
        private Vector3 originPosition;
        private Quaternion originRotation;
        private bool runDeath = false;
        private float delay;
        private bool caught = false;

        void Start()
        {
            FindPlayer();
        }
        // find player every frame
        // move towards the player
        void FixedUpdate()
        {
            CameraShakeIntensity();
            FindPlayer();
            MoveAngel();

            if (FindClosestLight().light.intensity <= 0)
            {
                lightOff = true;
            }
            else
            {
                lightOff = false;
            }
            Debug.Log(shake_intensity);
            // Shake starts at 0.1 and loses 0.002 per fixed step while positive, so roughly 50
            // steps after the catch it drops below zero and the level reloads.
            if (shake_intensity < 0)
            {
                Application.LoadLevel(Application.loadedLevel);
            }
        }

        void FindPlayer()
        {
            float playerX = player.transform.position.x;
            float playerZ = player.transform.position.z;
            targetLoc = new Vector3(playerX, transform.position.y, playerZ);
        }

        void MoveAngel()
        {
            RaycastHit tempHit;
            if (Physics.Raycast(transform.position, player.transform.position, out tempHit))
            {
                // Moves only while the "Plane" renderer is unseen by every camera, the ray hit the
                // player, or the nearest lamp was off; otherwise no force is added and only the
                // target is refreshed.
                if (!GameObject.Find("Plane").renderer.isVisible || tempHit.collider.gameObject.CompareTag("Player") || lightOff)
                {
                    transform.LookAt(targetLoc);
                    rigidbody.AddForce(transform.forward * speed);
                    if (Vector3.Distance(transform.position, player.transform.position) < 2f)
                    {
                        GameObject.Find("Plane").renderer.material = angelImages[1];
                    }
                    else
                    {
                        GameObject.Find("Plane").renderer.material = angelImages[0];
                    }
                }
                else
                {
                    FindPlayer();
                }
            }
        }

        void OnCollisionEnter (Collision obj)
        {
            if (obj.gameObject.CompareTag("Player"))
            {
                Shake();
            }
        }

        GameObject FindClosestLight()
        {

            // Find lights
            GameObject[] lampArray = GameObject.FindGameObjectsWithTag("Light");
            float distance = Mathf.Infinity;
            Vector3 position = transform.position;

            // Find closest lamp
            foreach (GameObject lamp in lampArray)
            {
                Vector3 diff = lamp.transform.position - position;
                // Squared distance orders lamps the same as true distance without a square root;
                // on a tie the first lamp found is kept.
                float curDistance = diff.sqrMagnitude;
                if (curDistance < distance)
                {
                    closest = lamp;
                    distance = curDistance;
                }
            }
            return closest;
        }

        void CameraShakeIntensity()
        {
            if (shake_intensity > 0)
            {
                gameCam.transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
                // Each quaternion component shifts by up to 0.2 times the intensity, for example
                // ±0.02 at the starting 0.1.
                gameCam.transform.rotation = new Quaternion(originRotation.x + Random.Range(-shake_intensity, shake_intensity) * .2f,
                                                            originRotation.y + Random.Range(-shake_intensity, shake_intensity) * .2f,
                                                            originRotation.z + Random.Range(-shake_intensity, shake_intensity) * .2f,
                                                            originRotation.w + Random.Range(-shake_intensity, shake_intensity) * .2f);
                shake_intensity -= shake_decay;
            }
        }


        void Shake()
        {
            caught = true;
            originPosition = gameCam.transform.position;
            originRotation = gameCam.transform.rotation;
            shake_intensity = .1f;
            shake_decay = 0.002f;
        }

        void OnGUI()
        {
            if (caught) {
                GUI.Label(new Rect(Screen.width / 2 - 25, Screen.height / 2 - 25, 50, 50), "Caught!");
            }
        }
    }
