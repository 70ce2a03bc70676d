/*
 * Tests pods, upgrades and pickups in the first level through host commands. Tow starts a fresh
 * run and runs the caller's extra commands first, so setup such as lowering the tug's health
 * happens before the pod joins. It then spawns the pod at (-10, 0, -5), clicks it into the train
 * and waits 2 seconds. Menu and Crew press pod-menu buttons with one-second waits between clicks.
 * Assertions read state through Play's Tug, Hull and Shots helpers and GameController's counters.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Pod abilities, pod upgrades and pickups, driven from the host in the first level.</summary>
public class PodTests
{
    static GameController Game { get { return GameController.Instance; } }

    /// <summary>The first level with a pod of the kind spawned beside the tug and clicked into its train.</summary>
    static T Tow<T>(string kind, string name, params string[] first) where T : Component
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2");
        Play.Do(first);
        Play.Do("spawn Prefabs/Pods/" + kind + " " + name + " -10 0 -5", "frames 2", "clickon " + name, "seconds 2");
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>Through the pod menu, as the player does.</summary>
    static void Menu(string pod, string button) { Play.Do("clickon " + pod, "seconds 1", "clickon " + button, "seconds 1"); }

    /// <summary>
    /// Passes count to UpdateAstronautCount and then presses Man on the pod count times.
    /// </summary>
    static void Crew(string pod, int count)
    {
        Game.UpdateAstronautCount(count);
        for (int i = 0; i < count; i++) Menu(pod, "Man");
    }

    [Fact]
    public void AWeaponPodMountsItsGunOnTheTug()
    {
        Tow<WeaponPodBehavior>("WeaponPod", "Weapon");
        BaseGun gun = Tug.transform.Find("SideGun(Clone)").GetComponent<BaseGun>();
        // The side gun is mounted at x 3 to within two decimals.
        Assert.Equal(3, gun.transform.position.x, 2);
        Play.Do("key space", "keyup space");
        // Each shot records the pod as its owner, which tells this pod's fire apart from the
        // tug's.
        Assert.Contains(Shots, a => a.owner.name == "Weapon");
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AShooterPodFiresOnlyWhenCrewedAndFasterWithTwo()
    {
        MachineGun gun = Tow<ShooterPodBehavior>("ShooterPod", "Shooter").GetComponentInChildren<MachineGun>();
        Play.Do("key space", "keyup space");
        // With no crew, the shooter pod fires nothing.
        Assert.DoesNotContain(Shots, a => a.owner.name == "Shooter");
        Crew("Shooter", 2);
        // With two crew, the delay is 0.3 and the damage 1.25. After ejecting both and manning
        // once, it drops to 0.4 and 1.0.
        Assert.Equal(0.3f, gun.shotDelay, 4);
        Assert.Equal(1.25f, gun.damageModifier, 4);
        Play.Do("key space", "keyup space");
        Assert.Contains(Shots, a => a.owner.name == "Shooter");

        // Emptied and manned again, the gun is back to its one-crew rate and damage.
        Menu("Shooter", "Eject");
        Menu("Shooter", "Eject");
        Crew("Shooter", 1);
        Assert.Equal(0.4f, gun.shotDelay, 4);
        Assert.Equal(1f, gun.damageModifier, 4);
    }

    [Fact]
    public void ATurretPodWithTwoCrewTurnsAndFiresAtAnEnemy()
    {
        Tow<TurretPodBehavior>("TurretPod", "TurretPod");
        Crew("TurretPod", 1);
        Play.Do("spawn Prefabs/Enemies/Target Target 20 0 5", "seconds 1");
        // With one crew the turret has not touched the target's 20 shields. Only after the second
        // crew member does it turn and fire.
        Assert.Equal(20, Hull("Target").currentShields);
        Crew("TurretPod", 1);
        Assert.True(Hull("Target").currentShields < 20);
        // The tug's shields remain at 100 after the turret fires.
        Assert.Equal(100, Hull("Tug").currentShields);
    }

    [Fact]
    public void APlasmaPodDrainsAnEnemyInRange()
    {
        Tow<PlasmaPodBehavior>("PlasmaPod", "Plasma");
        // A target at x -15 is in the beam's range of the pod.
        Play.Do("spawn Prefabs/Enemies/Target Target -15 0 5", "seconds 2");
        Assert.Contains(GameObject.Find("Target"), GameObject.Find("Plasma").GetComponent<PlasmaPodBehavior>().targets);
        Assert.True(Hull("Target").currentHealth < 30);
    }

    [Fact]
    public void APlasmaBeamLetsGoOfATargetThatLeavesRange()
    {
        PlasmaPodBehavior plasma = Tow<PlasmaPodBehavior>("PlasmaPod", "Plasma");
        Play.Do("spawn Prefabs/Enemies/Target A -15 0 5", "spawn Prefabs/Enemies/Target B -5 0 5", "seconds 1");
        Assert.Equal(2, plasma.targets.Count);
        GameObject gone = plasma.targets[0], kept = plasma.targets[1];
        // Moving the first target 200 units right takes it out of range. One second later only the
        // kept target is listed, and it has exactly one beam.
        gone.transform.position += Vector3.right * 200;
        Play.Do("seconds 1");
        VampireBehavior[] beams = plasma.GetComponentsInChildren<VampireBehavior>();
        Assert.Equal(new[] { kept }, plasma.targets);
        Assert.Single(beams, b => b.target == kept);
        Assert.DoesNotContain(beams, b => b.target == gone);
    }

    [Fact]
    public void ACrewedMineLayerLaysMinesThatBlowUpEnemies()
    {
        Tow<MineLayerPodBehavior>("MineLayerPod", "Mines");
        Crew("Mines", 1);
        Play.Do("key space", "keyup space", "seconds 1.5");
        GameObject mine = GameObject.Find("Mine(Clone)");
        // The mine is laid behind the pod, at a lower z.
        Assert.True(mine.transform.position.z < GameObject.Find("Mines").transform.position.z);
        // A target spawned 6 units behind the mine dies within 3 frames, while the tug's health
        // stays at 100.
        Play.Do("spawn Prefabs/Enemies/Target Target 0 0 " + (mine.transform.position.z - 6), "frames 3");
        Assert.True(Hull("Target").IsDead);
        Assert.Equal(100, Hull("Tug").currentHealth);
        Play.Do("seconds 1.5");
        // Comparing with == null uses Unity's destroyed-object check. The mine is gone 1.5 seconds
        // later.
        Assert.True(mine == null);
    }

    [Fact]
    public void AHealthRegenPodHealsTheTugEveryRegenDelay()
    {
        Tow<HealthRegenPodBehavior>("HealthRegenPod", "Medic", "set Tug DamageableBehavior.currentHealth 50");
        float health = Hull("Tug").currentHealth;
        // Health is set to 50 before the pod is towed, so it has already regenerated by the time
        // Tow returns.
        Assert.True(health > 50);
        // regenDelay 1: a WaitForSeconds of 1 ends on the 31st frame at 30 a second, so one tick a 31 frames.
        Play.Do("frames 31");
        Assert.Equal(health + 5, Hull("Tug").currentHealth);
    }

    [Fact]
    public void AShieldsRegenPodTakesBackExactlyWhatItAddedAfterAnUpgrade()
    {
        ShieldsRegenPodBehavior pod = Tow<ShieldsRegenPodBehavior>("ShieldsRegenPod", "ShieldPod");
        // Towing the pod gives the tug 2 shield regen points.
        Assert.Equal(2, Hull("Tug").shieldRegenPoints);
        Menu("ShieldPod", "Upgrade");
        Assert.Equal(1, pod.GetComponent<UpgradeBehavior>().upgradeLevel);
        // Level 1 costs all the money, leaving 0, and raises regenPoints to 2.1.
        Assert.Equal(0, Game.money);
        Assert.Equal(2.1f, pod.regenPoints, 4);
        Menu("ShieldPod", "Remove");
        // After Remove the tug is back to 0, so the upgraded amount is taken back, not just the
        // base 2.
        Assert.Equal(0, Hull("Tug").shieldRegenPoints);
    }

    [Fact]
    public void AMagnetPodPullsCashIn()
    {
        Tow<PointDropMagnetPodBehavior>("PointDropMagnetPod", "Magnet");
        // A coin at (-20, 0, -20) is pulled in and collected within 3 seconds, adding 10 coins.
        Play.Do("spawn Prefabs/DefaultCashDrop Coin -20 0 -20", "seconds 3");
        Assert.Null(GameObject.Find("Coin"));
        Assert.Equal(10, Game.coinsAdded);
    }

    [Fact]
    public void AMagnetPodTakenOffTheTrainMidPullFallsSilent()
    {
        PointDropMagnetPodBehavior magnet = Tow<PointDropMagnetPodBehavior>("PointDropMagnetPod", "Magnet");
        // A force of 0.01 slows the pull, so the coin is still moving, with sound, after 1.5
        // seconds.
        Play.Do("set Magnet PointDropMagnetPodBehavior.force 0.01", "spawn Prefabs/DefaultCashDrop Coin -20 0 -20", "seconds 1.5");
        Assert.True(magnet.audio.volume > 0);
        Menu("Magnet", "Remove");
        Assert.False(magnet.inTrain);
        // Removing the pod mid-pull takes it out of the train and mutes its audio.
        Assert.Equal(0, magnet.audio.volume);
    }

    [Fact]
    public void AGrapplerPodPullsALoosePodIntoTheTrain()
    {
        Tow<GrapplerPodBehavior>("GrapplerPod", "Grappler");
        Play.Do("seconds 5");
        // Within 5 seconds the grappler inserts the level's loose "Pod" at train position 1.
        Assert.True(Play.Logged("insert Pod at position 1"));
        Assert.Contains(Tug.GetComponentInChildren<TrainBehavior>().pods, p => p.name == "Pod");
    }

    [Fact]
    public void AGrapplerWhosePodIsDestroyedMidPullGoesOnToTheNext()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Pods/GrapplerPod Grappler -10 0 -5", "frames 2", "clickon Grappler", "seconds 0.7");
        GrapplerPodBehavior grappler = GameObject.Find("Grappler").GetComponent<GrapplerPodBehavior>();
        // By 0.7 seconds the grappler holds exactly one pod. Single throws if it holds any other
        // number.
        GameObject pulled = grappler.pods.Single();
        DamageableBehavior hull = pulled.GetComponent<DamageableBehavior>();
        // A death delay of 0 with health 0 lets the pulled pod be destroyed right away.
        hull.deathDelay = 0;
        hull.currentHealth = 0;
        Play.Do("seconds 6");
        Assert.True(pulled == null);
        Assert.True(grappler.inTrain);
        // The null check in the predicate skips any destroyed entry still in the train list.
        Assert.Contains(Tug.GetComponentInChildren<TrainBehavior>().pods, p => p != null && p.name == "Pod");
    }

    [Fact]
    public void AnArmedFatboyBlowsUpEnemiesAndSparesTheTrain()
    {
        Tow<FatboyPodBehavior>("FatboyPod", "Fatboy");
        Menu("Fatboy", "Arm");
        // Arming enables every FaceCamera and StrobingColor component on the pod.
        Assert.All(GameObject.Find("Fatboy").GetComponents<FaceCamera>(), f => Assert.True(f.enabled));
        Assert.All(GameObject.Find("Fatboy").GetComponents<StrobingColor>(), s => Assert.True(s.enabled));
        Play.Do("seconds 3", "spawn Prefabs/Enemies/Target Target -5 0 -12", "frames 3");
        // Three seconds after arming, a target at (-5, 0, -12) dies within 3 frames, while the tug
        // and Fatboy keep 100 health.
        Assert.True(Hull("Target").IsDead);
        Assert.Equal(100, Hull("Tug").currentHealth);
        Assert.Equal(100, Hull("Fatboy").currentHealth);
        Play.Do("seconds 1.5");
        // Fatboy still exists 1.5 seconds after the blast.
        Assert.NotNull(GameObject.Find("Fatboy"));
    }

    [Fact]
    public void AnUpgradeTakesItsCostOrSaysWhyNot()
    {
        PodBigGunUpgrade up = Tow<PodBigGunUpgrade>("TurretPod", "TurretPod");
        Menu("TurretPod", "Upgrade");
        Assert.True(Play.Logged("not enough money"));
        Assert.Equal(0, up.upgradeLevel);
        // The refused upgrade leaves the starting 150 untouched.
        Assert.Equal(150, Game.money);

        Play.Do("set GameController GameController.money 1250");
        Menu("TurretPod", "Upgrade");
        Assert.Equal(1, up.upgradeLevel);
        // The first upgrade costs 400 (1250 to 850) and switches the gun to BigAmmo1 ammo.
        Assert.Equal(850, Game.money);
        Assert.Equal("BigAmmo1", up.GetComponentInChildren<MachineGun>().ammo.name);
        Menu("TurretPod", "Upgrade");
        Menu("TurretPod", "Upgrade");
        Assert.True(Play.Logged("maximum upgrade reached"));
        Assert.Equal(2, up.upgradeLevel);
        // The second costs 800 (850 to 50). The third is refused at level 2 without charging.
        Assert.Equal(50, Game.money);
    }

    [Fact]
    public void TouchingCashAnAstronautAndARestoreDropCollectsThem()
    {
        Play.Start();
        // Health 30 and shields 90 leave room for the restore drop to show its effect.
        Play.Do("load Scene-01.01", "frames 2", "set Tug DamageableBehavior.currentHealth 30", "set Tug DamageableBehavior.currentShields 90");
        Play.Do("spawn Prefabs/DefaultCashDrop Coin 0 0 0", "frames 2");
        Assert.Equal(10, Game.money);
        Assert.Equal(10, Game.coinsAdded);
        Play.Do("spawn Prefabs/Astronaut-01-A_Prefab Astronaut 0 0 0", "frames 2");
        Assert.Equal(1, Game.astronautCount);
        // Collecting the astronaut starts the pickupAstronaut sound on one of the tug's PlayerSFX
        // audio sources.
        Assert.Contains(Tug.GetComponentInChildren<PlayerSFX>().gameObject.GetComponents<AudioSource>(), a => a.clip.name == "pickupAstronaut" && a.isPlaying);
        Play.Do("spawn Prefabs/Drops/RestoreDrop Restore 0 0 0", "frames 2");
        // The restore adds 50 health (30 to 80) and fills the shields to 100, and the drop is
        // removed.
        Assert.Equal(80, Hull("Tug").currentHealth);
        Assert.Equal(100, Hull("Tug").currentShields);
        Assert.Null(GameObject.Find("Restore"));
    }

    [Fact]
    public void AnAstronautLeftTooLongSuffocates()
    {
        Play.Start();
        // The astronaut is spawned far from the tug so it is not picked up. Its 2 to 3 second
        // lifespan runs out within the next 3 seconds.
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Astronaut-01-A_Prefab Astronaut -80 0 -60");
        Play.Do("set Astronaut AstronautBehavior.minLifespan 2", "set Astronaut AstronautBehavior.maxLifespan 3", "frames 3");
        Assert.NotNull(GameObject.Find("OxygenMeter_Prefab(Clone)"));
        Play.Do("seconds 3");
        Assert.Null(GameObject.Find("Astronaut"));
        // Suffocation increments astronautsSuffocated to 1 and leaves the count of rescued
        // astronauts at 0.
        Assert.Equal(1, Game.astronautsSuffocated);
        Assert.Equal(0, Game.astronautCount);
    }

    [Fact]
    public void TheDropZoneBanksThePodsAndTheirCrew()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "clickon Pod", "seconds 2");
        Crew("Pod", 1);
        TrainBehavior train = Tug.GetComponentInChildren<TrainBehavior>();
        GameObject pod = train.pods[1];
        // Spawning the zone at the origin banks the pod and its single crew member, giving 1 fame.
        Play.Do("spawn Prefabs/Drops/DropZone Zone 0 0 0", "frames 2");
        Assert.Equal(1, Game.fame);
        // Paid on arrival and taken back as it leaves the train: the 100 credited when it was towed stays.
        Assert.Equal(100, Game.money);
        Assert.DoesNotContain(pod, train.pods);
        Play.Do("seconds 1.5");
        // Unity's bool conversion of a destroyed object is false, so the banked pod is gone 1.5
        // seconds later.
        Assert.False(pod);
    }

    [Fact]
    public void APodDestroyedInTheTrainLeavesAnotherPodsOpenMenuOpen()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "clickon Pod", "seconds 2");
        Play.Do("spawn Prefabs/Pods/PlasmaPod Doomed -10 0 -5", "frames 2", "clickon Doomed", "seconds 2");
        Play.Do("clickon Pod", "seconds 1");
        // Exactly one pod menu is open, and it belongs to "Pod". Single throws if none or more
        // than one menu is open.
        PodMenu open = Engine.Objects.Select(g => g.GetComponent<PodMenu>()).Single(m => m != null && m.open);
        Assert.Equal("Pod", open.target.name);
        Play.Do("set Doomed DamageableBehavior.deathDelay 0", "set Doomed DamageableBehavior.currentHealth 0", "frames 5");
        Assert.Null(GameObject.Find("Doomed"));
        // Destroying Doomed closes neither Pod's menu nor the overlay's menuOpen flag.
        Assert.True(open.open);
        Assert.True(GameObject.Find("GUIText_Elements").GetComponent<UIOverlay>().menuOpen);
    }

    [Fact]
    public void ThePodsCrewIndicatorsSlideIntoPlace()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "clickon Pod", "frames 1");
        GameObject pod = Tug.GetComponentInChildren<TrainBehavior>().pods[1];
        // The last USphere clone is the last crew indicator made.
        GameObject last = Engine.Objects.Last(g => g.name == "USphere(Clone)");
        // Made 3 behind their places (the last one's is 12 behind the pod), they ease in over a few frames.
        Assert.True(pod.transform.position.z - last.transform.position.z > 13);
        Play.Do("seconds 4");
        // After 4 seconds it sits 11 to 13 units behind the pod, settled near its place 12 behind.
        Assert.InRange(pod.transform.position.z - last.transform.position.z, 11, 13);
    }

    [Fact]
    public void RescuedAstronautsSayAnyOfTheirPickupLines()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2");
        // Sixty astronauts stand in a row at x -300 to 290, ten apart, at z 300.
        for (int i = 0; i < 60; i++) Play.Do("spawn Prefabs/Astronaut-01-A_Prefab A" + i + " " + (i * 10 - 300) + " 0 300");
        Play.Do("frames 2");
        string[] said = Engine.Objects.Select(g => g.GetComponent<AstronautBehavior>()).Where(a => a != null && a.characterText1 != null).Select(a => a.characterText1.characterText).ToArray();
        // Takes the last "Pickup" line of each character-text entry.
        string[] lastLines = CharacterText.database.Select(t => ((System.Collections.Generic.List<string>)t["Pickup"]).LastOrDefault()).Where(l => l != null).ToArray();
        // At least one astronaut said one of those last lines, so the random choice reaches the
        // end of the list. Random.seed set to 1 in Play.Start makes the outcome repeatable.
        Assert.Contains(said, lastLines.Contains);
    }
}
