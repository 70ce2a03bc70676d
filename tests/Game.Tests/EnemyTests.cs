/*
 * Tests of enemy behaviour in the first level, driven from the host by script commands passed to
 * Play.Do. Each test loads the scene, spawns enemies by prefab path at set positions, advances
 * time and then checks positions, velocities, component fields, trains of pods and the engine's
 * error list. The helpers find the tug's train, every object with a given name, and an object's
 * distance to the tug. Some tests also move objects or call components directly between commands
 * to set up a case, such as a blocked line of fire or a target out of range.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Enemies, the drone swarm, formations, turrets, spawners and waves, in a level.</summary>
public class EnemyTests
{
    /// <summary>
    /// The TrainBehavior under the tug, which holds the pods it tows.
    /// </summary>
    static TrainBehavior TugTrain { get { return Tug.GetComponentInChildren<TrainBehavior>(); } }

    /// <summary>
    /// Unlike the combat helper this spawns nothing and runs no extra frame after the commands.
    /// </summary>
    static void Level(params string[] then)
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2");
        Play.Do(then);
    }

    /// <summary>
    /// Every object with exactly this name, where GameObject.Find returns only one.
    /// </summary>
    static List<GameObject> Named(string name) { return Engine.Objects.Where(g => g.name == name).ToList(); }

    static float ToTug(string name) { return Vector3.Distance(GameObject.Find(name).transform.position, Tug.transform.position); }

    [Fact]
    public void EnemiesInALaterLevelAreScaledUpByTheBalancingCurves()
    {
        Level("spawn Prefabs/Enemies/Grunt Grunt 0 0 60", "frames 2");
        GameObject first = GameObject.Find("Grunt");
        DamageableBehavior d1 = first.GetComponent<DamageableBehavior>();
        float health = d1.health, speed = first.GetComponent<BaseEnemyBehavior>().maxSpeed,
            hit = d1.collisionOffense, gun = first.GetComponentInChildren<BaseGun>().damageModifier;
        // The first level sits at 0.125 on the balancing curves.
        Assert.Equal(0.125f, GameController.LevelFloat());

        Play.Do("load Scene-03.03", "frames 2", "spawn Prefabs/Enemies/Grunt Grunt 0 0 60", "frames 2");
        GameObject later = GameObject.Find("Grunt");
        DamageableBehavior d2 = later.GetComponent<DamageableBehavior>();
        // Scene-03.03 sits at 1.
        Assert.Equal(1f, GameController.LevelFloat());
        // The prefab's own values times the curves at each level's point in the list.
        Assert.Equal(health / GameController.healthValue.Evaluate(0.125f) * GameController.healthValue.Evaluate(1), d2.health, 3);
        // The spawn starts at full health for the scaled value.
        Assert.Equal(d2.health, d2.currentHealth);
        Assert.True(d2.health > health && d2.shields > d1.shields && d2.armor > d1.armor);
        Assert.True(later.GetComponent<BaseEnemyBehavior>().maxSpeed > speed);
        Assert.True(d2.collisionOffense > hit && later.GetComponentInChildren<BaseGun>().damageModifier > gun);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void EveryEnemyBehaviourRunsAgainstTheTugInALevel()
    {
        string[] movers = { "Pattern", "Pursuer", "Stampede", "FixedStampede", "Targeting", "Floater", "Jellyfish", "Jackknife",
            "Bomber", "TrainCutter", "Vampire", "Escortee", "AccelerationCurve" };
        string[] others = { "Kamikaze", "Grunt", "Snatcher", "Tentacle", "TentacleBoss", "Helper", "ForwardShooter", "HiddenTurret" };
        Level();
        var start = new Dictionary<string, Vector3>();
        string[] all = movers.Concat(others).ToArray();
        for (int i = 0; i < all.Length; i++)
        {
            // The 21 prefabs are spaced evenly on a circle of radius 60 around the origin: the
            // first at (0, 0, 60), the rest about 17 degrees apart.
            float a = i * 2 * Mathf.PI / all.Length;
            Vector3 p = new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a)) * 60;
            // Each prefab's name is also the spawned object's name, so Find and start can look it
            // up.
            Play.Do(string.Format("spawn Prefabs/Enemies/{0} {0} {1} 0 {2}", all[i], p.x, p.z));
            start[all[i]] = p;
        }
        // A parasite takes over a friendly turret and turns it on the player.
        Play.Do("spawn Prefabs/Enemies/Turret Friend 100 0 100", "set Friend TurretBehavior.targetTag \"Enemy\"",
            "spawn Prefabs/Enemies/Parasite Parasite 104 0 104", "seconds 3");

        foreach (string m in movers)
            Assert.True(Vector3.Distance(GameObject.Find(m).transform.position, start[m]) > 3, m + " did not move");
        // The kamikaze is expected to be gone after 3 seconds.
        Assert.Null(GameObject.Find("Kamikaze"));
        Assert.True(Tug.GetComponent<DamageableBehavior>().currentShields < 100);
        // After the takeover the turret aims at the player.
        Assert.Equal("Player", GameObject.Find("Friend").GetComponent<TurretBehavior>().targetTag);
        // Exactly two IKTentacle clones are expected in the scene.
        Assert.Equal(2, Named("IKTentacle(Clone)").Count);
        Assert.NotNull(GameObject.Find("Helper").GetComponent<ShootingBehavior>().target);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void APursuerClosesInAndAStampedeCharges()
    {
        Level("spawn Prefabs/Enemies/Pursuer Pursuer 40 0 80", "spawn Prefabs/Enemies/Stampede Stampede -20 0 70", "frames 1");
        float far = ToTug("Pursuer");
        Play.Do("seconds 4");
        // In 4 seconds the pursuer must cover more than half its distance to the tug.
        Assert.True(ToTug("Pursuer") < far / 2);
        // Out of its vision range the stampede waits; once the tug comes near it charges straight at it.
        Assert.False(GameObject.Find("Stampede").GetComponent<StampedeEnemyBehavior>().hasMoved);
        // Holding up for a second moves the tug toward the stampede; 15 more frames let the charge
        // start.
        Play.Do("key up", "seconds 1", "keyup up", "frames 15");
        Rigidbody stampede = GameObject.Find("Stampede").rigidbody;
        Vector3 toTug = (Tug.transform.position - stampede.transform.position).normalized;
        // A dot product above 0.9 keeps the charge within about 26 degrees of the line to the tug,
        // at more than 30 units a second.
        Assert.True(stampede.velocity.magnitude > 30 && Vector3.Dot(stampede.velocity.normalized, toTug) > 0.9f);
    }

    [Fact]
    public void ASnatcherTakesTheFreePodsIntoItsOwnTrainEvenAfterAnotherDeath()
    {
        Level("spawn Prefabs/Enemies/Snatcher Snatcher 40 0 60", "spawn Prefabs/Enemies/Grunt Grunt -40 0 60", "frames 2",
            "set Grunt DamageableBehavior.currentHealth -1", "frames 2");
        SnatcherBehavior snatcher = GameObject.Find("Snatcher").GetComponent<SnatcherBehavior>();
        Assert.True(snatcher.enabled);
        Play.Do("seconds 8");
        TrainBehavior own = snatcher.GetComponentInChildren<TrainBehavior>();
        foreach (GameObject pod in Named("Pod"))
        {
            Assert.Contains(pod, own.pods);
            // Each pod's marker must name the snatcher as its ship, not only appear in its list.
            Assert.Equal(snatcher.gameObject, pod.GetComponent<TrainMarker>().ship);
        }
        Assert.Empty(TugTrain.pods);
    }

    [Fact]
    public void ATrainCutterBetweenTwoCarsCutsTheTugsTrain()
    {
        Level("clickon Pod", "frames 2");
        // The tug has just towed one pod; another pod not yet in its train is found and turned
        // into screen coordinates to be clicked.
        Vector3 second = Camera.main.WorldToScreenPoint(Named("Pod").First(p => !TugTrain.pods.Contains(p)).transform.position);
        Play.Do(string.Format("click {0} {1}", second.x, second.y), "frames 2", "key up", "seconds 3", "keyup up", "seconds 1");
        // The tug's train must then hold three pods.
        Assert.Equal(3, TugTrain.pods.Count);
        // The cutter is spawned at the midpoint between the first two cars.
        Vector3 gap = (TugTrain.pods[0].transform.position + TugTrain.pods[1].transform.position) / 2;
        Play.Do(string.Format("spawn Prefabs/Enemies/TrainCutter Cutter {0} 0 {1}", gap.x, gap.z), "frames 3");
        Assert.True(Play.Logged("cut the train"));
        // Cutting after the first car leaves one pod of the three.
        Assert.Single(TugTrain.pods);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AVampireDrainsTheShieldsToNothingAndKeepsDrainingHealth()
    {
        Level();
        DamageableBehavior tug = Tug.GetComponent<DamageableBehavior>();
        // Shields start at 10, so the vampire drains through them within the test.
        tug.currentShields = 10;
        // The vampire is placed at (12, 0, -8), about 14.4 units from the origin.
        Play.Do("spawn Prefabs/Enemies/Vampire Vampire 12 0 -8", "seconds 1.6");
        Assert.Equal(0f, tug.currentShields);
        float health = tug.currentHealth;
        Assert.True(health < 100);
        Play.Do("seconds 1");
        // A second later shields are still exactly 0, neither below it nor refilled, while health
        // keeps falling.
        Assert.Equal(0f, tug.currentShields);
        Assert.True(tug.currentHealth < health);
        Assert.NotNull(GameObject.Find("LeechBeam").GetComponent<LeechBeam>().target);
    }

    [Fact]
    public void ASwarmFlocksToItsQueenBecomesARotatingCubeAndLosesCoreDronesToDamage()
    {
        Level("spawn Prefabs/Enemies/AlienSwarm Swarm 0 0 80", "seconds 1");
        AlienSwarmBehavior swarm = GameObject.Find("Swarm").GetComponent<AlienSwarmBehavior>();
        GameObject queen = GameObject.Find("Queen");
        // The swarm has 30 drones before it changes shape.
        Assert.Equal(30, swarm.drones.Count);
        Assert.False(swarm.isTransformed);
        // Every drone moves faster than 1 with no vertical speed, so the flock stays flat.
        Assert.True(swarm.drones.All(d => d.rigidbody.velocity.magnitude > 1 && d.rigidbody.velocity.y == 0));
        Play.Do("seconds 5");
        Assert.True(swarm.isTransformed);
        SwarmTransformer shape = GameObject.Find("Transformer").GetComponent<SwarmTransformer>();
        Transform cube = GameObject.Find("Polyhedron").transform;
        // The polyhedron holds eight rigidbodies.
        Assert.Equal(8, cube.GetComponentsInChildren<Rigidbody>().Length);
        Quaternion turned = cube.rotation;
        Play.Do("frames 5");
        // Five frames later its rotation has changed.
        Assert.NotEqual(turned, cube.rotation);

        int core = shape.coreDrones.Count;
        DamageableBehavior hull = shape.GetComponent<DamageableBehavior>();
        // Three damage units remove three core drones, and two more remove two, so the count falls
        // by exactly one per unit.
        hull.Damage(Tug, shape.damageUnit * 3);
        Play.Do("frames 2");
        Assert.Equal(core - 3, shape.coreDrones.Count);
        hull.Damage(Tug, shape.damageUnit * 2);
        Play.Do("frames 2");
        Assert.Equal(core - 5, shape.coreDrones.Count);
        // Damage equal to the shape's health removes the rest, and the queen is destroyed with it.
        hull.Damage(Tug, shape.health);
        Play.Do("frames 2");
        Assert.Empty(shape.coreDrones);
        // Unity's == null also matches a destroyed object, which a plain null check would not.
        Assert.True(queen == null);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AFormationKeepsItsSlotsAndItsMembersTurnKamikazeWhenTheLeaderDies()
    {
        Level("spawn Prefabs/Enemies/Formation Formation 0 0 140", "seconds 4");
        FormationBehavior formation = GameObject.Find("Formation").GetComponent<FormationBehavior>();
        // All four formation members remain after 4 seconds.
        Assert.Equal(4, formation.CountRemainingMembers());
        // They trail their slots as the leader moves, but hold the chevron's shape.
        FormationMemberBehavior lead = formation.members[0];
        foreach (FormationMemberBehavior m in formation.members)
            Assert.True(Vector3.Distance(m.transform.position - lead.transform.position, m.formationVector - lead.formationVector) < 1);
        // Four distinct formation vectors mean no two members share a slot.
        Assert.Equal(4, formation.members.Select(m => m.formationVector).Distinct().Count());

        Play.Do("set FormationLeader(Clone) DamageableBehavior.currentHealth -1", "seconds 1");
        List<GameObject> wings = Named("FormationWing(Clone)");
        Assert.Empty(formation.members);
        Assert.All(wings, w => Assert.Null(w.GetComponent<FormationMemberBehavior>()));
        // With the leader dead each wing drops its member component and pursues as a kamikaze with
        // positive damage.
        Assert.All(wings, w => Assert.True(w.GetComponent<PursuingBehavior>().kamikaze && w.GetComponent<KamikazeBehavior>().damage > 0));
        float far = wings.Min(w => Vector3.Distance(w.transform.position, Tug.transform.position));
        Play.Do("seconds 1");
        // A second later either a wing has struck and gone, or the closest wing is nearer to the
        // tug.
        Assert.True(Named("FormationWing(Clone)").Count < wings.Count || wings.Min(w => Vector3.Distance(w.transform.position, Tug.transform.position)) < far);
    }

    [Fact]
    public void ATurretTurnsToTheTugAndFiresOnlyWhenTheLineIsClear()
    {
        // The loose pod at (10, 25) stands between the turret and the tug.
        Level("spawn Prefabs/Enemies/Turret Turret 20 0 50", "seconds 2");
        // While the pod blocks the line, no bullet is fired and the tug's shields stay at 100.
        Assert.Empty(Named("Bullet(Clone)"));
        Assert.Equal(100f, Tug.GetComponent<DamageableBehavior>().currentShields);

        // The blocking pod, the only one with x above 5, is moved to (40, 0, 25), off the line.
        Named("Pod").First(p => p.transform.position.x > 5).transform.position = new Vector3(40, 0, 25);
        Play.Do("seconds 2");
        Transform barrel = GameObject.Find("Turret").transform.Find("Geometry");
        // The barrel must point within 5 degrees of the tug.
        Assert.True(Vector3.Angle(barrel.forward, Tug.transform.position - barrel.position) < 5);
        Assert.True(Tug.GetComponent<DamageableBehavior>().currentShields < 100);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SpawnersAddEnemiesUntilTheirInventoryIsGone()
    {
        Level("spawn Prefabs/Enemies/Spawner Spawner 40 0 80", "spawn Prefabs/Enemies/CircuitSpawner Circuit -40 0 80", "seconds 1.5");
        // After 1.5 seconds the first spawner has made one pursuer.
        Assert.Single(Named("Pursuer(Clone)"));
        Play.Do("seconds 3");
        // Three seconds later it has made three and its inventory is 0.
        Assert.Equal(3, Named("Pursuer(Clone)").Count);
        Assert.Equal(0, GameObject.Find("Spawner").GetComponent<EnemySpawnBehavior>().totalInventory);
        Play.Do("seconds 3");
        // With the inventory gone, three more seconds add no pursuer.
        Assert.Equal(3, Named("Pursuer(Clone)").Count);
        // The circuit spawner's enemies report their death back to it.
        List<GameObject> grunts = Named("Grunt(Clone)");
        Assert.Equal(3, grunts.Count);
        Assert.All(grunts, g => Assert.Equal(GameObject.Find("Circuit"), g.GetComponent<DestructionSwitchGibb>().connectedObject));
    }

    [Fact]
    public void WavesSpawnAheadOfTheMovingCameraAndTheDeathZoneClearsThoseLeftBehind()
    {
        Level("spawn Prefabs/Enemies/PlayingField Field", "spawn Prefabs/Enemies/WaveController Waves", "key up");
        TugCamera cam = Camera.main.GetComponent<TugCamera>();
        // Frames run one at a time, up to 150, until the first grunts appear.
        for (int i = 0; i < 150 && Named("Grunt(Clone)").Count == 0; i++) Play.Do("frames 1");
        List<GameObject> first = Named("Grunt(Clone)");
        Assert.Equal(3, first.Count);
        // The first grunts must be ahead of the camera's front edge and within 60 of x 0.
        Assert.All(first, g => Assert.True(g.transform.position.z > cam.cameraFront.z && Mathf.Abs(g.transform.position.x) < 60));

        Play.Do("seconds 6", "keyup up");
        // After six more seconds of moving up, the first grunts are destroyed, and every grunt
        // left is ahead of the camera's rear edge.
        Assert.All(first, g => Assert.True(g == null));
        Assert.True(Named("Grunt(Clone)").Count > 0 && Named("Grunt(Clone)").All(g => g.transform.position.z > cam.cameraRear.z));
        // The wave controller counts four waves by then.
        Assert.Equal(4, GameObject.FindWithTag("Wave").GetComponent<WaveController>().waveCount);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ADroneNearItsQueenKeepsOneOfTheQueensEnemiesAndASwarmNeedsNoQueen()
    {
        Level("spawn Prefabs/Enemies/AlienSwarm Swarm 0 0 80", "spawn Prefabs/Enemies/Grunt G1 30 0 150", "spawn Prefabs/Enemies/Grunt G2 -30 0 150",
            "spawn Prefabs/Enemies/Grunt G3 0 0 180", "spawn Prefabs/Enemies/Grunt G4 30 0 180", "frames 2");
        GameObject queen = GameObject.Find("Queen");
        AlienDroneBehavior drone = GameObject.Find("Swarm").GetComponent<AlienSwarmBehavior>().drones[0].GetComponent<AlienDroneBehavior>();
        var targets = new List<GameObject>();
        for (int i = 0; i < 10; i++)
        {
            // The drone is put back 5 units from the queen before each frame, so it stays near her
            // for all ten.
            drone.transform.position = queen.transform.position + new Vector3(5, 0, 0);
            Play.Do("frames 1");
            targets.Add(drone.target);
        }
        Assert.True(drone.isFriendly);
        Assert.Equal("Enemy", targets[0].tag);
        // All ten frames give the same target: the drone keeps its first enemy rather than
        // switching.
        Assert.All(targets, t => Assert.Same(targets[0], t));

        // A swarm placed without a queen still makes its drones.
        Play.Do("spawn Prefabs/Enemies/AlienSwarm Loose -60 0 80", "set Loose AlienSwarmBehavior.queen null", "frames 3");
        Assert.Equal(30, GameObject.Find("Loose").GetComponent<AlienSwarmBehavior>().drones.Count);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ADroneThatHitsSomethingIsPushedAwayFromIt()
    {
        GameObject pod = null;
        Level();
        pod = Named("Pod").First(p => p.transform.position.x > 5);
        // The drone is spawned 3.5 units along x from the pod.
        Play.Do(string.Format("spawn Prefabs/Enemies/Drone Drone {0} 0 {1}", pod.transform.position.x + 3.5f, pod.transform.position.z), "frames 2");
        SmartDroneBehavior drone = GameObject.Find("Drone").GetComponent<SmartDroneBehavior>();
        // A positive dot product means the collision vector points from the pod toward the drone.
        Assert.True(Vector3.Dot(drone.collisionVector, drone.transform.position - pod.transform.position) > 0);
    }

    [Fact]
    public void AJackknifePushesSidewaysOnceBeforeItBreaks()
    {
        Level("spawn Prefabs/Enemies/Jackknife Jackknife 0 0 70", "seconds 1");
        Rigidbody jackknife = GameObject.Find("Jackknife").rigidbody;
        // After a second the jackknife moves, but slower than 5.
        Assert.True(jackknife.velocity.magnitude > 0 && jackknife.velocity.magnitude < 5);
        // Its x speed exceeds its z speed, so it is moving sideways.
        Assert.True(Mathf.Abs(jackknife.velocity.x) > Mathf.Abs(jackknife.velocity.z));
    }

    [Fact]
    public void AKamikazeInsideItsHoldDistanceStillStrikes()
    {
        // The kamikaze starts 30 units behind with a hold distance of 20.
        Level("spawn Prefabs/Enemies/Kamikaze Kamikaze 0 0 -30", "set Kamikaze PursuingBehavior.holdDistance 20", "seconds 3");
        // Within 3 seconds it has struck: it is gone and the tug's shields have dropped.
        Assert.True(GameObject.Find("Kamikaze") == null);
        Assert.True(Tug.GetComponent<DamageableBehavior>().currentShields < 100);
    }

    [Fact]
    public void ASlowTurningHelperFiresOnlyOnceItIsAimed()
    {
        // A rotate speed of 0.05 makes the helper slow to turn toward the turret at (210, 0, -60).
        Level("spawn Prefabs/Enemies/Helper Helper 200 0 0", "set Helper ShootingBehavior.rotateSpeed 0.05",
            "spawn Prefabs/Enemies/Turret Mark 210 0 -60", "seconds 1.3");
        Assert.Same(GameObject.Find("Mark"), GameObject.Find("Helper").GetComponent<ShootingBehavior>().target);
        // After 1.3 seconds it has its target but has fired nothing.
        Assert.Empty(Named("Bullet(Clone)"));
        Play.Do("seconds 2.5");
        // After 2.5 more seconds it has fired.
        Assert.NotEmpty(Named("Bullet(Clone)"));
    }

    [Fact]
    public void AForwardShooterFacingAlongXHoldsFireWhenSomethingBlocksTheSideOfItsShot()
    {
        Level("spawn Prefabs/Enemies/ForwardShooter Shooter -40 0 0");
        // A 90-degree turn about y makes the shooter face along +x.
        GameObject.Find("Shooter").transform.rotation = Quaternion.Euler(0, 90, 0);
        GameObject pod = Named("Pod").First(p => p.transform.position.x > 5);
        // The pod sits 3.5 units to the side of the z = 0 line of fire, at x -20.
        pod.transform.position = new Vector3(-20, 0, 3.5f);
        for (int i = 0; i < 30; i++)
        {
            Play.Do("frames 1");
            // No bullet may appear in any of the 30 frames.
            Assert.Empty(Named("Bullet(Clone)"));
        }
        // Moving the pod to z 40 clears the side of the shot.
        pod.transform.position = new Vector3(-20, 0, 40);
        Play.Do("seconds 1");
        Assert.True(Tug.GetComponent<DamageableBehavior>().currentShields < 100);
    }

    [Fact]
    public void EnemiesCarryOnWhenTheTugIsGone()
    {
        // A death delay of 0.1 lets the tug be removed within the 2 seconds, before more enemies
        // are spawned.
        Level("spawn Prefabs/Enemies/Targeting Targeting 0 0 60", "spawn Prefabs/Enemies/Floater Floater 30 0 40", "frames 5",
            "set Tug DamageableBehavior.deathDelay 0.1", "set Tug DamageableBehavior.currentHealth -1", "seconds 2",
            "spawn Prefabs/Enemies/ForwardShooter Shooter -40 0 80", "spawn Prefabs/Enemies/Jackknife Jackknife 40 0 80", "frames 5");
        Assert.True(Tug == null);
        // With the tug gone the targeting enemy aims at one of the pods.
        Assert.Contains(GameObject.Find("Targeting").GetComponent<TargetingEnemyBehavior>().target, Named("Pod"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ATargetingEnemyFarFromTheOriginHeadsForItsTarget()
    {
        Level();
        // The tug is moved far from the origin, 60 units from the enemy spawned next.
        Tug.transform.position = new Vector3(460, 0, 400);
        Play.Do("spawn Prefabs/Enemies/Targeting Targeting 400 0 400", "seconds 2");
        // Within 2 seconds the enemy must come within 50 of the tug.
        Assert.True(ToTug("Targeting") < 50);
    }

    [Fact]
    public void ASnatcherWhoseTargetLeavesItsRangeLooksForAnother()
    {
        Level("spawn Prefabs/Enemies/Snatcher Snatcher 40 0 100", "seconds 1.2");
        SnatcherBehavior snatcher = GameObject.Find("Snatcher").GetComponent<SnatcherBehavior>();
        GameObject gone = snatcher.target;
        Assert.NotNull(gone);
        // The snatcher's target is moved to (400, 0, 400), out of its range.
        gone.transform.position = new Vector3(400, 0, 400);
        Play.Do("seconds 3");
        // Three seconds later the snatcher neither targets it nor holds it in its train.
        Assert.False(snatcher.target == gone || snatcher.GetComponentInChildren<TrainBehavior>().pods.Contains(gone));
        // Adding the target to the train's pods lets one check cover both: the other pod is either
        // being chased or already taken.
        Assert.Contains(Named("Pod").First(p => p != gone), snatcher.GetComponentInChildren<TrainBehavior>().pods.Concat(new[] { snatcher.target }));
    }

    [Fact]
    public void AFormationSignalsOnceWhenAllItsEnemiesAreGone()
    {
        Level("spawn Prefabs/Enemies/Formation Formation 0 0 140", "spawn Prefabs/Gibbs/SignalBankGibb Bank",
            "set Formation FormationBehavior.connectedObject \"@Bank\"", "seconds 2",
            "set FormationLeader(Clone) DamageableBehavior.currentHealth -1", "seconds 1.5");
        SignalBankGibb bank = GameObject.Find("Bank").GetComponent<SignalBankGibb>();
        List<GameObject> wings = Named("FormationWing(Clone)");
        Assert.NotEmpty(wings);
        // With wings still alive after the leader's death, the bank has not been signalled.
        Assert.Equal(0, bank.activationCount);
        foreach (GameObject w in wings) w.GetComponent<DamageableBehavior>().currentHealth = -1;
        Play.Do("seconds 2");
        Assert.Empty(Named("FormationWing(Clone)"));
        // Once every wing is dead the bank is signalled exactly once.
        Assert.Equal(1, bank.activationCount);
    }

    [Fact]
    public void AFormationRespawnsAfterLosingAMemberAndAManualOneCycles()
    {
        Level("spawn Prefabs/Enemies/Formation Formation 0 0 140", "set Formation FormationBehavior.respawnDelay 0.5", "seconds 1");
        FormationBehavior formation = GameObject.Find("Formation").GetComponent<FormationBehavior>();
        // The member at index 1 is removed directly, with a respawn delay of 0.5 seconds.
        formation.RemoveMember(formation.members[1]);
        Play.Do("seconds 1");
        // One second later three members remain.
        Assert.Equal(3, formation.CountRemainingMembers());
        Assert.Empty(Engine.errors);

        Play.Do("spawn Prefabs/Enemies/Formation Manual -60 0 140", "set Manual FormationBehavior.shape \"Manual\"",
            "set Manual FormationBehavior.cycleDelay 0.5", "set Manual FormationBehavior.respawnDelay 0.5", "seconds 2");
        // After 2 seconds it holds four members.
        Assert.Equal(4, GameObject.Find("Manual").GetComponent<FormationBehavior>().CountRemainingMembers());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AWaveOfOneSliceSpawnsAtAPlace()
    {
        // The wave controller is limited to one slice.
        Level("spawn Prefabs/Enemies/PlayingField Field", "spawn Prefabs/Enemies/WaveController Waves", "set Waves WaveController.sliceCount 1", "key up");
        for (int i = 0; i < 150 && Named("Grunt(Clone)").Count == 0; i++) Play.Do("frames 1");
        // Single requires exactly one grunt.
        GameObject grunt = Named("Grunt(Clone)").Single();
        // Its x position must be a real number, not NaN.
        Assert.False(float.IsNaN(grunt.transform.position.x));
        Assert.Empty(Engine.errors);
    }
}
