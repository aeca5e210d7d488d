/*
 * Coroutines that show the result panel with a message for four seconds, then hide it and call the
 * completion callback. Callers must run them with StartCoroutine, and the callback comes only
 * after the wait. Start hides the panel so it stays hidden until one of them runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MP;
public class WinSequence : MonoBehaviour {

    [SerializeField]
    private RectTransform winPanel;

    [SerializeField]
    private Text winText;

    public void Start()
    {
        winPanel.gameObject.SetActive(false);
    }

    public IEnumerator DoWinSequence(Team team, Action Completed)
    {
        winPanel.gameObject.SetActive(true);
        // Team.None reads Nobody won, Red reads Red team wins, and any other team reads Blue team
        // wins.
        winText.text = team == Team.None ? "Nobody won": (team == Team.Red ? "Red" : "Blue") + " team wins";
        // Team.None also gets blue text, because only Red is tested.
        winText.color = (team == Team.Red ? Color.red : Color.blue);
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the panel stays up and
        // Completed is not called.
        yield return new WaitForSeconds(4);
        winPanel.gameObject.SetActive(false);
        Completed();
    }
    public IEnumerator ScoredSequence(Team team, Action Completed)
    {
        winPanel.gameObject.SetActive(true);
        winText.text = "GOAL";
        // Any team other than Red gets blue.
        winText.color = (team == Team.Red ? Color.red : Color.blue);
        yield return new WaitForSeconds(4);
        winPanel.gameObject.SetActive(false);
        Completed();
    }
}
