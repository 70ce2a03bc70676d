/*
 * Tests of shooting, damage and death in a live game, driven from the host by script commands
 * passed to Play.Do. Play.Start resets the game, a scene is loaded and objects are spawned by
 * prefab path, name and x y z position. Time is then advanced in frames or seconds, and the test
 * reads component fields, audio sources and the engine's error list. The class's Level helper runs
 * that opening sequence for most tests; others write their own so they can change money, the scene
 * or spawn positions first.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Shooting, damage and death, driven from the host in the first level.</summary>
public class CombatTests
{
    /// <summary>
    /// Looks up a sound pool by path and reports whether any AudioSource under it is playing, so
    /// the check holds whichever pooled source was picked.
    /// </summary>
    static bool Playing(string pool) { return GameObject.Find(pool).GetComponentsInChildren<AudioSource>().Any(a => a.isPlaying); }

    /// <summary>The first level with a prefab 10 ahead of the tug, before the loose pod at 15 (health 30, shields 20 for the target).</summary>
    static void Level(string prefab = "Prefabs/Enemies/Target", string name = "Target", params string[] then)
    {
        Play.Start();
        // Two frames after the load let the scene start before the prefab is spawned at x 0, y 0,
        // z 10.
        Play.Do("load Scene-01.01", "frames 2", "spawn " + prefab + " " + name + " 0 0 10");
        // Any extra commands run after the spawn, so they can act on the object just made; the
        // final frame lets them take effect.
        Play.Do(then);
        Play.Do("frames 1");
    }

    [Fact]
    public void SpaceFiresAShotThatHitsTheShieldsFirst()
    {
        Level();
        Play.Do("key space", "keyup space");
        // A single tap makes one shot, found by its clone name.
        GameObject shot = GameObject.Find("Bullet(Clone)");
        Assert.Same(Tug, shot.GetComponent<BaseAmmo>().owner);
        Assert.True(Playing("SFXPools/WeaponSFXPools/mainGun"));
        float z = shot.transform.position.z;
        // One frame later the shot must have moved further along z, toward the target.
        Play.Do("frames 1");
        Assert.True(shot.transform.position.z > z);

        Play.Do("frames 4");
        // Unity's bool conversion on a destroyed object gives false, so this checks the shot was
        // used up by the hit.
        Assert.False(shot);
        // A shot deals 10: shields go from 20 to 10 and health stays at 30 while shields remain.
        Assert.Equal(10, Hull("Target").currentShields);
        Assert.Equal(30, Hull("Target").currentHealth);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AnEnemyShotToPiecesExplodesDropsCashAndCounts()
    {
        Level();
        // Holding space for a second fires repeatedly; at 10 a shot, 20 shields plus 30 health
        // need five hits.
        Play.Do("key space", "seconds 1", "keyup space", "frames 2");
        Assert.True(Hull("Target").IsDead);
        Assert.Equal(1, GameController.Instance.totalEnemiesKilled);
        Assert.True(Playing("SFXPools/ObjectExplosionSFXPools/generic"));
        Assert.NotNull(GameObject.Find("DefaultCashDrop(Clone)"));
        // After a further 1.5 seconds the dead target is removed, and the kill count must still be
        // 1, so removal does not count the death again.
        Play.Do("seconds 1.5");
        Assert.Null(GameObject.Find("Target"));
        Assert.Equal(1, GameController.Instance.totalEnemiesKilled);
    }

    [Fact]
    public void AMissionItemsDeathEndsTheGame()
    {
        Level("Prefabs/Allies/MissionItem", "Cargo");
        Play.Do("key space", "seconds 1", "keyup space", "frames 2");
        Assert.Equal(UIOverlay.UIState.UI_GAMEOVER, GameController.Instance.uiOverlayReference.state);
        // A mission item is not counted as an enemy kill.
        Assert.Equal(0, GameController.Instance.totalEnemiesKilled);
    }

    [Fact]
    public void AWingmanFiresWhenTheTugFires()
    {
        Level();
        Play.Do("spawn Prefabs/Allies/Wingman Wing -8 0 0", "frames 2");
        // Before the tug fires, no shot belongs to the wingman, so any found afterwards came from
        // the tug's shot.
        Assert.DoesNotContain(Shots, a => a.owner.name == "Wing");
        Play.Do("key space", "keyup space");
        Assert.Contains(Shots, a => a.owner.name == "Wing");
    }

    [Fact]
    public void AShieldUpgradeRaisesTheShieldsAndDullsTheShieldHits()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "set GameController GameController.money 400");
        // The shield hit pool's cutoff is read before the upgrade so it can be compared
        // afterwards.
        AudioLowPassFilter filter = GameObject.Find("SFXPools/ObjectDamageSFXPools/ship/Shields").GetComponent<AudioLowPassFilter>();
        float before = filter.cutoffFrequency;
        Play.Do("call Tug PlayerShieldUpgrade.Upgrade");
        // After the upgrade the tug's shields hold 150.
        Assert.Equal(150, Hull("Tug").shields);
        Assert.True(filter.cutoffFrequency < before);
    }

    [Fact]
    public void ArmourComesOffEachHitThenShieldsTakeWhatTheyCanAndHealthTheRest()
    {
        Level();
        // Armour 4 against a 10-point shot leaves 6: the 2 shields absorb 2 and health takes 4, so
        // 30 becomes 26.
        Play.Do("set Target DamageableBehavior.armor 4", "set Target DamageableBehavior.currentShields 2");
        Play.Do("key space", "keyup space", "frames 5");
        Assert.Equal(0, Hull("Target").currentShields);
        Assert.Equal(26, Hull("Target").currentHealth);
        // A second shot after 0.3 seconds meets no shields, so all 6 points reach health: 26
        // becomes 20.
        Play.Do("seconds 0.3", "key space", "keyup space", "frames 5");
        Assert.Equal(20, Hull("Target").currentHealth);
    }

    [Fact]
    public void APodsShotsSpareTheTugAndThePodsOfItsTrain()
    {
        Play.Start();
        // The shooter pod is placed behind the tug at (-10, 0, -5) before the clicks that tow it
        // and the pod ahead.
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Pods/ShooterPod Shooter -10 0 -5", "frames 2", "clickon Shooter", "seconds 2");
        GameController.Instance.UpdateAstronautCount(1);
        Play.Do("clickon Shooter", "seconds 1", "clickon Man", "seconds 1", "clickon Pod", "frames 1");
        // The shooter, behind the tug, fires through the tug and through the pod just towed ahead of it.
        for (int i = 0; i < 3; i++) Play.Do("call Train TrainBehavior.Fire", "seconds 0.4");
        // A shooter shot past z 20 has passed through the tug and the towed pod.
        Assert.Contains(Shots, a => a.owner.name == "Shooter" && a.transform.position.z > 20);
        // The tug's shields stay at their full 100.
        Assert.Equal(100, Hull("Tug").currentShields);
        // Pulled back through the tug the pod takes a bump of a fraction of a point; a shot would take 10.
        Assert.True(Hull("Pod").currentShields > 99);
    }

    [Fact]
    public void APodOnAPedestalTakesNoDamageUntilItIsTowed()
    {
        Level("Prefabs/Pods/WeaponPod", "Prize", "set Prize WeaponPodBehavior.onPedestal true");
        Play.Do("key space", "keyup space", "frames 5");
        // After five frames no shot remains, yet the prize's shields are still at 100.
        Assert.Null(GameObject.Find("Bullet(Clone)"));
        Assert.Equal(100, Hull("Prize").currentShields);

        Play.Do("clickon Prize", "frames 1");
        // Once clicked and towed, the pod is no longer invulnerable.
        Assert.False(Hull("Prize").invulnerable);
    }

    [Fact]
    public void DamageBurstsPlacedInASceneKeepFewBurstsAlive()
    {
        Play.Start();
        Play.Do("load GUIFeatures", "frames 2");
        // Three effects named Burst0, Burst1 and Burst2 are spawned at z 40; bursts they spawn
        // keep other names.
        for (int i = 0; i < 3; i++) Play.Do("spawn Prefabs/NullDamageEffect_Prefab Burst" + i + " 0 0 40");
        // 15.5 seconds covers three 5-second periods.
        Play.Do("seconds 15.5");
        // One of them spawns a burst every 5 seconds, and a spawned burst spawns none.
        Assert.InRange(Engine.Objects.Count(g => g.GetComponent<NullDamageEffect>() != null && !g.name.StartsWith("Burst")), 1, 3);
    }

    [Fact]
    public void EnemiesInASceneWithNoPlayerWaitWithoutFailing()
    {
        Play.Start();
        // The main menu has no player, so these enemies have no tug to act on.
        Play.Do("load MainMenu", "frames 2",
            "spawn Prefabs/Enemies/Tentacle Tent 30 0 60", "spawn Prefabs/Enemies/IKTentacle IK -30 0 60",
            "spawn Prefabs/Effects/BossEyeballs Eyes 0 0 40", "spawn Prefabs/Enemies/Spawner Sp 0 0 50",
            "spawn Prefabs/Enemies/Escortee Esc 10 5 30", "seconds 2");
        string[] scripts = { "TentacleEnemyBehavior", "IKTentacleHead", "BossEyeballs", "EnemySpawnBehavior", "EscorteeBehavior" };
        // An error is counted only if it names one of these scripts followed by a dot.
        Assert.DoesNotContain(Engine.errors, e => scripts.Any(s => e.Contains(s + ".")));
        // Without a player the spawner makes no pursuer.
        Assert.Null(GameObject.Find("Pursuer(Clone)"));
    }

    [Fact]
    public void ASpawnerWithASourceWithoutAClipStillSpawns()
    {
        // The added AudioSource is a bare one with no clip.
        Level("Prefabs/Enemies/Spawner", "Sp", "add Sp AudioSource");
        Play.Do("seconds 1.5");
        Assert.NotNull(GameObject.Find("Pursuer(Clone)"));
    }

    [Fact]
    public void LootDropsAtTheHeightOfTheEnemy()
    {
        Play.Start();
        // The target is placed at height 4 and killed by setting its health to -1.
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Enemies/Target Target 0 4 30", "frames 2", "set Target DamageableBehavior.currentHealth -1", "frames 1");
        GameObject[] drops = Engine.Objects.Where(g => g.name == "DefaultCashDrop(Clone)").ToArray();
        Assert.NotEmpty(drops);
        // Each drop must lie within half a unit of the enemy's height of 4.
        Assert.All(drops, d => Assert.InRange(d.transform.position.y, 3.5f, 4.5f));
    }

    [Fact]
    public void AnEscorteeFollowingThePlayerKeepsItsHeight()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Enemies/Escortee Esc 10 5 30", "seconds 1");
        Assert.InRange(GameObject.Find("Esc").transform.position.y, 4.9f, 5.1f);
        // After a second the escortee keeps y near 5 while its z falls below its start of 30.
        Assert.True(GameObject.Find("Esc").transform.position.z < 30);
    }

    [Fact]
    public void AParasiteFliesToATurretBehindItOnBothSides()
    {
        Play.Start();
        // The turret is at z 20 and the parasite at z 60, so the turret lies behind it.
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Enemies/Turret Gun -40 0 20", "spawn Prefabs/Enemies/Parasite Bug 0 0 60", "frames 10");
        Assert.Same(GameObject.Find("Gun").GetComponent<TurretBehavior>(), GameObject.Find("Bug").GetComponent<ParasiteBehavior>().host);
        float d = Vector3.Distance(GameObject.Find("Bug").transform.position, GameObject.Find("Gun").transform.position);
        // The start distance is about 56.6 (40 along x and 40 along z), so the upper bound of 57
        // means the parasite has not moved away from its host.
        Assert.InRange(d, 40f, 57f);
    }

    [Fact]
    public void AShieldHitsPitchStaysNearItsBase()
    {
        Level("Prefabs/Enemies/Pursuer", "P", "set P DamageableBehavior.shields 20");
        // The shield effect is made by the pursuer's spawn; its clone name is used to reach it.
        Play.Do("set ShieldEffect(Clone) ShieldEffect.isGoodGuy true");
        // Thirty hits 0.35 seconds apart would show any pitch that drifts from one hit to the
        // next.
        for (int i = 0; i < 30; i++) Play.Do("call ShieldEffect(Clone) ShieldEffect.PlayShieldCollisionSound", "seconds 0.35");
        Assert.All(GameObject.Find("SFXPools/ObjectDamageSFXPools/ship/Shields").GetComponents<AudioSource>(), a => Assert.InRange(a.pitch, 0.995f, 1.01f));
    }

    [Fact]
    public void EncirclersCutShortByALoadFreeTheirPlaces()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2");
        // The static count is read after the load so the later load can be compared with it.
        int before = EncircleItAnimation.count;
        Play.Do("spawn Prefabs/Enemies/Target Target 0 0 30", "frames 2", "set Target DamageableBehavior.currentHealth -1", "frames 2");
        // Killing the target makes an Encircler, which the second load cuts short.
        Assert.NotNull(GameObject.Find("Encircler"));
        Play.Do("load Scene-01.01", "frames 2");
        Assert.Equal(before, EncircleItAnimation.count);
    }
}
