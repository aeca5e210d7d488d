/*
 * Networked car on Unity's legacy networking. The server places it at a spawn point, each client
 * copy announces itself to the referee, and the owning client sets up weapons and asks the
 * load-out screen for a team and look. The chosen load-out returns through HandleLoadOut and goes
 * to the server with CmdSetLoadOut, which registers it with the referee; RpcSetLoadOut then
 * applies it on every client. Move turns one input sample into wheel torques, steering, forces and
 * weapon actions. A shot is aimed by MakeFireInfo on the client and becomes a missile in CmdFire
 * on the server, and GetSlowed and Move share m_SlowedUntil.
 */
using FENLEVIA.Util;
using MP.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
namespace MP {
    public partial class MPCarController : NetworkBehaviour 
    {
        /// <summary>
        /// UnityEvent subclass whose listeners receive the car, used by the referee's welcome
        /// event.
        /// </summary>
        public class OnWelcomeToClientSideEvent : UnityEvent<MPCarController> { }

        [SerializeField] private float m_MotorTorque = 400f;
        [SerializeField] private float m_SteerAngle = 25f;
        [SerializeField] private float m_BrakeTorque = 1000f;
        [SerializeField] private float m_JumpImpulse = 5f;
        [SerializeField] private float m_BoostAcceleration = 20f;
        /// <summary>
        /// Scales motor torque while Time.time is before m_SlowedUntil, so full accel gives 400 *
        /// 0.5 = 200 instead of 400.
        /// </summary>
        [SerializeField] private float m_SlowedTorqueFactor = 0.5f;

        public Team team;
        public bool isInWater;
        public bool isOnMagicCarpet;
        /// <summary>
        /// Read by Move only while isOnMagicCarpet is true; its center point sets the car's
        /// position and facing.
        /// </summary>
        public MagicCarpetTrampoline.CarpetPoint magicCarpetMoveTarget;
        public bool isTPSMode;
        /// <summary>
        /// Raised by GetACoin only for coins that are neither weapon items nor ammo packs.
        /// </summary>
        internal int coinCount;

        private WheelCollider[] m_WheelColliders;
        private Rigidbody m_Rigidbody;
        private Arsenal m_Arsenal;
        private MPCamInfo m_CamInfo;
        private VehicleLook m_VehicleLook;
        private LoadOutInfo m_LoadOutInfo;
        /// <summary>
        /// Its name seeds the first load-out request, and HandleLoadOut writes the chosen name back
        /// into it.
        /// </summary>
        private LoadOut m_LoadOut = new LoadOut();
        /// <summary>
        /// Time.time until which torque stays reduced; it starts at 0, so a new car is not slowed.
        /// </summary>
        private float m_SlowedUntil;

        private void Awake()
        {
            // Child order decides which wheels steer, because Move steers only indices 0 and 1.
            m_WheelColliders = GetComponentsInChildren<WheelCollider>();
            m_Rigidbody = GetComponent<Rigidbody>();
            m_Arsenal = GetComponent<Arsenal>();
            m_CamInfo = GetComponent<MPCamInfo>();
        }

        /// <summary>
        /// The server places the new car at the next spawn point, when the scene has that service.
        /// </summary>
        public override void OnStartServer()
        {
            var spawnPoints = FindObjectOfType<SpawnPointService>();
            if (spawnPoints)
            {
                RBUtil.Align(transform, spawnPoints.Next(netId).transform);
            }
        }

        public override void OnStartClient()
        {
            // Every copy on a client, owned or not, passes itself to the referee's event; with no
            // referee in the scene nothing happens.
            var referee = FindObjectOfType<BaseReferee>();
            if (referee)
            {
                referee.OnWelcomeToClientSide.Invoke(this);
            }
        }

        /// <summary>
        /// The owner's car starts its weapons, asks for a team and opens the load-out screen.
        /// </summary>
        public override void OnStartAuthority()
        {
            m_Arsenal.InitWeapons();
            bool canSwitch;
            // canSwitch comes from the assignment service and goes straight to the load-out
            // screen; assigned becomes the requested team index.
            int assigned = FindObjectOfType<TeamAssignmentService>().GetAssignment(netId, out canSwitch);
            var loadOutSequence = FindObjectOfType<LoadOutSequence>();
            // The listener is attached before GetLoadOut, so a callback raised during that call is
            // still caught.
            loadOutSequence.callback.AddListener(HandleLoadOut);
            loadOutSequence.GetLoadOut(new LoadOutInfo { name = m_LoadOut.name, team = assigned }, canSwitch);
        }

