/*
 * Builds a minimal scene by hand: a camera, an AudioManager with a sound source, and an inactive
 * Woosh prefab with a parent transform for the pool. It then starts a tracker session, fills the
 * pool with three wooshes and hands out four. Frames of 0.2 s run, printing the heights of the
 * active wooshes, until none is active. A collision, a registered gameplay and a quit finish the
 * run.
 */
#:project ../src/Assembly-CSharp.csproj
// Example start: plays the Unity player and the scene on the engine stand-in; its argument is the
// tracking URL.
using UnityEngine;

Tracker.Instance.Url = args[0];
new GameObject("Main Camera").AddComponent<Camera>();
AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
audio.WooshSound = audio.gameObject.AddComponent<AudioSource>();
Transform pool = WooshPool.WooshParent = new GameObject("Wooshes").transform;
WooshPool.WooshObject = new GameObject("Woosh");
Woosh woosh = WooshPool.WooshObject.AddComponent<Woosh>();
WooshPool.WooshObject.SetActiveRecursively(false);

DateTime start = DateTime.Now;
Tracker.Instance.StartSession();
WooshPool.FillWooshes(3);
Console.WriteLine("StartSession; FillWooshes(3): pool size " + pool.childCount);
for (int i = 1; i <= 4; i++) {
    // Each woosh taken from the pool is placed one unit lower than the last, at heights -1 down to
    // -4.
    WooshPool.GetWoosh().transform.position = new Vector3 { y = -i };
}
Console.WriteLine("GetWoosh() 4 times: pool size " + pool.childCount);
string[] heights;
do {
    heights = Enumerable.Range(0, pool.childCount).Select(pool.GetChild).Where(t => t.gameObject.active).Select(t => t.position.y + "").ToArray();
    Console.WriteLine("Frame: wooshes active at [" + string.Join(", ", heights) + "]");
    Application.Frame(0.2f);
} while (heights.Length > 0);
woosh.OnCollideWithCharacter();
Console.WriteLine("OnCollideWithCharacter: woosh sound played: " + audio.WooshSound.isPlaying);
Tracker.Instance.RegisterGameplay(start, DateTime.Now, 120, "hole", 1);
Console.WriteLine("RegisterGameplay; game over; Quit");
Thread.Sleep(500);
// Frame resumes a coroutine only once its WWW is done, so the sleep first gives outstanding
// requests time to finish.
Application.Frame(0.5f);
Application.Quit();
