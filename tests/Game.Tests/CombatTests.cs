using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Shooting, damage and death, driven from the host in the first level.</summary>
public class CombatTests
{
    static bool Playing(string pool) { return GameObject.Find(pool).GetComponentsInChildren<AudioSource>().Any(a => a.isPlaying); }

    /// <summary>The first level with a prefab 10 ahead of the tug, before the loose pod at 15 (health 30, shields 20 for the target).</summary>
    static void Level(string prefab = "Prefabs/Enemies/Target", string name = "Target", params string[] then)
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn " + prefab + " " + name + " 0 0 10");
        Play.Do(then);
        Play.Do("frames 1");
    }

    [Fact]
    public void SpaceFiresAShotThatHitsTheShieldsFirst()
    {
        Level();
        Play.Do("key space", "keyup space");
        GameObject shot = GameObject.Find("Bullet(Clone)");
        Assert.Same(Tug, shot.GetComponent<BaseAmmo>().owner);
        Assert.True(Playing("SFXPools/WeaponSFXPools/mainGun"));
        float z = shot.transform.position.z;
        Play.Do("frames 1");
        Assert.True(shot.transform.position.z > z);

        Play.Do("frames 4");
        Assert.False(shot);
        Assert.Equal(10, Hull("Target").currentShields);
        Assert.Equal(30, Hull("Target").currentHealth);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AnEnemyShotToPiecesExplodesDropsCashAndCounts()
    {
        Level();
        Play.Do("key space", "seconds 1", "keyup space", "frames 2");
        Assert.True(Hull("Target").IsDead);
        Assert.Equal(1, GameController.Instance.totalEnemiesKilled);
        Assert.True(Playing("SFXPools/ObjectExplosionSFXPools/generic"));
        Assert.NotNull(GameObject.Find("DefaultCashDrop(Clone)"));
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
        Assert.Equal(0, GameController.Instance.totalEnemiesKilled);
    }

    [Fact]
    public void AWingmanFiresWhenTheTugFires()
    {
        Level();
        Play.Do("spawn Prefabs/Allies/Wingman Wing -8 0 0", "frames 2");
        Assert.DoesNotContain(Shots, a => a.owner.name == "Wing");
        Play.Do("key space", "keyup space");
        Assert.Contains(Shots, a => a.owner.name == "Wing");
    }

    [Fact]
    public void AShieldUpgradeRaisesTheShieldsAndDullsTheShieldHits()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "set GameController GameController.money 400");
        AudioLowPassFilter filter = GameObject.Find("SFXPools/ObjectDamageSFXPools/ship/Shields").GetComponent<AudioLowPassFilter>();
        float before = filter.cutoffFrequency;
        Play.Do("call Tug PlayerShieldUpgrade.Upgrade");
        Assert.Equal(150, Hull("Tug").shields);
        Assert.True(filter.cutoffFrequency < before);
    }

    [Fact]
    public void ArmourComesOffEachHitThenShieldsTakeWhatTheyCanAndHealthTheRest()
    {
        Level();
        Play.Do("set Target DamageableBehavior.armor 4", "set Target DamageableBehavior.currentShields 2");
        Play.Do("key space", "keyup space", "frames 5");
        Assert.Equal(0, Hull("Target").currentShields);
        Assert.Equal(26, Hull("Target").currentHealth);
        Play.Do("seconds 0.3", "key space", "keyup space", "frames 5");
        Assert.Equal(20, Hull("Target").currentHealth);
    }

    [Fact]
    public void APodsShotsSpareTheTugAndThePodsOfItsTrain()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Pods/ShooterPod Shooter -10 0 -5", "frames 2", "clickon Shooter", "seconds 2");
        GameController.Instance.UpdateAstronautCount(1);
        Play.Do("clickon Shooter", "seconds 1", "clickon Man", "seconds 1", "clickon Pod", "frames 1");
        // The shooter, behind the tug, fires through the tug and through the pod just towed ahead of it.
        for (int i = 0; i < 3; i++) Play.Do("call Train TrainBehavior.Fire", "seconds 0.4");
        Assert.Contains(Shots, a => a.owner.name == "Shooter" && a.transform.position.z > 20);
        Assert.Equal(100, Hull("Tug").currentShields);
        // Pulled back through the tug the pod takes a bump of a fraction of a point; a shot would take 10.
        Assert.True(Hull("Pod").currentShields > 99);
    }

    [Fact]
    public void APodOnAPedestalTakesNoDamageUntilItIsTowed()
    {
        Level("Prefabs/Pods/WeaponPod", "Prize", "set Prize WeaponPodBehavior.onPedestal true");
        Play.Do("key space", "keyup space", "frames 5");
        Assert.Null(GameObject.Find("Bullet(Clone)"));
        Assert.Equal(100, Hull("Prize").currentShields);

        Play.Do("clickon Prize", "frames 1");
        Assert.False(Hull("Prize").invulnerable);
    }
}