        void HandleLoadOut(LoadOutInfo loi)
        {
            // Detaching keeps this handler to one run per request; left attached, it would run
            // again on every later callback of the shared sequence.
            FindObjectOfType<LoadOutSequence>().callback.RemoveListener(HandleLoadOut);
            // An empty name is ignored by the setter, so the saved name is kept.
            m_LoadOut.name = loi.name;
            loi.name = m_LoadOut.name;
            CmdSetLoadOut(loi);
        }

        [Command]
        void CmdSetLoadOut(LoadOutInfo loi)
        {
            // Runs on the server: it registers the car with the referee first, then relays the
            // same load-out to all clients.
            FindObjectOfType<BaseReferee>().RegisterPlayer(netId, loi);
            RpcSetLoadOut(loi);
        }

        [ClientRpc]
        void RpcSetLoadOut(LoadOutInfo loi)
        {
            // Runs on every client, so all copies of the car agree on team, layer and look.
            m_LoadOutInfo = loi;
            team = loi.GetTeam();
            // The team decides the layer, and MakeFireInfo's aim ray skips that layer, so it
            // passes through every car whose team maps to the same layer.
            gameObject.layer = SpecificTeam.LayerForTeam(team);
            GetComponent<TeamLookHelper>().SetLook();
            m_Arsenal.UpdateLook(loi);
        }

        public LoadOutInfo GetLoadOutInfo()
        {
            return m_LoadOutInfo;
        }

        public void SetVehicleLook(VehicleLook look)
        {
            m_VehicleLook = look;
        }

        public void toggleTPSMode()
        {
            isTPSMode = !isTPSMode;
        }

        /// <summary>
        /// A new call replaces the end time rather than adding to it: a 2 s slow at time 10, then a
        /// 1 s slow at 10.5, ends at 11.5.
        /// </summary>
        public void GetSlowed(float seconds)
        {
            m_SlowedUntil = Time.time + seconds;
        }

        public int GetCoinCount()
        {
            return coinCount;
        }

        /// <summary>
        /// A plain coin counts; a weapon item makes its weapon available; an ammo pack fills the
        /// deployed weapon. Then the server tells every copy of the coin it was taken.
        /// </summary>
        public void GetACoin(Coin coin)
        {
            // An as cast yields null for other coin types, so exactly one branch runs and plain
            // coins fall through to the counter.
            var weaponItem = coin as WeaponEnableItem;
            var ammoPack = coin as AmmoCollectCoin;
            if (weaponItem)
            {
                foreach (var weapon in m_Arsenal.GetWeapons())
                {
                    // Every weapon of the matching type is enabled, not just the first one.
                    if (weapon._type == weaponItem.weaponType) weapon.available = true;
                }
            }
            else if (ammoPack)
            {
                var deployed = m_Arsenal.GetDeployed();
                // With no weapon deployed, the pack's ammo is not stored anywhere.
                if (deployed) deployed.AddAmmo(ammoPack.amount);
            }
            else
            {
                coinCount++;
            }
            // Every caller updates its own local state, but only the server sends the acquired RPC
            // to the coin's copies.
            if (isServer)
            {
                coin.RpcGetAcquired();
            }
        }

        /// <summary>
        /// Drives the wheels from the input, jumps, boosts, follows a magic carpet and works the
        /// weapons.
        /// </summary>
        public void Move(MoveInput input)
        {
            // Steering is copied so the carpet can override it without touching the input.
            float steering = input.steering;
            if (isOnMagicCarpet)
            {
                var center = magicCarpetMoveTarget.center;
                // On a carpet, position comes from the carpet point on each call, before wheel
                // torque is set.
                m_Rigidbody.MovePosition(center.position);
                // A zero direction is skipped because LookRotation needs a non-zero vector, so the
                // rotation stays as it was.
                if (center.direction.sqrMagnitude > 0f)
                    m_Rigidbody.MoveRotation(Quaternion.LookRotation(center.direction));
                if (!magicCarpetMoveTarget.isSteeringAllowed) steering = 0f;
            }

            // For example, accel 0.5 gives 0.5 * 400 = 200 torque, or 100 while slowed.
            float torque = input.accel * m_MotorTorque * (Time.time < m_SlowedUntil ? m_SlowedTorqueFactor : 1f);
            for (int i = 0; i < m_WheelColliders.Length; i++)
            {
                m_WheelColliders[i].motorTorque = torque;
                // The handbrake acts on every wheel: handbrake 1 gives 1000 brake torque on each.
                m_WheelColliders[i].brakeTorque = input.handbrake * m_BrakeTorque;
                // Only the first two wheels steer; steering 1 gives 25 degrees.
                if (i < 2) m_WheelColliders[i].steerAngle = steering * m_SteerAngle;
            }

            if (input.jump > 0f)
            {
                // VelocityChange ignores mass, so each call with jump above zero adds 5 units/s
                // upward, and those additions pile up while jump stays set.
                m_Rigidbody.AddForce(Vector3.up * m_JumpImpulse, ForceMode.VelocityChange);
            }

            if (input.leftShift)
            {
                // Acceleration mode ignores mass and acts on every call while shift is held.
                m_Rigidbody.AddForce(transform.forward * m_BoostAcceleration, ForceMode.Acceleration);
            }
            // Particles are refreshed on each call, so releasing shift stops them on the next
            // Move; with no look set there is nothing to refresh.
            if (m_VehicleLook)
            {
                foreach (var particles in m_VehicleLook.GetBoosterParticles())
                {
                    if (input.leftShift) particles.Play(); else particles.Stop();
                }
            }

            if (input.toggleWeapon)
            {
                // The weapon switches before the deployed weapon is read, so a toggle and a fire
                // in the same input use the new weapon.
                m_Arsenal.DeployNext();
            }
            var deployed = m_Arsenal.GetDeployed();
            // The fire command is sent only when the deployed weapon's CanFire accepts the fire
            // input.
            if (deployed && deployed.CanFire(input.fire))
            {
                CmdFire(MakeFireInfo(deployed));
            }
        }

