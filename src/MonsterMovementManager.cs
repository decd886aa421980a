/*
 * Moves a monster toward a named target object each frame, and tracks that monster's own health.
 * When the monster reaches the target, it is removed from MonsterManager's list and destroyed, and
 * its HurtHealth is subtracted from FudujizhixinHeart.initHealth. When that health drops to zero
 * or below, time is frozen and GameOver runs. getHurt is the damage entry point, and it reports
 * kills back to MonsterManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterMovementManager : MonoBehaviour
{
    public float speed;
    public GameObject target;
    public GameObject healthBar;
    public float HurtHealth;
    public GameObject GameStateManager;
    public  GameObject fudujizhixin; 
    public  GameObject monsterManager;
    public GameObject selfHealthBar;

    public float selfInitHealth;

    public float currentHealth;
    void Start()
    {
        // GameObject.Find returns null when no object has that name, so each GetComponent call
        // below depends on these names existing in the scene.
        target = GameObject.Find("Fudujizhixin");
        healthBar = GameObject.Find("Status Fill 00");
        fudujizhixin = GameObject.Find("FudujizhixinManager");
        GameStateManager = GameObject.Find("GameStateManager");
        monsterManager = GameObject.Find("MonsterManager");

        // Health is read once at spawn and also serves as the maximum for the monster's own bar.
        selfInitHealth = monsterManager.GetComponent<MonsterManager>().getMonsterHealth();
        currentHealth = selfInitHealth;
        
    }

    // Update is called once per frame
    void Update()
    {
        // MoveTowards never overshoots, so the position ends up exactly on the target and the
        // equality test below can become true.
        transform.position = Vector2.MoveTowards(transform.position,target.transform.position, speed*Time.deltaTime);


        if (transform.position == target.transform.position){

            monsterManager.GetComponent<MonsterManager>().monsters.Remove(gameObject);
            // Destroy takes effect at the end of the frame, so the damage and game-over steps
            // below still run.
            Destroy(gameObject);
            
            fudujizhixin.GetComponent<FudujizhixinHeart>().initHealth -= HurtHealth;
            healthBar.GetComponent<SimpleHealthBar>().UpdateBar(fudujizhixin.GetComponent<FudujizhixinHeart>().initHealth, 1f);

            if(fudujizhixin.GetComponent<FudujizhixinHeart>().initHealth <= 0){
                // Setting timeScale to 0 stops every speed*Time.deltaTime movement before the
                // game-over state is shown.
                Time.timeScale = 0;
                GameStateManager.GetComponent<GameStateManager>().GameOver();
            }
        }
    }

    public void getHurt(float damage){

         // Destroy is deferred, so a monster already dead can be hit again this frame.
         if(currentHealth <= 0){
            return;
         }
         currentHealth -= damage;
        selfHealthBar.GetComponent<SimpleHealthBar>().UpdateBar(currentHealth, selfInitHealth);
         

         // A kill removes the monster from the list before the level update and kill count run.
         if(currentHealth <= 0){
            monsterManager.GetComponent<MonsterManager>().monsters.Remove(gameObject);
            Destroy(gameObject);
            monsterManager.GetComponent<MonsterManager>().updateMonsterLevel();
            monsterManager.GetComponent<MonsterManager>().killedMonster();
         }
    }
}
