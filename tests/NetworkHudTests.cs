/*
 * Drives the network HUD with the H and X keys and checks hosting: status events, server and
 * client activity, GUI and main-UI visibility, and the one spawned car and its removal. It also
 * checks that the pause menu's quit stops a running host and, once the network manager is
 * destroyed, asks the application to quit.
 */
using System.Linq;
using MP.UI;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkHudTests
{
    [Fact]
    public void HostStartsSpawnsTheCarAndStops()
    {
        var scene = MainScene.Build();
        var hud = scene.manager.GetComponent<MNetworkManagerHud>();
        bool? connected = null;
        scene.manager.OnMNetStatusChanged.AddListener(s => connected = s.Connected);
        EngineHost.Frame();
        Assert.True(hud.showGUI);
        Assert.False(scene.mainUI.activeSelf);

        Host.Press(1, KeyCode.H);
        Assert.True(connected);
        Assert.True(NetworkServer.active && NetworkClient.active);
        Assert.False(hud.showGUI);
        Assert.True(scene.mainUI.activeSelf);
        var car = Object.FindObjectsOfType<MP.MPCarController>().Single();
        Assert.True(car.hasAuthority);

        Host.Press(1, KeyCode.H);
        // A second H while already hosting spawns no second car.
        Assert.Single(Object.FindObjectsOfType<MP.MPCarController>());

        Host.Press(1, KeyCode.X);
        Assert.False(connected);
        Assert.False(NetworkServer.active || NetworkClient.active);
        Assert.True(hud.showGUI);
        Assert.False(scene.mainUI.activeSelf);
        // Unity's bool conversion is false for a destroyed object, so this shows the car was
        // destroyed on stop.
        Assert.False(car);
    }

    [Fact]
    public void QuitTheGameDisconnectsOrQuits()
    {
        var scene = MainScene.Build();
        Host.Press(1, KeyCode.H);
        Object.FindObjectOfType<GKPauseMenu>().QuitTheGame();
        Assert.False(NetworkServer.active);
        // With a host running, quitting stops the host instead of quitting the application.
        Assert.False(Application.quitRequested);

        Object.Destroy(scene.manager.gameObject);
        EngineHost.Frame();
        Object.FindObjectOfType<GKPauseMenu>().QuitTheGame();
        Assert.True(Application.quitRequested);
    }
}
