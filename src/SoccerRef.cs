/*
 * Referees a soccer mode. It counts goals per team, shows them in two Text fields and, after each
 * goal, runs either a scored sequence or the final win sequence, whose callback resets the ball to
 * its spawn point. A match ends when a team's score reaches bestOf. Start finds the ball by the
 * "Ball" tag.
 */
using UnityEngine;
using MP;
using MP.Util;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SoccerRef : BaseReferee {

    Rigidbody ball;

    [SerializeField]
    Transform ballSpawnPoint;

    [SerializeField]
    Text redScoreT, blueScoreT;

    int redScore;
    int blueScore;

    [SerializeField]
    int bestOf=2;

    protected override void Start() {
        base.Start();
        ball = GameObject.FindGameObjectWithTag("Ball").GetComponent<Rigidbody>();
    }

    protected override void Reset() {
        base.Reset();
        // Scores are zeroed only after a team has reached bestOf, so the reset that follows an
        // ordinary goal keeps the tally.
        if (redScore == bestOf || blueScore == bestOf) {
            redScore = blueScore = 0;
            redScoreT.text = "" + redScore;
            blueScoreT.text = "" + blueScore;
        }
        RBUtil.Align(ball, ballSpawnPoint);
    }

    protected override void WinAndReset(Team winTeam) {

        bool isItReallyALongWinner = false;
        
        if (winTeam ==Team.Red ) {
            // Increments before comparing: with bestOf 2 and Red on 1, this goal makes 2 and ends
            // the match. Any team other than Red counts as Blue.
            isItReallyALongWinner = (++redScore) == bestOf;
        }
        else {
            isItReallyALongWinner = (++blueScore) == bestOf;
        }

        redScoreT.text = "" + redScore;
        blueScoreT.text = "" + blueScore;
        OnWinSequence.Invoke();

        WinSequence ws =  GameObject.FindObjectOfType<WinSequence>();
        // Reset runs only when the WinSequence coroutine calls this back, after its animation.
        System.Action afterSequence = () => { Reset(); };
        if (isItReallyALongWinner) {
            StartCoroutine( ws.DoWinSequence(winTeam, afterSequence));
        }
        else {
            StartCoroutine(ws.ScoredSequence(winTeam, afterSequence));
        }
    }
}
