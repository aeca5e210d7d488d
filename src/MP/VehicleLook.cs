/*
 * Exposes a vehicle model's serialized parts: the avatar mount, wheel meshes, booster particles,
 * body collider and bumper colliders. It also applies team colours and seats a rider.
 * SetTeamSpecific uses the red material for Team.Red and the blue one for any other team.
 * PlaceAvatar snaps a transform to the mount's pose and parents it there so it moves with the
 * vehicle.
 */
using System;
using UnityEngine;

namespace MP
{
    public class VehicleLook : MonoBehaviour
    {
        [SerializeField]
        private Transform avatarParent;
        [SerializeField]
        private GameObject[] wheelMeshes;
        public Transform GetAvatarParent() { return avatarParent; }
        public GameObject[] GetWheelMeshes() { return wheelMeshes; }
        public ParticleSystem[] GetBoosterParticles() { return boosterParticles; }
        public Collider GetBodyCollider() { return bodyCollider; }
        public Collider GetFrontBumper() { return frontBumperCollider; }
        public Collider GetBackBumper() { return backBumperCollider; }

        [SerializeField]
        private Renderer carBodyRenderer;
        [SerializeField]
        private ParticleSystem[] boosterParticles;
        [SerializeField]
        private TeamSettings redSettings;
        [SerializeField]
        private TeamSettings blueSettings;

        [SerializeField]
        private Collider bodyCollider;
        [SerializeField]
        private Collider frontBumperCollider;
        [SerializeField]
        private Collider backBumperCollider;


        [Serializable]
        private struct TeamSettings
        {
            public Material carBodyMaterial;
        }

        public void SetTeamSpecific(Team team)
        {
            TeamSettings t = team == Team.Red ? redSettings : blueSettings;
            // Assigning Renderer.material gives this renderer its own material instance.
            carBodyRenderer.material = t.carBodyMaterial;
        }


        public void PlaceAvatar(Transform avI)
        {
            avI.position = avatarParent.position;
            avI.rotation = avatarParent.rotation;

            // The pose is set before parenting, and SetParent keeps the world pose by default, so
            // the avatar ends up exactly at the mount.
            avI.SetParent(avatarParent);
        }


    }
}
