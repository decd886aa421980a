/*
 * Spawns monsters from one prefab and derives a level, spawn interval and health from the spawn
 * count. The SpawnEnemy coroutine and GenerateMonster both instantiate the prefab, set the sprite
 * for the current level and append the result to monsters. updateMonsterLevel and getMonsterHealth
 * read the spawn count, and killedMonster updates the kill and score texts.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MonsterManager : MonoBehaviour
{
    public GameObject textmanager;
    public int monsterDeadCount;
    public int monsterGenerationCount;
    public TextMeshProUGUI monsterLevelText;
    public TextMeshProUGUI monsterKilledText;
    public TextMeshProUGUI scoreText;
    public GameObject mainCanvas;
    public GameObject monsterUpgradeWarningT;
    public ParticleSystem monsterUpgradeWaringP;

    public int monsterLevel;
    public List<GameObject> monsters = new List<GameObject>();
    public List<Sprite> spritesMonster= new List<Sprite>();


    public bool SpawnerEnabled;

    // 关键的间隔时间
    public float SpawnInterval;

    private float timer;
    /// <summary>
    /// The starting interval from the Inspector, captured in Start so each level's interval is
    /// computed from it.
    /// </summary>
    private float initSpawnInterval;

    public GameObject monster;

    void Start()
    {

        SpawnerEnabled = true;  // 您可以在需要时手动启用或禁用它
        StartCoroutine(SpawnEnemy());
        initSpawnInterval = SpawnInterval;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private IEnumerator SpawnEnemy()
    {
        while (SpawnerEnabled)
        {




            timer += Time.deltaTime;

            if (timer >= SpawnInterval )
            {
                GameObject m = Instantiate(monster);
                // Level n uses sprite n-1, so monsterLevel must be at least 1 and levels up to 39
                // need 39 sprites; from level 40 the prefab's own sprite is kept.
                if (monsterLevel < 40)
                    m.GetComponent<SpriteRenderer>().sprite = spritesMonster[monsterLevel - 1];

                monsters.Add(m);
                monsterGenerationCount += 1;
                yield return new WaitForSeconds(SpawnInterval);
                timer = 0;
            }

            
        }
    }



    /*
     * 没有间隔时间地生成小怪(也没有等待时间)
     * --为了解决Boss招架招数当中,小怪在延迟期间被干掉的Bug
     */
    public void GenerateMonster()
    {
        // Same steps as SpawnEnemy, run at once with no wait.
        GameObject m = Instantiate(monster);
        if (monsterLevel < 40)
            m.GetComponent<SpriteRenderer>().sprite = spritesMonster[monsterLevel - 1];

        monsters.Add(m);
        monsterGenerationCount += 1;

    }


    public void resetMonsterSprite()
    {

    }

    public Vector3 GetFirstMonsterPos()
    {
        // Position of the earliest added monster, or Vector3.zero when the list is empty.
        if (monsters.Count != 0)
            return monsters[0].transform.position;
        else
            return Vector3.zero;
    }


    /*
     * 每生成一定数量的小怪,将怪物等级提高1
     */
    public void updateMonsterLevel()
    {
        int expectedLevel;
        // Integer division: 0 to 59 spawned gives 1, 60 to 119 gives 2, 125 gives 3.
        expectedLevel = monsterGenerationCount / 60 + 1;
        if (expectedLevel != monsterLevel)
        {
            GameObject w = Instantiate(monsterUpgradeWarningT, mainCanvas.transform);
            Destroy(w, 1.5f);
            monsterUpgradeWaringP.Play();
            // Rises by one per call, not straight to expectedLevel.
            monsterLevel++;
            changeMonsterLevel();
            //提高难度
            if (SpawnInterval > 0.5)
            {
                // Computed from the starting interval, not the current one: starting at 2.0 with
                // expectedLevel 5 gives 1.9.
                SpawnInterval = initSpawnInterval - 0.02f * expectedLevel; 
            }
            
        }
    }

    public void killedMonster()
    {
        // Each kill adds one to the kill count and to the TextManager score, refreshing both
        // texts.
        monsterDeadCount++;
        monsterKilledText.text = monsterDeadCount.ToString();
        textmanager.GetComponent<TextManager>().score += 1;
        scoreText.text = textmanager.GetComponent<TextManager>().score.ToString();
    }

    public void changeMonsterLevel()
    {
        monsterLevelText.text = monsterLevel.ToString();
    }



    public float getMonsterHealth()
    {
        // Rises with each spawn: level 2 after 60 spawns gives 40 + 1.2 × 60 = 112, and with none
        // spawned it is 40.
        return 40 + (1 + 0.10f * monsterLevel) * monsterGenerationCount;
    }
}
