/*
 * Moves pooled woosh objects upward each frame at the shared obstacle speed and hands them back to
 * the pool once they pass above the main camera. The pool keeps every instance as a child of
 * WooshParent, where an inactive child counts as free. WooshObject and WooshParent must be
 * assigned before any pool call.
 */
using UnityEngine;

public class Woosh : MonoBehaviour {

    private Transform localTransform;

    private Transform cameraTransform;

    void Start() {
        this.localTransform = transform;
        this.cameraTransform = Camera.main.transform;
    }

    void Update() {
        Vector3 position = this.localTransform.position;
        position.y += Time.deltaTime * ObstacleFactory.GlobalSpeed;
        if (position.y > this.cameraTransform.position.y) {
            // Once deactivated, the object stops getting Update calls, while the new position
            // below is still written.
            WooshPool.ReleaseWoosh(this.gameObject);
        }
        this.localTransform.position = position;
    }

    /// <summary>
    /// This function is called when the collider meets a character object.
    /// </summary>
    public void OnCollideWithCharacter() {
        AudioManager.GetAudioManager().PlayWooshSound();
    } // OnCollideWithCharacter()

}
public static class WooshPool {

    public static Transform WooshParent;

    public static GameObject WooshObject;

    public static void FillWooshes(int number) {
        for (int i = 0; i < number; i++) {
            GameObject instance = (GameObject)Object.Instantiate(WooshObject);
            instance.SetActiveRecursively(false);
            instance.transform.parent = WooshParent;
            instance.name = WooshParent.name;
        }
    }

    public static GameObject GetWoosh() {
        for (int i = 0; i < WooshParent.childCount; i++) {
            GameObject child = WooshParent.GetChild(i).gameObject;
            // The first inactive child found is handed out as free.
            if (!child.active) {
                child.SetActiveRecursively(true);
                return child;
            }
        }
        // When every child is busy, five new inactive children are added, so the recursive call
        // finds a free one.
        FillWooshes(5);
        return GetWoosh();
    }

    public static void ReleaseWoosh(GameObject woosh) {
        woosh.SetActiveRecursively(false);
    }

    /// <summary>
    /// Deactivates every child, including ones still in use, which returns all of them to the pool.
    /// </summary>
    public static void Reset() {
        for (int i = 0; i < WooshParent.childCount; i++) {
            GameObject child = WooshParent.GetChild(i).gameObject;
            ReleaseWoosh(child);
        }
    }

}
