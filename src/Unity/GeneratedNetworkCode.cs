/*
 * Read and write function pairs for structs sent over the network. Each stream holds only values,
 * not field names, so every reader must take its fields in exactly the order its writer wrote
 * them. Changing a struct's fields means changing both halves together. MissileInfo and FireInfo
 * reuse the DamageInfo and PosRo functions for their nested values.
 */
using UnityEngine.Networking;
using MP;
using MP.Util;
using FENLEVIA.Util;
namespace Unity
{
    public class GeneratedNetworkCode
    {
       /// <summary>
       /// Three floats in a fixed order: red timer, blue timer, elapsed.
       /// </summary>
       public static MP.Referee.GoatGameReferee.GameData _ReadGameData_GoatGameReferee(UnityEngine.Networking.NetworkReader reader)
        {
            return new MP.Referee.GoatGameReferee.GameData() {
                redTimer = reader.ReadSingle(), 
                bluTimer = reader.ReadSingle(),
                elapsed = reader.ReadSingle()
            };
        }
        
        public static void _WriteGameData_GoatGameReferee(UnityEngine.Networking.NetworkWriter writer, MP.Referee.GoatGameReferee.GameData value)
        {
            writer.Write(value.redTimer);
            writer.Write(value.bluTimer);
            writer.Write(value.elapsed);
        }
        /// <summary>
        /// damage travels as a packed uint, and the casts keep negatives intact: -1 becomes
        /// 4294967295 on the wire and comes back as -1, using the packed encoding's longest form.
        /// </summary>
        public static DamageInfo _ReadDamageInfo_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new DamageInfo() {
                damage = (int)reader.ReadPackedUInt32(), 
                damagerNinstID = reader.ReadNetworkId()
            };
        }
        public static void _WriteDamageInfo_None(UnityEngine.Networking.NetworkWriter writer, DamageInfo value)
        {
            writer.WritePackedUInt32((uint)value.damage);
            writer.Write(value.damagerNinstID);
        }

        /// <summary>
        /// forward is sent alongside the rotation, so a PosRo costs ten floats: 3 + 3 + 4.
        /// </summary>
        public static  PosRo _ReadPosRo_None(UnityEngine.Networking.NetworkReader reader) {
            return new PosRo() {
                pos = reader.ReadVector3(),
                forward = reader.ReadVector3(),
                ro = reader.ReadQuaternion()
            };
        }
        public static void _WritePosRo_None(UnityEngine.Networking.NetworkWriter writer, PosRo value)
        {
            writer.Write(value.pos);
            writer.Write(value.forward);
            writer.Write(value.ro);
        }
        /// <summary>
        /// Order: damage info, origin camera pose, target point, target id.
        /// </summary>
        public static void _WriteMissileInfo_Missile(UnityEngine.Networking.NetworkWriter writer, MP.Missile.MissileInfo value)
        {
            _WriteDamageInfo_None(writer, value.damageInfo);
            _WritePosRo_None(writer, value.originCamPR);
            writer.Write(value.targetPos);
            writer.Write(value.targetID);
        }
        public static MP.Missile.MissileInfo _ReadMissileInfo_Missile(UnityEngine.Networking.NetworkReader reader)
        {
            return new MP.Missile.MissileInfo() {
                damageInfo = _ReadDamageInfo_None(reader),
                originCamPR = _ReadPosRo_None(reader),
                targetPos = reader.ReadVector3(),
                targetID = reader.ReadNetworkId()
            };
        }

        /// <summary>
        /// Order: launch pose, camera pose, target point, car id, target id, which mirrors the
        /// writer below.
        /// </summary>
        public static MP.MPCarController.FireInfo _ReadFireInfo_MPCarController(UnityEngine.Networking.NetworkReader reader)
        {
            return new MP.MPCarController.FireInfo() {
                launchPoint = _ReadPosRo_None(reader),
                camPosRo = _ReadPosRo_None(reader),
                targetPos = reader.ReadVector3(),
                carNetId = reader.ReadNetworkId(),
                targetID = reader.ReadNetworkId()
            };
        }
        public static void _WriteFireInfo_MPCarController(UnityEngine.Networking.NetworkWriter writer, MP.MPCarController.FireInfo value)
        {
            _WritePosRo_None(writer, value.launchPoint);
            _WritePosRo_None(writer, value.camPosRo);
            writer.Write(value.targetPos);
            writer.Write(value.carNetId);
            writer.Write(value.targetID);
        }
        /// <summary>
        /// team uses the same packed uint round trip as damage, while the two enums go as plain
        /// 32-bit ints.
        /// </summary>
        public static LoadOutInfo _ReadLoadOutInfo_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new LoadOutInfo() {
                name = reader.ReadString(),
                team = (int)reader.ReadPackedUInt32(),
                avatar = (LoadOut.AvatarE)reader.ReadInt32(),
                vehicle = (LoadOut.VehicleE)reader.ReadInt32()
            };
        }
        public static void _WriteLoadOutInfo_None(UnityEngine.Networking.NetworkWriter writer, LoadOutInfo value)
        {
            writer.Write(value.name);
            writer.WritePackedUInt32((uint)value.team);
            writer.Write((int)value.avatar);
            writer.Write((int)value.vehicle);
        }

        /// <summary>
        /// One string, written and read as is.
        /// </summary>
        public static Announcement _ReadAnnouncement_None(UnityEngine.Networking.NetworkReader reader)
        {
            return new Announcement() {
                text = reader.ReadString()
            };
        }
        public static void _WriteAnnouncement_None(UnityEngine.Networking.NetworkWriter writer, Announcement value)
        {
            writer.Write(value.text);
        }
    }
}
