// Test helpers: each test runs in a fresh world built by the example's scene code.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected World()
    {
        Scenes.NewWorld();
        Engine.output = s => { };
        Engine.prefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".prefs");
    }

    public void Dispose()
    {
        if (File.Exists(Engine.prefsPath)) File.Delete(Engine.prefsPath);
        Engine.output = Console.WriteLine;
    }

    /// <summary>Loads a level the way the game starts it and runs its first frame.</summary>
    protected Player Play(string level = "BlockCity")
    {
        Engine.LoadScene(level);
        Engine.Step(1);
        return Find<Player>();
    }

    protected static T Find<T>() where T : Component { return (T)Object.FindObjectOfType(typeof(T)); }

    /// <summary>One typed step, as the example reads it: "30 Fire1 Horizontal=1 mouse=512,300".</summary>
    protected static void Step(string line) { Program.Run(line); }

    protected static T Field<T>(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    protected static bool Drew(string text)
    {
        return Engine.drawn.Exists(d => d.alpha > 0.01f && (d.text == text || d.texture == text));
    }

    /// <summary>Spawns an enemy of the level's pool right in front of the player.</summary>
    protected static Enemy EnemyAt(Vector3 position, EnemyType type = EnemyType.Enemy2)
    {
        Transform prefab = EnemyController.Instance.GetEnemyPrefabForEnemyType(type).transform;
        Enemy enemy = PoolManager.Pools["Enemies"].Spawn(prefab, position, Quaternion.identity).GetComponent<Enemy>();
        enemy.SetPosition(position);
        return enemy;
    }
}
