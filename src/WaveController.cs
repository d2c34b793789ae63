/*
 * Loads the current level's wave plan from XML and plays it wave by wave: each wave starts after a
 * delay with a sound and a fading sign, then spawns its sub-waves in order. A wave's first
 * sub-wave comes on a timer, and later ones start once enough spawned enemies have died. The next
 * wave begins when every enemy is dead after the last sub-wave. Deaths arrive through each enemy's
 * OnEnemyDestroyed event and update counters shared with the spawn coroutines. After the last
 * wave, the game either ends or fades and raises OnAllWavesDestroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaveController : MonoBehaviour
{
    int currentWaveId;
    int currentSubWaveId;
    /// <summary>
    /// Enemies alive when the current sub-wave finished spawning, plus that sub-wave's count; this
    /// is the base of the kill percentage.
    /// </summary>
    int totalSpawnedEnemies;
    /// <summary>
    /// Living enemies counted for the current wave, decremented on each death.
    /// </summary>
    int currentSpawnedEnemies;

    public delegate void AllWavesDestroyedDelegate();
    public AllWavesDestroyedDelegate OnAllWavesDestroyed;

    public delegate void WaveDestroyedDelegate();
    public WaveDestroyedDelegate OnWaveDestroyed;

    AudioClip spawnWaveAudioClip;
    Texture2D waveIndicator;
    bool drawWaveSign;
    /// <summary>
    /// Opacity of the wave sign, written by ShowNextWaveSign and read by OnGUI.
    /// </summary>
    float alpha;
    // True from the start of SpawnNextSubWave until its enemies are counted.
    bool spawningSubWave;

    /// <summary>
    /// While true, both spawn coroutines hold at their first step and check again once per frame.
    /// </summary>
    public bool isPaused = false;

    PlayerControls playerControls;

    public WaveData WaveData 
    { 
        get;
        set;
    }

    public void Start()
    {
        playerControls = FindObjectOfType(typeof(PlayerControls)) as PlayerControls;
        OnAllWavesDestroyed += LevelController.Instance.OnAllEnemiesDidDie;

        WaveData = XmlUtil.FromResourceXml<WaveData>("Data/" + Application.loadedLevelName);

        // Both ids start at -1 because the spawn coroutines increment before indexing, so the
        // first wave and sub-wave are index 0.
        currentWaveId = -1;
        currentSubWaveId = -1;
        
        spawnWaveAudioClip = Resources.Load("Audio/new_wave") as AudioClip;
        waveIndicator = Resources.Load("GUI/wav_indicator") as Texture2D;

        Debug.Log("Resources.Load: WaveController.Start()");

        // On the start level, spawning waits for a call to StartSpawning.
        if (!LevelController.Instance.IsStartLevel())
            StartSpawning();
    }

    public void StartSpawning()
    {
        StartCoroutine("SpawnNextWave");
    }

    public void OnDestroy()
    {
        OnAllWavesDestroyed -= LevelController.Instance.OnAllEnemiesDidDie;
    }

    public IEnumerator SpawnNextWave()
    {
        do
        {
            yield return new WaitForEndOfFrame();
        }
        while (isPaused == true);

        // Example: with 3 waves and currentWaveId at 2, the test 3 < 3 fails, so the level-end
        // branch runs.
        if (currentWaveId + 1 < WaveData.Waves.Count)
        {
            // Reset so the first SpawnNextSubWave of this wave lands on sub-wave 0.
            currentSubWaveId = -1;

            currentWaveId++;
            yield return new WaitForSeconds(WaveData.Waves[currentWaveId].Delay);

            AudioSource.PlayClipAtPoint(spawnWaveAudioClip, transform.position);
            StartCoroutine("ShowNextWaveSign");
            StartCoroutine("SpawnNextSubWave");
        }
        else
        {
            // The final level ends the game. Otherwise the screen fades out, listeners are told
            // while it is dark, and then it fades back in.
            if (LevelController.Instance.IsFinalLevel())
            {
                yield return new WaitForSeconds(2);
                playerControls.EndGame();
            }
            else
            {
                yield return new WaitForSeconds(2);
                playerControls.FadeOut(0.5f);

                yield return new WaitForSeconds(0.5f);
                if (OnAllWavesDestroyed != null)
                    OnAllWavesDestroyed();
                playerControls.FadeIn(0.5f);
            }
        }

    }

    IEnumerator SpawnNextSubWave()
    {
        // Set before the pause wait and the sub-wave delay, so deaths during that time cannot
        // launch a second sub-wave.
        spawningSubWave = true;
        do
        {
            yield return new WaitForEndOfFrame();
        }
        while (isPaused == true);

        currentSubWaveId++;

        Wave wave = WaveData.Waves[currentWaveId];

        // With no sub-wave at this index, nothing spawns and only the flag is cleared.
        if (currentSubWaveId < wave.SubWaves.Count)
        {
            SubWave subWave = wave.SubWaves[currentSubWaveId];
            yield return new WaitForSeconds(subWave.Delay);

            // Spawn points are chosen away from a random player's position, or away from the
            // origin when no player is found.
            Vector3 playerPosition = Vector3.zero;
            if(PlayerController.DefaultController.RandomPlayer != null)
            {
                playerPosition = PlayerController.DefaultController.RandomPlayer.transform.position;
            }

            int spawnCount = 0;
            foreach (EnemyData enemyData in subWave.Enemies)
            {
                // Sets how many enemies share the first spawn point; once the counter drops below
                // zero, each later enemy of this entry draws a new point. Example: a draw of 3
                // puts four enemies on the first point and gives every one after that its own
                // point. Enemy3 draws 8 to 15 and other types 0 to 7, since the integer
                // Random.Range excludes its maximum.
                int spawnsTillUpdate = (enemyData.Type == EnemyType.Enemy3) ? Random.Range(8, 16) : Random.Range(0, 8);
                Spawnpoint spawnPoint = SpawnpointController.Instance.GetRandomSpawnpointAwayFromPlayer(playerPosition);
                for (int i = 0; i < enemyData.Number; i++)
                {
                    SpawnEnemy(enemyData.Type, spawnPoint);
                    spawnsTillUpdate--;

                    if(spawnsTillUpdate < 0)
                    {
                        spawnPoint = SpawnpointController.Instance.GetRandomSpawnpointAwayFromPlayer(playerPosition);
                    }
                }

                spawnCount += enemyData.Number;
            }
            // Adds this sub-wave to the enemies still alive, so the next kill percentage counts
            // against both. Example: 4 still alive plus 10 new gives a total of 14.
            totalSpawnedEnemies = currentSpawnedEnemies + spawnCount;
            currentSpawnedEnemies = totalSpawnedEnemies;
        }
        spawningSubWave = false;
    }

    public void SpawnEnemy(EnemyType enemyType, Spawnpoint spawnpoint)
    {
        if (spawnpoint != null)
        {
            Vector3 objectPosition = spawnpoint.transform.position;

            int layerMask = 1 << LayerMask.NameToLayer("Default");

            // Casts down from 10 units above the spawn point on the Default layer, then snaps to
            // the nearest NavMesh spot within 20 units of the first hit in the array. If either
            // step fails, the spawn point's own position is kept.
            RaycastHit[] hits = Physics.RaycastAll(spawnpoint.transform.position + new Vector3(0.0f, 10.0f, 0.0f), new Vector3(0.0f, -1.0f, 0.0f), 100.0f, layerMask);
            if (hits.Length > 0)
            {
                RaycastHit hit = hits[0];
                NavMeshHit navHit;
                int navMeshMask = 1 << NavMesh.GetNavMeshLayerFromName("Default");
                if (NavMesh.SamplePosition(hit.point, out navHit, 20.0f, navMeshMask))
                    objectPosition = navHit.position;
            }

            Transform enemyTransform = EnemyController.Instance.GetEnemyPrefabForEnemyType(enemyType).transform;
            // The enemy appears at the raw spawn point, then SetPosition moves it to the snapped
            // spot plus a random offset of up to 2 units in x and z.
            GameObject enemyObject = PoolManager.Pools["Enemies"].Spawn(enemyTransform, spawnpoint.transform.position, Quaternion.identity).gameObject;
            Enemy enemy = enemyObject.GetComponent<Enemy>();
            enemy.OnEnemyDestroyed += OnEnemyDied;

            Vector2 circleCoords = Random.insideUnitCircle * 2.0f;
            objectPosition.x += circleCoords.x;
            objectPosition.z += circleCoords.y;
            enemy.SetPosition(objectPosition);
        }
    }

    public void OnEnemyDied(Enemy enemy)
    {
        currentSpawnedEnemies--;

        // While a later sub-wave exists, it starts once the share of counted enemies killed
        // reaches its PercentageKilled. Example: total 14 with 7 alive gives (14-7)/14*100 = 50,
        // so a threshold of 50 triggers it.
        if (WaveData.Waves[currentWaveId].SubWaves.Count > currentSubWaveId + 1)
        {
            float percentageKilled = ((totalSpawnedEnemies - currentSpawnedEnemies) / (float)totalSpawnedEnemies) * 100.0f;
            SubWave nextSubWave = WaveData.Waves[currentWaveId].SubWaves[currentSubWaveId + 1];
            // Deaths while a sub-wave is still on its way start no other one.
            if (percentageKilled >= nextSubWave.PercentageKilled && !spawningSubWave)
            {
                StartCoroutine("SpawnNextSubWave");
            }
        }
        else if (currentSpawnedEnemies <= 0 && !spawningSubWave)
        {
            // Reached only on the last sub-wave, once every counted enemy is dead and no spawn is
            // still under way.
            if (OnWaveDestroyed != null)
                OnWaveDestroyed();

            StartCoroutine("SpawnNextWave");
        }
    }

    public IEnumerator ShowNextWaveSign()
    {
        drawWaveSign = true;

        float time = 0.0f;
        float duration = 0.3f;

        // Fades in over 0.3 s, holds for 1 s, then fades out over 0.3 s. The time ratio can pass 1
        // on the last frame, and SmoothStep clamps it.
        while(time < duration)
        {
            time += Time.deltaTime;
            alpha = Mathf.SmoothStep(0, 1, 1 / duration * time);
            yield return null;
        }

        yield return new WaitForSeconds(1);

        time = 0.0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            alpha = Mathf.SmoothStep(1, 0, 1 / duration * time);
            yield return null;
        }

        drawWaveSign = false;
    }

    public void OnGUI()
    {
        if (drawWaveSign == true)
        {
            int width = 430;
            int height = 176;

            GUI.color = new Color(1, 1, 1, alpha);
            // Centres the 430 by 176 sign horizontally, 64 pixels below the vertical middle of the
            // screen.
            Rect rect = new Rect(Screen.width / 2 - width / 2, Screen.height / 2 + 64, width, height);
            GUI.DrawTexture(rect, waveIndicator);
            // Restores full opacity so later GUI drawing is not faded.
            GUI.color = Color.white;
        }
    }

}
