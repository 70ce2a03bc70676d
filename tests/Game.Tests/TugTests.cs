/*
 * Checks the tug's controls and its train of pods in the first level: keyboard and touch thrust, a
 * ramp, towing pods by clicking them, and the pod menu's buttons. Each test drives input with
 * Play.Do commands and then reads physics velocities, positions, controller counts and the train's
 * pod list.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class TugTests
{
    [Fact]
    public void ArrowKeysThrustTheTugAndTheCameraFollows()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "key up", "seconds 1", "keyup up");
        Vector3 v = Tug.rigidbody.velocity;
        // Up alone gives more than 10 along z and almost nothing along x.
        Assert.True(v.z > 10 && Mathf.Abs(v.x) < 0.01f);
        Play.Do("seconds 1");
        // A second later the camera's z matches the tug's to one decimal place.
        Assert.Equal(Tug.transform.position.z, Camera.main.transform.position.z, 1);

        // Doubling forceMultiplier lets one second of right thrust pass 20 along x.
        Tug.GetComponent<PlayerController>().forceMultiplier *= 2;
        Play.Do("key right", "seconds 1");
        Assert.True(Tug.rigidbody.velocity.x > 20);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void DraggingAFingerOnTheLeftOfTheScreenSteersTheTug()
    {
        Play.Start();
        // A touch at x 200 is dragged from y 300 to 420 and then held, which moves the d-pad off
        // rest.
        Play.Do("load Scene-01.01", "frames 2", "touch 200 300 Began", "touch 200 420 Moved", "touch 200 420 Stationary");
        Assert.NotEqual(InputController.DpadStates.REST, InputController.Instance.DpadState);
        Play.Do("seconds 1");
        Assert.True(Tug.rigidbody.velocity.z > 10);
        Play.Do("touch 200 420 Ended");
        // Ending the touch returns the d-pad to rest.
        Assert.Equal(InputController.DpadStates.REST, InputController.Instance.DpadState);
    }

    [Fact]
    public void ARampLiftsTheTugToItsPlane()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Gibbs/RampGibb Ramp 0 0 20", "key up", "seconds 2", "keyup up");
        // Two seconds of thrust over the ramp move the tug to plane 1, and three seconds more take
        // it above y 40.
        Assert.Equal(1, Tug.GetComponent<PlayerController>().currentY);
        Play.Do("seconds 3");
        Assert.True(Tug.transform.position.y > 40);
    }

    [Fact]
    public void ClickingALoosePodTowsItAndPaysItsValue()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "clickon Pod", "frames 2");
        TrainBehavior train = Tug.GetComponentInChildren<TrainBehavior>();
        GameObject pod = GameObject.Find("Pod");
        Assert.Contains(pod, train.pods);
        Assert.True(Play.Logged("insert Pod at position"));
        // Towing one pod pays 100, counts one pod and adds its dot.
        Assert.Equal(100, GameController.Instance.money);
        Assert.Equal(1, GameController.Instance.podsAdded);
        Assert.NotNull(GameObject.Find("PodDot_Prefab(Clone)"));

        Play.Do("key up", "seconds 3");
        Assert.True(pod.transform.position.z > 40);
        // After three seconds of thrust the pod has followed the tug past z 40 and stays within 25
        // of it.
        Assert.True(Vector3.Distance(pod.transform.position, Tug.transform.position) < 25);
    }

    [Fact]
    public void PodsFarFromTheScreensCentreAreTowedByAClick()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Pods/PlasmaPod P30 30 0 10", "spawn Prefabs/Pods/PlasmaPod PM40 -40 0 20",
            "frames 2", "clickon P30", "seconds 1", "clickon PM40", "seconds 1");
        // The second pod is 70 from the first, past what a link holds, so it snaps off again once towed.
        Assert.True(Play.Logged("insert P30 at") && Play.Logged("insert PM40 at"));
        Assert.Contains(GameObject.Find("P30"), Tug.GetComponentInChildren<TrainBehavior>().pods);
    }

    [Fact]
    public void ThePodMenuMansEjectsAndRemoves()
    {
        Play.Start();
        // The first click on the pod tows it, and the second opens its menu.
        Play.Do("load Scene-01.01", "frames 2", "clickon Pod", "seconds 2", "clickon Pod", "seconds 1");
        PodBehavior pod = GameObject.Find("Pod").GetComponent<PodBehavior>();
        Play.Do("clickon Man", "seconds 2");
        // Manning the pod with no crew aboard shows a single character line that starts with "Hey
        // bub".
        GameObject line = GameObject.Find("GUIText_Elements").GetComponent<UIOverlay>().characterTextItems.Single();
        Assert.StartsWith("Hey bub", line.GetComponentInChildren<TextMesh>().text);
        GameController.Instance.UpdateAstronautCount(1);
        Play.Do("clickon Man", "seconds 1");
        // With one crew member aboard, manning moves that member from the tug into the pod.
        Assert.Equal(1, pod.astronautCount);
        Assert.Equal(0, GameController.Instance.astronautCount);

        Play.Do("clickon Pod", "seconds 1", "clickon Eject");
        // Eject always empties the pod, whichever way the astronaut goes after it.
        Assert.Equal(0, pod.astronautCount);
        // The astronaut floats off, unless the tug is close enough to take it straight back on board.
        Assert.True(GameObject.Find("Astronaut-01-A_Prefab(Clone)") != null || GameController.Instance.astronautCount == 1);

        Play.Do("clickon Pod", "seconds 1", "clickon Remove", "seconds 1");
        Assert.DoesNotContain(pod.gameObject, Tug.GetComponentInChildren<TrainBehavior>().pods);
        // Remove takes the pod out of the train and lowers podsAdded back to 0.
        Assert.Equal(0, GameController.Instance.podsAdded);
    }

    [Fact]
    public void APodBumpedFromAboveThePodAheadComesDownAndGoesBackInFrontOfIt()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "clickon Pod", "seconds 2", "spawn Prefabs/Pods/ShooterPod Shooter 10 0 -5", "frames 2", "clickon Shooter", "seconds 2");
        TrainBehavior train = Tug.GetComponentInChildren<TrainBehavior>();
        GameObject pod = GameObject.Find("Shooter");
        // The shooter is towed second and sits at index 2 of the train.
        Assert.Equal(2, train.pods.IndexOf(pod));
        Play.Do("clickon Shooter", "seconds 1");
        PodMenu menu = Engine.Objects.Select(g => g.GetComponent<PodMenu>()).Single(m => m != null && m.target == pod);
        // The Bump button's world position goes through the menu's camera to screen coordinates,
        // so a plain click lands on it.
        Vector3 at = menu.parametrics.WorldToScreenPoint(menu.GetButton("Bump").transform.position);
        // The pod ahead well below this one, as when the train comes down a ramp.
        train.pods[1].transform.position -= Vector3.up * 30;
        // The invariant culture keeps the decimal point a dot whatever the machine's locale.
        Play.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", at.x, at.y), "seconds 1");
        Assert.True(Play.Logged("bump 2 / -1"));
        Play.Do("seconds 6");
        Assert.Equal(1, train.pods.IndexOf(pod));
        Assert.False(train.isBumping);
        // Six seconds later the shooter sits at index 1, in front of the pod it was behind,
        // bumping has ended and the shooter is back down below y 1.
        Assert.True(pod.transform.position.y < 1);
    }
}
