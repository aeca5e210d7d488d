// The tests' host: what the Unity editor and player would do around the game's code.
using System.Linq;
using System.Reflection;
using MP;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Host
{
    public static void Click(string button)
    {
        Object.FindObjectsOfType<Button>().Single(b => b.name == button).onClick.Invoke();
        EngineHost.Frame();
    }

    /// <summary>Holds the keys for the given number of frames, then lets go for one.</summary>
    public static void Press(int frames, params KeyCode[] keys)
    {
        EngineHost.Hold(keys);
        EngineHost.Frame(frames);
        EngineHost.Hold();
        EngineHost.Frame();
    }

    /// <summary>Delivers a network message (a ClientRpc or Command) to a copy, as the network would.</summary>
    public static void Deliver(object target, string method, params object[] args)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
    }

    /// <summary>The main scene, hosted, with the local car through the load-out (name, next, next, next).</summary>
    public static MPCarController JoinedCar(out MainScene scene, string name = "Ada")
    {
        scene = MainScene.Build();
        Press(1, KeyCode.H);
        EngineHost.Frame(2);
        Object.FindObjectOfType<InputField>().text = name;
        Click("Next");
        Click("Next");
        Click("Next");
        return Object.FindObjectsOfType<MPCarController>().Single(c => c.hasAuthority);
    }
}
