/*
 * Two plain value structs: a connection flag and an integer winner field.
 */
using UnityEngine.Networking;

public struct MNetStatus
{
    public bool Connected;
}

public struct WinData
{
    public int whoWon;
}
