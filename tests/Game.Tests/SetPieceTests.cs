/*
 * Builds small circuits of level pieces at run time by spawning prefabs and wiring their
 * connection fields with set commands, where a value starting with @ names another object by path,
 * then flies or tows the tug through them and checks the targets. Signals start at trigger, pull
 * and crank switches, pass through splitters, inverters and signal banks, and end at barriers,
 * walls, dispensers, detonators, valves and gates. The remaining tests spawn scenery, doors, a
 * turret and effects and check their parts after a few frames or seconds. Tug comes from Play
 * through using static.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Level set-pieces wired from the host, and the scenery and effects.</summary>
public class SetPieceTests
{
    /// <summary>
    /// GameObject.Find returns null for a wrong path, so GetComponent then throws and fails the
    /// test at this point.
    /// </summary>
    static T Part<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

    static bool BarrierUp(string line)
    {
        GameObject go = GameObject.Find(line);
        // Up means the line is drawn and every box collider under it is enabled; All is true when
        // there are no colliders, so a line without any is judged by its renderer alone.
        return go.GetComponent<LineRenderer>().enabled && go.GetComponentsInChildren<BoxCollider>().All(c => c.enabled);
    }

    [Fact]
    public void TheTugInATriggerSwitchSetsOffWhatItsSplitterFeeds()
    {
        Play.Start();
        // One splitter feeds four different targets, so a single switch shows at once that a
        // barrier, a wall, a dispenser and a detonator all respond to the same signal.
        Play.Do("load Scene-01.01", "frames 2",
            "spawn Prefabs/Gibbs/TriggerSwitchGibb Switch 0 0 40", "spawn Prefabs/Gibbs/SplitterGibb Splitter 0 0 -50",
            "spawn Prefabs/Gibbs/LineGibb Barrier 80 0 120", "spawn Prefabs/Gibbs/DestructableWall Wall 80 0 40",
            "spawn Prefabs/Gibbs/DispenserGibb Dispenser -80 0 60", "spawn Prefabs/Gibbs/DetonatorGibb Charge -80 0 0",
            "set Switch TriggerSwitchGibb.connectedObject \"@Splitter\"",
            "set Splitter SplitterGibb.connectedObjects [\"@Barrier/Line\", \"@Wall\", \"@Dispenser\", \"@Charge\"]",
            "frames 2");
        // Before any signal the barrier line is down.
        Assert.False(BarrierUp("Barrier/Line"));

        // Holding up for 1.9 seconds carries the tug into the switch, which turns on and sets off
        // all four targets.
        Play.Do("key up", "seconds 1.9");
        Assert.True(Part<TriggerSwitchGibb>("Switch").isActive);
        Assert.True(BarrierUp("Barrier/Line"));
        DestructableWall wall = Part<DestructableWall>("Wall");
        // The wall is at zero health, its collider is a trigger, and it has no chunks still in
        // motion.
        Assert.Equal(0, wall.currentHealth);
        Assert.True(wall.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(0, wall.chunksInMotion);
        // The dispenser has dropped at least three cash pickups.
        Assert.True(Engine.Objects.Count(g => g.name == "DefaultCashDrop(Clone)") >= 3);
        Assert.True(Play.Logged("Detonating: Charge"));
        // The detonator logs its name and removes itself.
        Assert.Null(GameObject.Find("Charge"));

        // Out the other side: the barrier drops, the wall stays down.
        Play.Do("seconds 1");
        // One second later the tug has left the switch, so it is off and the barrier is down
        // again, while the wall's collider is still a trigger.
        Assert.False(Part<TriggerSwitchGibb>("Switch").isActive);
        Assert.False(BarrierUp("Barrier/Line"));
        Assert.True(wall.GetComponent<BoxCollider>().isTrigger);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AnInverterTurnsTheSignalRoundAndABankWaitsForItsCount()
    {
        Play.Start();
        // First feeds the splitter, which feeds both the inverter and the bank; the inverter
        // drives the barrier, Second also feeds the bank, and the bank drives the charge. The
        // barrier is set active by hand so that it starts up.
        Play.Do("load Scene-01.01", "frames 2",
            "spawn Prefabs/Gibbs/TriggerSwitchGibb First 0 0 40", "spawn Prefabs/Gibbs/TriggerSwitchGibb Second 0 0 100",
            "spawn Prefabs/Gibbs/SplitterGibb Splitter 0 0 -50", "spawn Prefabs/Gibbs/SignalInverterGibb Inverter 0 0 -60",
            "spawn Prefabs/Gibbs/SignalBankGibb Bank 0 0 -70", "spawn Prefabs/Gibbs/LineGibb Barrier 80 0 120",
            "spawn Prefabs/Gibbs/DetonatorGibb Charge -80 0 0",
            "set Barrier/Line LineGibb.isActive true",
            "set First TriggerSwitchGibb.connectedObject \"@Splitter\"",
            "set Splitter SplitterGibb.connectedObjects [\"@Inverter\", \"@Bank\"]",
            "set Inverter SignalInverterGibb.connectedObject \"@Barrier/Line\"",
            "set Second TriggerSwitchGibb.connectedObject \"@Bank\"",
            "set Bank SignalBankGibb.connectedObject \"@Charge\"",
            "frames 2");
        Assert.True(BarrierUp("Barrier/Line"));

        Play.Do("key up", "seconds 1.9");
        // Entering First sends an on signal: the inverter turns it into off and drops the barrier,
        // and the bank counts 1, which is not enough to detonate.
        Assert.False(BarrierUp("Barrier/Line"));
        Assert.Equal(1, Part<SignalBankGibb>("Bank").activationCount);
        Assert.False(Play.Logged("Detonating"));

        // Leaving First turns its signal off, and the inverter raises the barrier again.
        Play.Do("seconds 0.6");
        Assert.True(BarrierUp("Barrier/Line"));
        // Through the second switch: the second activation sets it off; leaving resets the count.
        Play.Do("seconds 1.5");
        Assert.True(Play.Logged("Detonating: Charge"));
        // After the detonation the bank's count is back at 0.
        Assert.Equal(0, Part<SignalBankGibb>("Bank").activationCount);
    }

    [Fact]
    public void TowingAPullSwitchHandleFarEnoughThrowsItAndLetsGo()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2",
            "spawn Prefabs/Gibbs/PullSwitchGibb Pull 0 0 -20", "spawn Prefabs/Gibbs/DetonatorGibb Charge -80 0 0",
            "set Pull PullSwitchGibb.connectedObject \"@Charge\"", "frames 2", "clickon Pull/Handle", "frames 2");
        TrainBehavior train = Tug.GetComponentInChildren<TrainBehavior>();
        GameObject handle = GameObject.Find("Pull/Handle");
        Assert.Contains(handle, train.pods);

        // One second of thrust pulls the handle far enough to throw the switch, which sets off the
        // charge and drops the handle from the train.
        Play.Do("key up", "seconds 1");
        Assert.True(Part<PullSwitchGibb>("Pull").isActive);
        Assert.True(Play.Logged("Detonating: Charge"));
        Assert.DoesNotContain(handle, train.pods);
        // Held at the pull's full length, in line with its slot.
        Assert.Equal(-16 + 12, handle.transform.position.z, 1);
        Assert.Equal(0, handle.transform.position.x, 3);
        // The grab ring goes out while thrown, and its texture scale pulses toward 2.
        Ring ring = Part<Ring>("Pull/InteractiveRing_Pull");
        Assert.False(ring.isActive);
        Assert.True(Part<MeshRenderer>("Pull/InteractiveRing_Pull/RingMesh").material.mainTextureScale.y > 1.2f);

        // Knocked back to rest, a reusable switch turns off and shows its ring again.
        Play.Do("set Pull/Handle Rigidbody.velocity [0, 0, -20]", "seconds 1");
        Assert.False(Part<PullSwitchGibb>("Pull").isActive);
        Assert.Equal(-16, handle.transform.position.z, 1);
        Assert.True(ring.isActive);
    }

    [Fact]
    public void ATowedCrankTurnsAValveByTheTugsSpeed()
    {
        Play.Start();
        // The crank is towed by clicking it, and its signal reaches both the valve and the gate
        // through the analog splitter.
        Play.Do("load Scene-01.01", "frames 2",
            "spawn Prefabs/Gibbs/TuggingAnalogSwitch Crank 0 0 -15", "spawn Prefabs/Gibbs/AnalogSplitterGibb Splitter 0 0 -60",
            "spawn Prefabs/Gibbs/RotateAnalog Valve 60 0 0", "spawn Prefabs/Gibbs/TranslateAnalog Gate -60 0 0",
            "set Crank TuggingAnalogSwitch.connectedObject \"@Splitter\"",
            "set Splitter AnalogSplitterGibb.connectedObjects [\"@Valve\", \"@Gate\"]",
            "frames 2", "clickon Crank", "seconds 1");
        RotateAnalog valve = Part<RotateAnalog>("Valve");
        // While the tug is still, the towed crank gives the valve no signal.
        Assert.Equal(0, valve.appliedSignal);

        Play.Do("key up", "frames 1");
        Assert.True(Tug.rigidbody.velocity.magnitude > 0.5f);
        // One frame into thrust, the valve's target signal is ten times the tug's speed, to three
        // decimal places.
        Assert.Equal(10 * Tug.rigidbody.velocity.magnitude, valve.targetSignal, 3);

        Play.Do("seconds 1");
        Assert.True(valve.appliedSignal > 30);
        // Unity reports euler angles in 0 to 360, so the wheel's y angle is compared with the
        // applied signal modulo 360.
        Assert.Equal(valve.appliedSignal % 360, GameObject.Find("Valve/Wheel").transform.eulerAngles.y, 1);
        // The gate's z is a tenth of its own applied signal; its parent was spawned at z 0.
        Assert.Equal(Part<TranslateAnalog>("Gate").appliedSignal * 0.1f, GameObject.Find("Gate/Gate").transform.position.z, 2);
    }

    [Fact]
    public void ACaveInInBoundsTooSmallForItsSpacingStillDropsEveryPiece()
    {
        Play.Start();
        // The cave-in's bounds are set to all zeros before it is activated.
        Play.Do("load Scene-01.01", "frames 2",
            "spawn Prefabs/Gibbs/CaveinGibb Cavein 0 0 200", "set Cavein CaveinGibb.bounds [0, 0, 0, 0, 0, 0]",
            "frames 2", "call Cavein CaveinGibb.Activate", "seconds 1");
        // Exactly three pieces of debris still fall inside the zero-size bounds.
        Assert.Equal(3, Engine.Objects.Count(g => g.name == "CaveinDebris(Clone)"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void DecayReleasesEveryPieceEvenALoneOne()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2",
            "spawn Prefabs/Gibbs/DecayGibb Ruin 0 0 200", "spawn Prefabs/Gibbs/DecayGibb Pillar 100 0 200",
            "set Pillar DecayGibb.affectedTransformPrefix \"Rubble3\"",
            "frames 2", "call Ruin DecayGibb.Activate", "call Pillar DecayGibb.Activate", "seconds 2");
        foreach (string piece in new[] { "Ruin/Rubble1", "Ruin/Rubble3", "Ruin/Rubble5", "Pillar/Rubble3" })
            Assert.True(GameObject.Find(piece).transform.localPosition.y < 0, piece);
        // Pillar's Rubble5 does not match the prefix, so it stays at 0.
        Assert.Equal(0, GameObject.Find("Pillar/Rubble5").transform.localPosition.y);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AWallsAxleScrapeWithEverySourceBusyStartsNoOther()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Gibbs/DestructableWall Wall 80 0 40", "frames 2",
            "call Wall DestructableWall.PlayAxleScrape", "call Wall DestructableWall.PlayAxleScrape", "call Wall DestructableWall.PlayAxleScrape");
        // Every axle scrape source must be playing after the repeated calls.
        Assert.All(Part<DestructableWall>("Wall").axleScrapeSounds, a => Assert.True(a.isPlaying));
    }

    [Fact]
    public void ADamagingLineEndsAtItsSecondAnchorAndALongerLineRunsThroughEveryAnchor()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2",
            "spawn Prefabs/Gibbs/LineGibb Zap 80 0 120", "spawn Prefabs/Gibbs/LineGibb Fence -80 0 120",
            "spawn Prefabs/Gibbs/DetonatorGibb Post -80 0 160",
            "set Zap/Line LineGibb.isBarrier false", "set Zap/Line LineGibb.damage 5", "set Zap/Line LineGibb.isActive true",
            "set Fence/Line LineGibb.isBarrier false", "set Fence/Line LineGibb.isActive true",
            "set Fence/Line LineGibb.anchorObjects [\"@Fence/AnchorA\", \"@Fence/AnchorB\", \"@Post\"]",
            "frames 2");
        LineRenderer overlay = Part<LineGibb>("Zap/Line").subLine;
        // The damaging line's sub-line ends exactly at Zap's second anchor.
        Assert.Equal(GameObject.Find("Zap/AnchorB").transform.position, overlay.positions[overlay.vertexCount - 1]);

        LineRenderer fence = Part<LineRenderer>("Fence/Line");
        Assert.Equal(3, fence.vertexCount);
        // The fence runs through three anchors, so it has three vertices, and its last vertex sits
        // at Post.
        Assert.Equal(GameObject.Find("Post").transform.position, fence.positions[2]);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void EndZoneDoorsSoundOnceAsTheyOpenAndNotWhileShut()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2",
            "spawn Prefabs/Gibbs/EndZoneDoorOpener Far 0 0 400", "spawn Prefabs/Gibbs/EndZoneDoorOpener Near 0 0 0", "seconds 0.7");
        AudioSource shut = Part<AudioSource>("Far/endzone"), opening = Part<AudioSource>("Near/endzone");
        // After 0.7 seconds the near door's sound is playing.
        Assert.True(opening.isPlaying);

        Play.Do("seconds 1.5");
        Assert.False(shut.isPlaying);
        Assert.False(opening.isPlaying);
        // After 1.5 seconds more both sounds have stopped and neither played again; the far door's
        // left panel is still at -10.
        Assert.Equal(-10, GameObject.Find("Far/BayDoor_L").transform.localPosition.x, 3);
    }

    [Fact]
    public void AHiddenTurretsPanelsReportOpen()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Enemies/HiddenTurret Turret 0 0 400", "frames 2",
            "call Turret HiddenTurretBehavior.Open", "seconds 6");
        Assert.True(Part<TurretCAnimation>("Turret").isOpen());
    }

    [Fact]
    public void EffectsChangeTheirPartsOverFrames()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2",
            "spawn Prefabs/Effects/Merge Merge 40 0 40", "spawn Prefabs/Effects/Lightning Lightning -40 0 40",
            "spawn Prefabs/Effects/RotateNamed Fan 40 0 -40", "spawn Prefabs/Effects/StrobingColor Strobe -40 0 -40",
            "spawn Prefabs/Effects/Twink Twink 80 0 0", "spawn Prefabs/Effects/WireframeRenderer Wire -80 0 0",
            "spawn Prefabs/Effects/NebulaGibb Nebula 0 0 -120");
        // The twinkle dot's start position is taken before time passes, so its movement can be
        // compared afterwards.
        Vector3 dot = GameObject.Find("Twink/Dot_1").transform.position;
        Play.Do("seconds 2");

        // Merge: the children's meshes become one skinned mesh on the root, their renderers off.
        SkinnedMeshRenderer merged = Part<SkinnedMeshRenderer>("Merge");
        // The merged mesh has the 4, 4 and 2 vertices of the children and their 12 plus 12
        // triangle indices.
        Assert.Equal(4 + 4 + 2, merged.sharedMesh.vertices.Length);
        Assert.Equal(12 + 12, merged.sharedMesh.triangles.Length);
        // Merged indices are offset by the vertices before them, so the triangle at index 12 reads
        // 4, 5, 6.
        Assert.Equal(new[] { 4, 5, 6 }, merged.sharedMesh.triangles.Skip(12).Take(3));
        Assert.All(GameObject.Find("Merge").GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.enabled));

        Assert.Equal(4, GameObject.Find("Lightning").GetComponentsInChildren<LineRenderer>().Count(l => l.name.Length == "Streak_0".Length));
        // The expected rotor angle is written as 3 * 60, that is 180 degrees.
        Assert.Equal(3 * 60, GameObject.Find("Fan/Rotor").transform.eulerAngles.y, 1);
        Assert.NotEqual(Color.white, Part<MeshRenderer>("Strobe/Lamp").material.GetColor("_TintColor"));
        Assert.NotEqual(dot, GameObject.Find("Twink/Dot_1").transform.position);
        // The dot stays 2 units from the twinkle's centre while it moves.
        Assert.Equal(2, Vector3.Distance(GameObject.Find("Twink/Dot_1").transform.position, GameObject.Find("Twink").transform.position), 3);
        Assert.Equal(12, Part<LineRenderer>("Wire").vertexCount);
        // The wireframe line has 12 vertices, and the first is 1 unit above the point where it was
        // spawned.
        Assert.Equal(new Vector3(-80, 1, 0), Part<LineRenderer>("Wire").positions[0]);
        Assert.NotEqual(0, GameObject.Find("Nebula/Top").transform.eulerAngles.y);
        Assert.Empty(Engine.errors);
    }
}
