/*
 * Every 0.2 seconds, casts 40 units forward against the Ground layer. On a hit, it turns a step
 * toward a point 2 units off the wall along its normal. Otherwise it eases back to the local
 * rotation captured at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ChinUpRotate : MonoBehaviour {
    /// <summary>
    /// This script will help players keep their head up when a wall is in front of their heads
    /// </summary>

    public float targetXRoDegrees = 0f;
    RaycastHit hit;
    Quaternion bRo;
    Vector3 eul, cur_Euler;

    void Start()
    {
        bRo = transform.localRotation;
        StartCoroutine(KeepChinUp());
    }

    IEnumerator KeepChinUp()
    {
        for (; ; )
        {
            eul = transform.parent.rotation.eulerAngles;
            cur_Euler = transform.localRotation.eulerAngles;
            if (Physics.Raycast(this.transform.position, this.transform.forward, out hit, 40, LayerMask.GetMask("Ground")))
            {
                Vector3 v = hit.point + hit.normal * 2;
                Vector3 target = v - transform.position;
                // Each step covers 5% of the remaining angle, so the turn is gradual.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target), 0.05f);
            }
            else
            {
                transform.localRotation = Quaternion.Slerp(transform.localRotation, bRo, 0.05f);
            }
            yield return new WaitForSeconds(.2f);
        }
    }
}
