/*
 * Tracks one racer's next checkpoint and completed laps. Entering the current target checkpoint
 * moves the index forward and wraps it, and each entry on the last checkpoint counts a lap.
 * Reaching totalLapsToFinish asks the Referee for the result and writes win or lose text on this
 * and other LapProgress instances.
 */
using UnityEngine;
using UnityEngine.UI;

public class LapProgress : MonoBehaviour
{
    public Collider[] checkpoints;
    public int totalLapsToFinish = 1;
    private int whichCheckPoint;
    private int lapsSoFar;
    public Text winText;
    public void Reset()
    {
        whichCheckPoint = 0;
        lapsSoFar = 0;
        winText.text = string.Empty;
    }
    void Start()
    {
        Reset();
    }
    public Collider GetTarget()
    {
        // The modulo in OnTriggerEnter keeps whichCheckPoint inside the array, but checkpoints
        // must hold at least one collider.
        return checkpoints[whichCheckPoint];
    }
    bool IAmOnTheLastCheckpoint()
    {
        return whichCheckPoint == (checkpoints.Length - 1);
    }
    bool IsTargetCheckpoint(Collider someCollider)
    {
        return someCollider == GetTarget();
    }

    private void BeDoneWithRace()
    {
        // On a win, every other LapProgress in the scene is told it lost.
        bool won = FindObjectOfType<Referee>().SeeIfYouWon();
        if (won)
        {
            winText.text = "You Won!";
            var allLaps = FindObjectsOfType<LapProgress>();
            foreach(var lap in allLaps)
            {
                if(lap == this)
                {
                    continue;
                }
                lap.Lose();
            }
        }
        else
        {
            Lose();
        }
        
    }

    internal void Lose()
    {
        winText.text = "You Didn't Win";
    }

    void OnTriggerEnter(Collider other)
    {
        // Checkpoints entered out of order, and any other trigger, are ignored.
        if (IsTargetCheckpoint(other))
        {
            if (IAmOnTheLastCheckpoint()) 
            {
                // With 3 checkpoints and 2 laps, the index runs 0, 1, 2; entering 2 makes
                // lapsSoFar 1 and wraps to 0, and the second entry at 2 makes it 2 and ends the
                // race.
                lapsSoFar++;
                if(lapsSoFar == totalLapsToFinish)
                {
                    BeDoneWithRace();
                    // Returning here skips the advance, so whichCheckPoint stays on the last
                    // checkpoint.
                    return;
                }
            }
            whichCheckPoint++;
            whichCheckPoint = whichCheckPoint % checkpoints.Length;
        }
    }
}
