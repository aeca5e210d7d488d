// The start: builds the main scene, then runs one frame per line of standard input and prints what a
// player would see change. A line holds the keys and mouse buttons held that frame ("W A", "Mouse0",
// empty for none), or "click <button object>" or "type <text>" (into the shown input field).
using System;
using System.Collections.Generic;
using System.Linq;
using MP;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Object names from BuildUI. GameObject.Find returns only active objects, so an inactive panel
    /// and a missing one both read as hidden.
    /// </summary>
    static readonly string[] Panels = { "MainUI", "LoadOutUI", "NameInput", "AvatarSelect", "VehicleSelect", "PausePanel", "WinPanel", "DebugLog" };

    public static void Main()
    {
        MainScene.Build();
        var shown = new Dictionary<string, string>();
        string line;
        // Frames count from 1, and the loop ends when standard input runs out.
        for (int frame = 1; (line = Console.ReadLine()) != null; frame++)
        {
            line = line.Trim();
            var keys = new List<KeyCode>();
            if (line.StartsWith("click "))
            {
                // The six characters of "click " are cut off. FindObjectsOfType skips inactive
                // objects, so a button on an inactive panel is reported as not shown.
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == line.Substring(6).Trim());
                if (button) button.onClick.Invoke(); else Console.WriteLine("no button shown named " + line.Substring(6));
            }
            else if (line.StartsWith("type "))
            {
                var field = UnityEngine.Object.FindObjectOfType<InputField>();
                // The text after "type " is kept as it is, inner spaces included. Its trailing
                // spaces are gone because the line was trimmed.
                if (field) field.text = line.Substring(5); else Console.WriteLine("no input field shown");
            }
            else
            {
                foreach (var word in line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Parsing ignores case, so "w" gives KeyCode.W.
                    if (Enum.TryParse(word, true, out KeyCode key)) keys.Add(key); else Console.WriteLine("no key named " + word);
                }
            }
            // A click or type line leaves keys empty, so that frame runs with nothing held.
            EngineHost.Hold(keys.ToArray());
            EngineHost.Frame();
            foreach (var item in Snapshot())
            {
                // shown keeps the last value printed for each key, so only new or changed values
                // print. A cursor that stays "Locked, hidden" prints once.
                if (shown.TryGetValue(item.Key, out var before) && before == item.Value) continue;
                shown[item.Key] = item.Value;
                Console.WriteLine("frame " + frame + ": " + item.Key + ": " + item.Value);
            }
        }
    }

    static IEnumerable<KeyValuePair<string, string>> Snapshot()
    {
        var s = new List<KeyValuePair<string, string>>();
        Action<string, object> add = (k, v) => s.Add(new KeyValuePair<string, string>(k, v.ToString()));
        add("network", NetworkServer.active && NetworkClient.active ? "host" : NetworkServer.active ? "server" : NetworkClient.active ? "client" : "not connected");
        add("cursor", Cursor.lockState + (Cursor.visible ? ", shown" : ", hidden"));
        foreach (var panel in Panels)
        {
            var go = GameObject.Find(panel);
            add("panel " + panel, go ? "shown" : "hidden");
        }
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
            add("text " + text.name, text.text.Replace("\n", " | "));
        foreach (var car in UnityEngine.Object.FindObjectsOfType<MPCarController>())
        {
            var id = "car " + car.netId;
            add(id + " pose", car.transform.position + " facing " + car.transform.rotation.eulerAngles);
            add(id + " team", car.team);
            var wheels = car.GetComponentsInChildren<WheelCollider>();
            add(id + " wheels", "torque " + string.Join(" ", wheels.Select(w => w.motorTorque)) + "; steer "
                + string.Join(" ", wheels.Select(w => w.steerAngle)) + "; brake " + string.Join(" ", wheels.Select(w => w.brakeTorque)));
            var weapon = car.GetComponent<Arsenal>().GetDeployed();
            // GetDeployed returns null when no weapon is deployed or the deployed one is
            // unavailable, and that prints as none.
            add(id + " weapon", weapon ? weapon.name + ", ammo " + weapon.ammo : "none");
            add(id + " hit points", car.GetComponent<Health>().hitPoints + ", coins " + car.GetCoinCount());
        }
        // FindObjectsOfType<Missile> also returns subclasses, so Mushroom and LanceMissile
        // projectiles are counted too.
        add("missiles in flight", UnityEngine.Object.FindObjectsOfType<Missile>().Length);
        if (Application.quitRequested) add("application", "quit");
        return s;
    }
}
