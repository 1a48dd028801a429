using System.Collections.Concurrent;
using System.Net;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WooshTests {

    private static GameObject child(int index) => WooshPool.WooshParent.GetChild(index).gameObject;

    // Sets up the pool as the scene does and returns the inactive prefab's Woosh.
    private static Woosh fillPool(int number) {
        WooshPool.WooshObject = new GameObject("Woosh");
        Woosh woosh = WooshPool.WooshObject.AddComponent<Woosh>();
        // The prefab is made inactive before filling, and Instantiate copies the active state, so
        // every pooled copy starts inactive.
        WooshPool.WooshObject.SetActiveRecursively(false);
        WooshPool.WooshParent = new GameObject("Wooshes").transform;
        WooshPool.FillWooshes(number);
        return woosh;
    }

    [Fact]
    public void PoolHandsOutFreeWooshesGrowsByFiveAndResetKeepsThemAll() {
        fillPool(1);
        Assert.False(child(0).active);
        // With one pooled woosh, the first call returns child 0; the second finds none free, so
        // the pool grows and hands out child 1.
        Assert.Same(WooshPool.GetWoosh(), child(0));
        Assert.Same(WooshPool.GetWoosh(), child(1));
        Assert.True(child(1).active && !child(2).active);
        WooshPool.Reset();
        // One filled woosh plus five added by the growth gives 6 children, and Reset keeps them
        // all.
        Assert.Equal(6, WooshPool.WooshParent.childCount);
        Assert.False(child(0).active || child(1).active);
    }

    [Fact]
    public void WooshRisesAndGoesBackToThePoolAboveTheCamera() {
        new GameObject("Main Camera").AddComponent<Camera>();
        fillPool(1);
        GameObject woosh = WooshPool.GetWoosh();
        woosh.transform.position = new Vector3 { y = -1 };
        Application.Frame(0.1f);
        // With GlobalSpeed 5, a 0.1 s frame moves the woosh from -1 to -0.5, compared to 4 decimal
        // places.
        Assert.Equal(-1 + 0.1f * ObstacleFactory.GlobalSpeed, woosh.transform.position.y, 4);
        Assert.True(woosh.active);
        // A 0.4 s frame at speed 5 lifts the woosh 2 more units, to 1.5, and the test expects it
        // back in the pool, inactive.
        Application.Frame(2f / ObstacleFactory.GlobalSpeed);
        Assert.False(woosh.active);
    }

    [Fact]
    public void CollidingWithACharacterPlaysTheWooshSound() {
        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.WooshSound = audio.gameObject.AddComponent<AudioSource>();
        // Adding the AudioManager calls its Awake, which registers it. fillPool(0) creates no
        // copies and just returns the prefab's Woosh to collide.
        fillPool(0).OnCollideWithCharacter();
        Assert.True(audio.WooshSound.isPlaying);
    }
}

public class TrackerTests {

    // The stand-in's line for each path, with '&' before every argument.
    private static readonly ConcurrentDictionary<string, string> received = new ConcurrentDictionary<string, string>();

    static TrackerTests() {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(Tracker.Instance.Url = "http://127.0.0.1:8091/");
        listener.Start();
        // Each line is keyed by its path. For example, "/Device/registerdevice/?model=x" is stored
        // under "/Device/registerdevice/" as "/Device/registerdevice/&model=x", so every argument
        // can be matched with a leading '&'.
        Task.Run(() => TrackingServer.Serve(listener, line => received[line.Split('?')[0]] = line.Replace('?', '&')));
    }

    private static string request(string path) {
        // Waits up to 5 s for the request. If it never arrives, the lookup throws and the test
        // fails.
        SpinWait.SpinUntil(() => received.ContainsKey(path), 5000);
        return received[path];
    }

    [Fact]
    public void StartSessionRegistersTheDeviceAndStartsASession() {
        Tracker.Instance.StartSession();
        Assert.Contains("&model=", request("/Device/registerdevice/"));
        // The trailing '&' needs another argument to follow, so the value must equal
        // Config.Version exactly and not just start with it.
        Assert.Contains("&software_version=" + Config.Version + "&", request("/Device/registerdevice/"));
        Assert.DoesNotContain("&model=", request("/Session/startsession/"));
    }

    [Fact]
    public void RegisterGameplaySendsTheGivenValues() {
        Tracker.Instance.RegisterGameplay(new DateTime(2024, 5, 1, 13, 45, 0), new DateTime(2024, 5, 1, 13, 47, 30), 120, "hole", 2);
        foreach (string pair in new[] { "start_datetime=2024-05-01T13:45:00", "end_datetime=2024-05-01T13:47:30", "score=120", "gameover_scenario=hole", "difficulty=2" }) {
            Assert.Contains("&" + pair + "&", request("/Gameplay/registergameplay/"));
        }
    }

    [Fact]
    public void QuitHasEndedTheSessionWhenItReturns() {
        Application.Quit();
        // Reads the dictionary without waiting, so the endsession request must already have been
        // received when Quit returns.
        Assert.Contains("&is_crashed=False&", received["/Session/endsession/"]);
    }
}
