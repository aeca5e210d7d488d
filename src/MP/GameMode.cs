/*
 * Two internal enums: which wheels are driven, and the speed unit.
 */
using UnityEngine;
using UnityEngine.Networking;
namespace MP
{
    enum CarDriveType
    {
        FrontWheelDrive,
        RearWheelDrive,
        FourWheelDrive
    }
    enum SpeedType
    {
        MPH,
        KPH
    }
}
