using UnityEngine;

/// <summary>
/// The lap race's referee: the first car to finish wins.
/// </summary>
public class Referee : MonoBehaviour
{
    private bool someoneWon;

    public bool SeeIfYouWon()
    {
        if (someoneWon)
        {
            return false;
        }
        someoneWon = true;
        return true;
    }
}