        /// <summary>
        /// The camera aims at the first thing ahead of it that is not this car, else at a point
        /// far ahead.
        /// </summary>
        FireInfo MakeFireInfo(MPBaseWeapon weapon)
        {
            Transform cam = m_CamInfo.cam.transform;
            RaycastHit hit;
            // The mask removes only this car's layer, so a hit anywhere within 1000 units wins; on
            // a miss, the aim point is 1000 units straight ahead of the camera.
            Vector3 aim = Physics.Raycast(cam.position, cam.forward, out hit, 1000f, ~(1 << gameObject.layer))
                ? hit.point : cam.position + cam.forward * 1000f;
            // targetID keeps its default here, and CmdFire copies it into the missile unchanged.
            return new FireInfo
            {
                launchPoint = PosRo.From(weapon.launchPoint),
                camPosRo = PosRo.From(cam),
                targetPos = aim,
                carNetId = netId
            };
        }

        /// <summary>
        /// The server makes the deployed weapon's missile at the launch point and spawns it, which
        /// launches it.
        /// </summary>
        [Command]
        void CmdFire(FireInfo fireInfo)
        {
            // The prefab comes from the server's own deployed weapon, not from anything the client
            // sent; only the pose comes from fireInfo.
            Missile missile = Instantiate(m_Arsenal.GetDeployed().missileP, fireInfo.launchPoint.pos, fireInfo.launchPoint.ro);
            missile.team = team;
            missile.missileInfo = new Missile.MissileInfo
            {
                damageInfo = new DamageInfo { damage = 1, damagerNinstID = fireInfo.carNetId },
                originCamPR = fireInfo.camPosRo,
                targetPos = fireInfo.targetPos,
                targetID = fireInfo.targetID
            };
            NetworkServer.Spawn(missile.gameObject);
        }

        partial struct Valid3
        {
            public Vector3 v;
            public bool valid;

            /// <summary>
            /// Valid3 pairs a vector with a flag. Both SetIf overloads copy it out only when valid
            /// and return the flag; otherwise they give a zero vector or a default Valid3.
            /// </summary>
            public bool SetIf(out Vector3 vv)
            {
                if (valid)
                {
                    vv = v;
                }
                else
                {
                    vv = Vector3.zero;
                }

                return valid;
            }

            public bool SetIf(out Valid3 vv)
            {
                if (valid)
                {
                    vv = this;
                }
                else
                {
                    vv = new Valid3();
                }
                return valid;
            }
        }

        public partial struct FireInfo {
            /// <summary>
            /// Sent from client to server by CmdFire; the field order here matches the FireInfo
            /// writer and reader in GeneratedNetworkCode.
            /// </summary>
            public PosRo launchPoint;
            public PosRo camPosRo;
            public Vector3 targetPos;
            public NetworkInstanceId carNetId;
            public NetworkInstanceId targetID;

            public override string ToString()
            {
                // launchPoint is not included in the text.
                return  string.Format("FInfo: camPR: {0} | tarPos: {1} | carNetID: {2} | tarID: {3}",
                    camPosRo.ToString(), targetPos.ToString(),carNetId,targetID);
            }
        }
    } 
}
