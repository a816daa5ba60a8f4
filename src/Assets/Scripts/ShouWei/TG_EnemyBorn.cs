/*
 * Holds spawn settings per round that can be edited in the Inspector: an enemy prefab with its
 * delay, a delay per wave, and a maximum enemy count. Start and Update do nothing with them.
 */
using UnityEngine;

public class TG_EnemyBorn : MonoBehaviour
{
    public RoundInfo[] SpawnRounds;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    [System.Serializable]
    public class RoundInfo
    {
        [System.Serializable]
        public class SpawnInfo
        {
            public GameObject enemy;
            public float oneWellendelayTime;
        }
        public SpawnInfo Spawns;
        public float eachWellenDelyTime;
        public int MaxEnemyNum;
    }
}
