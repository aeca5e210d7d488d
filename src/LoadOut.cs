/*
 * LoadOutInfo bundles a player's name, team number, avatar and vehicle, and reads the team as an
 * MP.Team. LoadOut keeps the player name in PlayerPrefs and defines the avatar and vehicle
 * choices.
 */
using UnityEngine;
using UnityEngine.Events;
public struct LoadOutInfo
{
    public string name;
    public int team;
    public LoadOut.AvatarE avatar;
    public LoadOut.VehicleE vehicle;

    public MP.Team GetTeam()
    {
        return (MP.Team)team;
    }
    public override string ToString()
    {
        return string.Format("LOI: {0} | {1} ({2}) {3}", name, GetTeam(), (int)GetTeam(), avatar);
    }
}
public class LoadOutEvent : UnityEvent<LoadOutInfo>
{

}
public class LoadOut
{
    public string name
    {
        get
        {
            // On the first read a name "hello" plus a number from 0 to 999 is generated and saved,
            // so later reads return the same name.
            if (!PlayerPrefs.HasKey("NAME"))
            {
                PlayerPrefs.SetString("NAME", string.Format("hello{0}", Random.Range(0, 1000)));
            }
            return PlayerPrefs.GetString("NAME");
        }
        // Null or empty values are ignored, which keeps the stored name.
        set { if (!string.IsNullOrEmpty(value)) PlayerPrefs.SetString("NAME", value); }
    }
    public enum AvatarE
    {
        StealthAssassin = 0,
        Golf,
        Baxter,
        /// <summary>
        /// NumAvatars equals the count of the values before it, 3.
        /// </summary>
        NumAvatars
    }
    public enum VehicleE
    {
        BoxJeep = 0,
        Convertiblah,
        /// <summary>
        /// NumVehicles equals the count of the values before it, 2.
        /// </summary>
        NumVehicles,
    }
}
