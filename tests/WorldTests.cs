/*
 * Covers world pieces that run alongside play: upgrade crates, the follow cameras, flickering
 * lamps, sirens and pooled sparks, the stun zone, music crossfading, Kongregate reporting and XML
 * loading. The test class records every Engine.output line in its log so tests can assert on
 * messages. Its constructor runs after World's, so it replaces World's silent output.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : World
{
    readonly List<string> log = new List<string>();

    public WorldTests() { Engine.output = log.Add; }

    [Fact]
    public void ACrateAppearsAfterTheIntervalGivesPointsOrHealthAndTheNextFollows()
    {
        Player player = Play();
        Find<UpgradeCrateController>().spawnInterval = 2;
        // Even with spawnInterval set to 2, no crate exists after 1400 steps (28 s), and one is
        // there by step 1500 (30 s), at x = 6 or x = -6.
        Step("1400");
        Assert.Null(Find<UpgradeCrate>());
        Step("100");
        UpgradeCrate crate = Find<UpgradeCrate>();
        Assert.Contains(crate.transform.position.x, new[] { 6f, -6f });

        player.transform.position = crate.transform.position;
        Step("1");
        // A crate grants either 10,000 points or a fourth life block, and the drawn label matches
        // the reward.
        Assert.True(player.Score == 10000 || player.MaxHitpoints == 4);
        Assert.True(Drew("10.000pts") || Drew("Health"));
        Assert.False(crate.crateMesh.gameObject.activeSelf);
        player.transform.position = Vector3.zero;
        Step("5");
        player.transform.position = crate.transform.position;
        // The emptied crate hides its mesh, so returning to it gives nothing more, and it is
        // destroyed within 65 steps.
        Step("65");
        Assert.True(crate == null);
        player.transform.position = Vector3.zero;
        Step("40");
        // Forty steps later exactly one crate, the next one, exists.
        Assert.Single(Object.FindObjectsOfType(typeof(UpgradeCrate)));
    }

    [Fact]
    public void TheCameraFollowsThePlayerSmoothlyAndSwingsToTheVanAndBack()
    {
        Player player = Play();
        Camera cam = Camera.main;
        player.transform.position = new Vector3(10, 0, 0);
        Step("10");
        // After 10 steps the camera is only partway to the player's new x of 10, so it eases
        // rather than jumps.
        Assert.InRange(cam.transform.position.x, 1f, 8f);
        Step("150");
        // Settled, the camera sits at (10,12,-8), an offset of (0,12,-8) from the player at
        // (10,0,0).
        Assert.True(Vector3.Distance(new Vector3(10, 12, -8), cam.transform.position) < 0.01f);

        UpgradeVan van = Find<UpgradeVan>();
        player.cameraFollower.LookAtPoint(van.cameraLookatPoint.position, van.cameraAnchorPoint.position);
        Step("60");
        // After 60 steps the camera rests exactly on the van's anchor point.
        Assert.Equal(van.cameraAnchorPoint.position, cam.transform.position);
        player.cameraFollower.LookAtPlayer();
        Step("60");
        Assert.True(Vector3.Distance(new Vector3(10, 12, -8), cam.transform.position) < 0.01f);
        Assert.True(player.cameraFollower.IsLookingAtPlayer);
    }

    [Fact]
    public void FollowCameraOrbitsItsTargetKeepingItsOffset()
    {
        var target = new GameObject("Target");
        var cam = new GameObject("Cam");
        cam.transform.position = new Vector3(0, 5, -10);
        FollowCamera follow = cam.AddComponent<FollowCamera>();
        follow.target = target;
        follow.damping = 100;
        target.transform.rotation = Quaternion.Euler(0, 90, 0);
        Step("2");
        // Yawing the target 90° turns the camera's (0,5,-10) offset into (-10,5,0). A damping of
        // 100 lets the camera settle within 2 steps.
        Assert.Equal(new Vector3(-10, 5, 0), cam.transform.position);
        Assert.Equal(90f, cam.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void LampsFlickerSirensBlinkWithTheirSoundAndSparksComeFromThePool()
    {
        Play();
        Light lamp = GameObject.Find("StreetLamp").light;
        int flips = 0;
        bool was = lamp.enabled;
        for (int i = 0; i < 200; i++)
        {
            Step("1");
            if (lamp.enabled != was) flips++;
            was = lamp.enabled;
        }
        // Over 200 steps (4 s) the street lamp's light toggles 5 to 60 times.
        Assert.InRange(flips, 5, 60);

        IntervalLight siren = Find<IntervalLight>();
        siren.light.enabled = false;
        Step("50");
        // Fifty steps after being switched off the siren light is back on with its sound playing,
        // and 10 steps later it is off again.
        Assert.True(siren.light.enabled);
        Assert.True(siren.audio.isPlaying);
        Step("10");
        Assert.False(siren.light.enabled);

        var seen = new HashSet<Object>();
        int appeared = 0;
        // Starting at true keeps sparks already present in the first step from counting as an
        // appearance.
        bool showing = true;
        for (int i = 0; i < 200; i++)
        {
            Step("1");
            Object[] sparks = Object.FindObjectsOfType(typeof(ParticleSystem)).Where(p => p.name == "Sparks(Clone)").ToArray();
            seen.UnionWith(sparks);
            if (sparks.Length > 0 && !showing) appeared++;
            showing = sparks.Length > 0;
        }
        Assert.Equal(2, appeared);
        // Sparks appear twice in 200 steps, yet only one object is ever seen, so the second burst
        // reuses the pooled one.
        Assert.Single(seen);
    }

    [Fact]
    public void AnEnemyInTheStunZoneTakesDamageUntilItLeavesOrTheTimeRunsOut()
    {
        Player player = Play();
        Enemy stunned = EnemyAt(new Vector3(-8, 0, 6), EnemyType.Enemy5);
        Enemy weak = EnemyAt(new Vector3(-8, 0, 6), EnemyType.Enemy3);
        Enemy outside = EnemyAt(new Vector3(-14, 0, 6), EnemyType.Enemy5);
        Step("1");
        // Pausing the enemies keeps them in place, so only the zone changes their hitpoints.
        EnemyController.Instance.PauseEnemies();
        Step("50");
        int hp = Field<int>(stunned, "currentHitPoints");
        // An Enemy5 starts at 50, so one second in the zone costs it 3 to 5 hitpoints.
        Assert.InRange(hp, 45, 47);
        Assert.Equal(50, Field<int>(outside, "currentHitPoints"));
        Step("500");
        int late = Field<int>(stunned, "currentHitPoints");
        Assert.InRange(late, 10, 15);
        // The zone kills the weak Enemy3 but awards no points, and the stunned enemy ends up 35 to
        // 40 below its start.
        Assert.False(weak.gameObject.activeSelf);
        Assert.Equal(0, player.Score);
        Step("50");
        // Once its time has run out, the stunned enemy takes no more damage while still in the
        // zone.
        Assert.Equal(late, Field<int>(stunned, "currentHitPoints"));

        outside.SetPosition(new Vector3(-8, 0, 6));
        Step("50");
        outside.SetPosition(new Vector3(-14, 0, 6));
        Step("2");
        int left = Field<int>(outside, "currentHitPoints");
        // Entering later still hurts the outside enemy, so the time limit is counted per enemy,
        // not by one clock for the zone.
        Assert.True(left < 50);
        Step("50");
        // After leaving the zone it takes no further damage.
        Assert.Equal(left, Field<int>(outside, "currentHitPoints"));
    }

    [Fact]
    public void LevelMusicFadesInWhileTheMenuMusicOutsideItsSceneFadesOutAndGoes()
    {
        Engine.LoadScene("Intro");
        Step("10");
        GameAudio menu = Find<GameAudio>();
        Engine.LoadScene("BlockCity");
        Step("1");
        // BlockCity brings its own GameAudio, so the level music is the one instance that isn't
        // the Intro's menu music.
        GameAudio music = Object.FindObjectsOfType(typeof(GameAudio)).Cast<GameAudio>().Single(m => m != menu);
        Assert.InRange(music.audio.volume, 0f, 0.05f);
        float menuVolume = menu.audio.volume;
        Step("50");
        // Fifty steps (1 s) after the level load the menu music is near half its volume.
        Assert.InRange(menu.audio.volume, menuVolume * 0.45f, menuVolume * 0.55f);
        Step("60");
        Assert.InRange(music.audio.volume, 0.95f, 1f);
        Assert.True(music.audio.isPlaying);
        // By 110 steps the level music is near full volume and the menu music's object has been
        // destroyed.
        Assert.True(menu == null);
        Assert.NotNull(GameObject.Find("Kongregate"));
    }

    [Fact]
    public void ASignedInUsersKillsAndScoresGoToThePageAndGuestsSubmitNothing()
    {
        Engine.LoadScene("Intro");
        // The "send" step delivers a message to the Kongregate object with pipe-separated user
        // data for a guest sign-in.
        Step("send Kongregate OnKongregateAPILoaded 7|Guest5|t");
        Engine.LoadScene("BlockCity");
        Player player = Find<Player>();
        Step("1");
        EnemyAt(new Vector3(5, 0, 5)).TakeDamage(player, 100);
        // A guest's kill sends no stats submission to the page.
        Assert.DoesNotContain(log, l => l.Contains("kongregate.stats.submit"));

        Step("send Kongregate OnKongregateUserSignedIn 42|alice|token");
        EnemyAt(new Vector3(5, 0, 5)).TakeDamage(player, 100);
        // After a signed-in user event, each kill is submitted as one kill stat.
        Assert.Contains("[page] call: kongregate.stats.submit(kill, 1)", log);
        player.currentHitpoints = 1;
        player.TakeDamage();
        // On death the final score is submitted as the highscore stat, and a services connect call
        // is logged.
        Assert.Contains("[page] call: kongregate.stats.submit(highscore, " + player.Score + ")", log);
        Assert.Contains("[page] call: kongregate.services.connect()", log);
    }

    [Fact]
    public void XmlLoadsFromResourcesAndFilesAndWritesIndentedUtf8()
    {
        WaveData data = XmlUtil.FromResourceXml<WaveData>("Data/BlockJunkyard");
        // The BlockJunkyard resource holds 3 waves, and at least one sub-wave has an Enemy5.
        Assert.Equal(3, data.Waves.Count);
        Assert.Contains(data.Waves.SelectMany(w => w.SubWaves).SelectMany(s => s.Enemies), e => e.Type == EnemyType.Enemy5);

        string file = Path.GetTempFileName();
        try
        {
            XmlUtil.WriteToFileXml(file, data);
            string text = File.ReadAllText(file);
            Assert.StartsWith("\uFEFF<?xml version=\"1.0\" encoding=\"utf-8\"?>", File.ReadAllText(file, new System.Text.UTF8Encoding(false)));
            // Written XML is indented by two spaces per level, and the same file reads back to 3
            // waves.
            Assert.Contains("\n  <Waves>", text);
            Assert.Equal(3, XmlUtil.ReadFromFileXml<WaveData>(file).Waves.Count);

            File.WriteAllText(file, "<WaveData><Waves>");
            Assert.Null(XmlUtil.ReadFromFileXml<WaveData>(file));
            // A truncated file yields null instead of throwing, and the parse error is logged as a
            // warning naming the file.
            Assert.Contains(log, l => l.StartsWith("Warning: XML PARSE ERROR IN: " + file));
        }
        finally { File.Delete(file); }

        Assert.Null(XmlUtil.FromResourceXml<WaveData>("Data/Nowhere"));
        Assert.Null(XmlUtil.FromResourceXml("Data/Nowhere", typeof(WaveData)));
        // Both the generic and the Type overloads log their own not-found message, which makes two
        // in total.
        Assert.Equal(2, log.Count(l => l.Contains("Data/Nowhere.xml") && l.Contains("was not found")));
        // Unlike a parse error, a missing file (deleted in the finally block) throws
        // FileNotFoundException.
        Assert.Throws<FileNotFoundException>(() => XmlUtil.ReadFromFileXml<WaveData>(file));
    }
}
