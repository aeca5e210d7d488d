/*
 * Hands out spawn points in round-robin order, starting after the last one given. Next returns the
 * first free point, or a point already held by the object with the given netId. When every point
 * is held by other objects, Next clones the point at the current index, places the clone 15 units
 * higher and adds it to the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SpawnPointService : NetworkBehaviour
{
    private int index;

    private List<SpawnPoint> points = new List<SpawnPoint>();

    // Use this for initialization
    void Start()
    {
        if (points == null || points.Count == 0)
        {
            SpawnPoint[] ps = FindObjectsOfType<SpawnPoint>();
            points = new List<SpawnPoint>(ps);
        }
    }

    public SpawnPoint Next(NetworkInstanceId nID)
    {
        SpawnPoint sp;
        // With 3 points and index 4, the loop checks i = 4, 5 and 6, which are points 1, 2 and 0.
        for (int i = index; i < index + points.Count; i++)
        {
            sp = points[i % points.Count];
            Transform occ = sp.GetOccupant();
            if (occ == null)
            {
                index = i + 1;
                return sp;
            }

            NetworkBehaviour nb = occ.GetComponent<NetworkBehaviour>();

            if (nb && nb.netId == nID)
            {
                index = i + 1;
                return sp; // its me
            }
        }

        //all spawnpoints are taken, so a copy is placed above the next one
        sp = points[index % points.Count];
        var dup = Instantiate(sp);
        dup.transform.position = sp.transform.position + Vector3.up * 15;
        points.Add(dup);


        return dup;
    }

}
