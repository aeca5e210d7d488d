/*
 * Team and game mode enums, plus an announcement carrying one text string.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace MP
{
    public enum Team
    {
        Red, Blue, None
    }
    public enum GameMode
    {
        CaptureTheFlag, Soccer, Goat
    }

    public struct Announcement
    {
        public string text;
    }
}
