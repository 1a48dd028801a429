/*
 * Reports device, session and gameplay data to a remote HTTP endpoint through one persistent
 * component that is created on first access. Every request appends the device's unique identifier
 * and sends the data as a GET query string under controller and method path segments. StartSession
 * and RegisterGameplay send their requests in a coroutine without waiting. EndSession runs again
 * on application quit and waits for its response before returning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class Tracker : MonoBehaviour {

    private static Tracker _tracker;
    public string Url = "http://www.tracking.example/API/v0.1/";

    public static Tracker Instance {
        get {
            // AddComponent runs Awake at once, which stores the new component in _tracker, so the
            // getter returns it on this same call.
            if (_tracker == null) {
                GameObject go = new GameObject("Tracker");
                go.AddComponent<Tracker>();
            }
            return _tracker;
        }
    }

    /// <summary>
    /// The "s" format gives the local time as a sortable year-month-day'T'hour:minute:second text.
    /// </summary>
    private string mysqlDatetime {
        get {
            return DateTime.Now.ToString("s");
        }
    }

    private void Awake() {
        _tracker = this;
        // Keeping the component across scene loads lets OnApplicationQuit reach it and send the
        // end-of-session request.
        DontDestroyOnLoad(this);
    }

    private void OnApplicationQuit() {
        EndSession();
    }

    public void StartSession() {
        Hashtable args = new Hashtable();
        args.Add("generation", iPhoneSettings.generation.ToString());
        args.Add("internet_connection", Application.internetReachability.ToString());
        args.Add("model", SystemInfo.deviceModel);
        args.Add("system_name", SystemInfo.deviceName);
        args.Add("system_version", SystemInfo.operatingSystem);
        args.Add("creation_time", mysqlDatetime);
        args.Add("software_version", Config.Version);
        makeRequest("Device", "registerdevice", args);
        // The same table is reused, so device_id from the first request must be cleared, or the
        // second makeRequest's Add would throw on a duplicate key.
        args.Clear();
        args.Add("start_datetime", mysqlDatetime);
        makeRequest("Session", "startsession", args);
    }

    public void EndSession() {
        Hashtable args = new Hashtable();
        args.Add("end_datetime", mysqlDatetime);
        args.Add("is_crashed", bool.FalseString);
        // The immediate variant is used because coroutines get no further frames once the
        // application is quitting.
        makeRequestImmediate("Session", "endsession", args);
    }

    public void RegisterGameplay(DateTime startDatetime, DateTime endDatetime, int score, string gameover_scenario, int difficulty) {
        Hashtable args = new Hashtable();
        args.Add("start_datetime", startDatetime.ToString("s"));
        args.Add("end_datetime", endDatetime.ToString("s"));
        args.Add("score", score);
        args.Add("gameover_scenario", gameover_scenario);
        args.Add("difficulty", difficulty);
        makeRequest("Gameplay", "registergameplay", args);
    }

    private void makeRequest(string controller, string method, Hashtable args) {
        // Hashtable.Add throws if the caller already supplied a device_id key.
        args.Add("device_id", SystemInfo.deviceUniqueIdentifier);
        string url = Url + controller + "/" + method + "/" + getArgs(args);
        StartCoroutine(doRequest(url));
    }

    private void makeRequestImmediate(string controller, string method, Hashtable args) {
        args.Add("device_id", SystemInfo.deviceUniqueIdentifier);
        string url = Url + controller + "/" + method + "/" + getArgs(args);
        WWW www = new WWW(url);
        // Spins on the calling thread until the response arrives, so the call returns only after
        // the request finishes.
        while (!www.isDone) {
        }
    }

    private IEnumerator doRequest(string url) {
        WWW webReq = new WWW(url);
        yield return webReq;
    }

    private string getArgs(Hashtable args) {
        StringBuilder result = new StringBuilder("?");
        foreach (string key in args.Keys) {
            string val = args[key].ToString();
            // Each pair keeps a trailing "&", so {score: 5} gives "?score=5&", and pairs come in
            // the table's own key order.
            result.Append(string.Format("{0}={1}&", key, WWW.EscapeURL(val)));
        }
        return result.ToString();
    }
}
