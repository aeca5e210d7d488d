/*
 * Chooses a team for a joining car by counting every other car's team, skipping the requester's
 * own netId, and picking the smaller side. A tie gives Blue, and canSwitch is true only when the
 * sides are equal. Cars not on Red count as Blue: with 2 Red and 1 Blue, the result is Blue.
 */
using UnityEngine;
using UnityEngine.Networking;
using MP;
using MP.Util;

public class TeamAssignmentService : NetworkBehaviour {

    public int GetAssignment(NetworkInstanceId forNetID, out bool canSwitch) {
        MPCarController[] cars = GameObject.FindObjectsOfType<MPCarController>();
        //overkill, but hey
        int numRed = 0, numBlue = 0;
        foreach (var c in cars) {
            if (c.netId == forNetID) {
                continue;
            }
            if (c.team == Team.Red) {
                numRed++;
            }
            else {
                numBlue++;
            }
        }

        //CARS HAVE NOT SET THEIR TEAMS YET
        Team found = (numBlue > numRed) ? Team.Red : Team.Blue;

        DebugHUD.Debugg("For nID: " + forNetID + " Red: " + numRed + " blue: " + numBlue + " so: " + found);
        canSwitch = (numBlue == numRed);
        return (int)found;
    }
}
