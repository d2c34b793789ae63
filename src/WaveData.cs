/*
 * Holds the wave plan that XmlUtil reads from the level's XML resource. A WaveData lists Waves,
 * and each Wave has a start Delay and SubWaves. Each SubWave has its own Delay, a PercentageKilled
 * threshold and EnemyData entries giving an enemy type and a count. XmlSerializer fills these
 * through the public get/set properties, since the backing fields are private.
 */
using System.Collections.Generic;

[System.Serializable]
public class EnemyData
{
    EnemyType type;
    public EnemyType Type 
    { 
        get
        {
            return type;
        } 
        set
        {
            type = value;
        }
    }

    int number;
    public int Number
    {
        get
        {
            return number;
        }
        set
        {
            number = value;
        }
    }
}
[System.Serializable]
public class SubWave
{
    /// <summary>
    /// Seconds WaveController waits before spawning this sub-wave.
    /// </summary>
    int delay; 
    public int Delay
    {
        set
        {
            delay = value;
        }
        get
        {
            return delay;
        }
    }

    /// <summary>
    /// Compared against a 0 to 100 kill percentage before this sub-wave starts. WaveController does
    /// not read it for a wave's first sub-wave.
    /// </summary>
    int percentageKilled;
    public int PercentageKilled
    {
        set
        {
            percentageKilled = value;
        }
        get
        {
            return percentageKilled;
        }
    }

    List<EnemyData> enemies;
    public List<EnemyData> Enemies
    {
        set
        {
            enemies = value;
        }
        get
        {
            return enemies;
        }
    }
}

[System.Serializable]
public class Wave
{
    int delay;
    public int Delay
    {
        get
        {
            return delay;
        }
        set
        {
            delay = value;
        }
    }

    List<SubWave> subWaves;
    public List<SubWave> SubWaves
    {
        get
        {
            return subWaves;
        }
        set
        {
            subWaves = value;
        }
    }
}


[System.Serializable]
public class WaveData
{
    List<Wave> waves;
    public List<Wave> Waves
    {
        get
        {
            return waves;
        }
        set
        {
            waves = value;
        }
    }
}
