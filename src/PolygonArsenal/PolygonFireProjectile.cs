/*
 * Spawns projectile prefabs at spawnPosition and aims them at the position MonsterManager reports
 * for its first monster, pushing each one with a force. A coroutine started in Start drives the
 * firing loop, and nextEffect and previousEffect pick which prefab is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PolygonArsenal
{
    public class PolygonFireProjectile : MonoBehaviour
    {
        public GameObject[] projectiles;

        public Transform spawnPosition;

        [HideInInspector]
        public int currentProjectile = 0;

        public GameObject targetObj;

        private PolygonButtonScript selectedProjectileButton;

        public float speed = 1000;

        public GameObject monsterManager;
        public float fireBtwTime;

        public bool FirerEnabled;
        
        /// <summary>
        /// Accumulates frame time inside the coroutine, not in Update.
        /// </summary>
        float timer;


        private float  initSpawnInterval;

        void Start()
        {

            FirerEnabled = true;                //Enable firer
            StartCoroutine(FireEnemy());         //Start Fire corountine
        }

        IEnumerator FireEnemy()
        {
            // The flag is checked once per iteration, so clearing it stops firing only after the
            // current wait ends.
            while (FirerEnabled)
            {

        
                timer += Time.deltaTime;

                if (timer >= fireBtwTime)
                {
                    Fire();

                    // The wait comes on top of the timer, so with fireBtwTime 1 the first shot
                    // lands at about 1s and the next at about 3s.
                    yield return new WaitForSeconds(fireBtwTime);

                    timer = 0;
                }
                else
                {
                    yield return null;
                }
               
            }
        }

        void Update()
        {

        }


        public void nextEffect()
        {

            // Wraps around the array, so with three prefabs index 2 goes to 0 and previousEffect
            // takes 0 to 2.
            if (currentProjectile < projectiles.Length - 1)
            {

                currentProjectile++;

            }
            else
            {
                currentProjectile = 0;
            }
        }
        public void previousEffect()
        {

            if (currentProjectile > 0)
            {

                currentProjectile--;

            }
            else
            {
                currentProjectile = projectiles.Length - 1;
            }
        }

        public void AdjustSpeed(float newSpeed)
        {
            speed = newSpeed;
        }

        public void Fire()
        {

            var target_pos = monsterManager.GetComponent<MonsterManager>().GetFirstMonsterPos();

            // 如果怪物集合是空的，返回
            if( target_pos == Vector3.zero ){
            } 
            else
            {
                GameObject projectile = Instantiate(projectiles[currentProjectile],
                    spawnPosition.position, 
                    Quaternion.identity);
                    

                // LookAt points the projectile's forward axis at the target, and the force below
                // is applied along that axis, scaled by speed, through a 3D Rigidbody on the
                // prefab.
                projectile.transform.LookAt(target_pos);

                //Add force to the "Projectile" rigidbody
                
                projectile.GetComponent<Rigidbody>().AddForce(projectile.transform.forward * speed);                                   
            }

          
        }
    }
}
