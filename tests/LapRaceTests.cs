/*
 * Sets up a bare race in which each car has a LapProgress, all cars share three checkpoint
 * colliders, and two laps win. It feeds the checkpoint triggers by hand. Race resets the engine,
 * adds a Referee and runs one frame so the components start. Pass sends OnTriggerEnter in the
 * given order.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LapRaceTests
{
    Collider[] checkpoints;

    LapProgress[] Race(int cars)
    {
        EngineHost.Reset();
        new GameObject("Referee").AddComponent<Referee>();
        checkpoints = new Collider[3];
        for (int i = 0; i < 3; i++) checkpoints[i] = new GameObject("Checkpoint" + i).AddComponent<BoxCollider>();
        var laps = new LapProgress[cars];
        for (int i = 0; i < cars; i++)
        {
            var car = new GameObject("Car" + i);
            laps[i] = car.AddComponent<LapProgress>();
            laps[i].checkpoints = checkpoints;
            laps[i].totalLapsToFinish = 2;
            laps[i].winText = car.AddComponent<Text>();
        }
        EngineHost.Frame();
        return laps;
    }

    void Pass(LapProgress car, params int[] order)
    {
        foreach (var i in order) car.SendMessage("OnTriggerEnter", checkpoints[i]);
    }

    [Fact]
    public void TwoCarRaceToItsTexts()
    {
        var cars = Race(2);
        // Two laps take six checkpoints in order, so after five the text is still empty.
        Pass(cars[0], 0, 1, 2, 0, 1);
        Assert.Equal("", cars[0].winText.text);
        Pass(cars[0], 2);
        Assert.Equal(("You Won!", "You Didn't Win"), (cars[0].winText.text, cars[1].winText.text));
        Pass(cars[1], 0, 1, 2, 0, 1, 2);
        Pass(cars[0], 2, 0, 1, 2);
        // Later finishes change neither text, so the first winner stands.
        Assert.Equal(("You Won!", "You Didn't Win"), (cars[0].winText.text, cars[1].winText.text));

        cars[0].Reset();
        Assert.Equal("", cars[0].winText.text);
        Pass(cars[0], 0, 1, 2, 0, 1, 2);
        // After Reset, car 0 can finish again, but with the win already taken it gets the losing
        // text.
        Assert.Equal("You Didn't Win", cars[0].winText.text);
    }

    [Fact]
    public void OutOfOrderCheckpointDoesNotCount()
    {
        var car = Race(1)[0];
        // Only 0,1,2,0,1 count here: the leading 1 and 2, the 2,0 after the first 0, and the final
        // 0 are out of turn. The next 2 then ends lap two.
        Pass(car, 1, 2, 0, 2, 0, 1, 2, 0, 1, 0);
        Assert.Equal("", car.winText.text);
        Pass(car, 2);
        Assert.Equal("You Won!", car.winText.text);
    }
}
