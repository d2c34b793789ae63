/*
 * Process-wide registry of live enemies, plus a table of enemy prefabs loaded from Resources.
 * Instance creates the single object on first use, which loads one prefab per EnemyType name from
 * Enemies/<name>. Enemies register on spawn and unregister on death or despawn. The pause and
 * resume calls act on every registered enemy's NavMeshAgent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnemyController
{
    private List<GameObject> enemyPrefabs;
    private List<Enemy> enemies;
    private static EnemyController instance;

    public EnemyController()
    {
        this.enemies = new List<Enemy>();
        this.LoadEnemyPrefabs();
    }

    public static EnemyController Instance
    {
        get
        {
            return EnemyController.instance ?? (EnemyController.instance = new EnemyController());
        }
    }

    public void RegisterEnemy(Enemy enemy)
    {
        this.enemies.Add(enemy);
    }

    public void UnregisterEnemy(Enemy enemy)
    {
        this.enemies.Remove(enemy);
    }

    public void PauseEnemies()
    {
        foreach (var enemy in this.enemies) {
            if (enemy != null) {
                enemy.GetComponent<NavMeshAgent>().Stop(true);
            }
        }
    }

    public void ResumeEnemies()
    {
        foreach (var enemy in this.enemies) {
            if (enemy != null) {
                enemy.GetComponent<NavMeshAgent>().Resume();
            }
        }
    }

    private void LoadEnemyPrefabs()
    {
        this.enemyPrefabs = new List<GameObject>();
        var enemyTypes		= Enum.GetNames(typeof(EnemyType));
        foreach (var type in enemyTypes) {
            // Prefabs are added in Enum.GetNames order, which sorts by value, so indexing by
            // (int)enemyType lines up when the values run 0, 1, 2… without gaps. A missing
            // resource adds null.
            this.enemyPrefabs.Add(Resources.Load(string.Format("Enemies/{0}", type)) as GameObject);
        }
    }

    public GameObject GetEnemyPrefabForEnemyType(EnemyType enemyType)
    {
        return this.enemyPrefabs[(int)enemyType];
    }
}
