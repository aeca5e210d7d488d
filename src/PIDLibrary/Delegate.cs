/*
 * Delegate types for reading and for writing one double value.
 */
using UnityEngine.Networking;
namespace PIDLibrary
{

    public delegate double GetDouble();
    public delegate void SetDouble(double value);
}
