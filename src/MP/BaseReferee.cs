/*
 * Shared referee logic for a networked match that subclasses extend. On the server it keeps each
 * player's LoadOutInfo and which Inventory holds each pickup, and it accepts only the first
 * proposed winner of a round. WinAndReset then sends RpcWinSeq to every client, which raises
 * OnWinSequence, plays the scene's WinSequence and ends in Reset. Subclasses raise lifecycle
 * events on clients by number through RpcIssueEvent, and CountDown shows 3-2-1 before raising
 * OnStartPlaying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace MP {

	/// <summary>
	/// also called "gamestate", which is a bit of a misnomer
	/// will use poor web-oriented naming.
	///
	/// suppose to provide all the shared functionalities 
	/// e.g. between ruleset referee. (not renamed yet)
	///
	/// doesnt decide winner, but action
	///
	/// server synched.
	/// </summary>
	public abstract class BaseReferee : NetworkBehaviour {
        [SerializeField] protected GameConfig _gameConfig;
        /// <summary>
        /// Visible only while CountDown runs.
        /// </summary>
        [SerializeField] protected Text countDownText;
        /// <summary>
        /// These event fields stay null until their property is first read, and only those
        /// properties create them.
        /// </summary>
        private UnityEvent _OnWinSequence;
        private UnityEvent _PreReset;
        private UnityEvent _OnReset;
        private UnityEvent _OnStartPlaying;
        private MPCarController.OnWelcomeToClientSideEvent _onWelcomeToClientSide;

        public GameConfig gameConfig { get { return _gameConfig; } }
        
        /// <summary>
        /// server dispatchs to clietns.
        /// 
        /// </summary>
        [ClientRpc]
        protected void RpcIssueEvent(int gameEvent) {
            // Numbers are RefGameEvent values sent as int, and a value outside 0-3 matches no case
            // and raises nothing.
            switch (gameEvent) {
                case (int)RefGameEvent.OnWin: {
                        OnWinSequence.Invoke();
                        break;
                    }
                case (int)RefGameEvent.PreReset: {
                        PreReset.Invoke();
                                break;
                    }
                case (int)RefGameEvent.OnReset: {
                        OnReset.Invoke();
                                break;
                    }
                case (int)RefGameEvent.OnStartPlaying: {
                        OnStartPlaying.Invoke();
                        break;
                    }
            }
            
        }
        /// <summary>
        /// Because the event is created on first read, listeners can subscribe from any Awake or
        /// Start without a null check, and the getter never returns null.
        /// </summary>
        public UnityEvent OnWinSequence
        {
            get
            {
                if (_OnWinSequence == null)
                {
                    _OnWinSequence = new UnityEvent();
                }
                return _OnWinSequence;
            }
        }
        public UnityEvent PreReset
        {
            get
            {
                if (_PreReset == null)
                {
                    _PreReset = new UnityEvent();
                }
                return _PreReset;
            }
        }
        public UnityEvent OnReset
        {
            get
            {
                if (_OnReset == null)
                {
                    _OnReset = new UnityEvent();
                }
                return _OnReset;
            }
        }
        public UnityEvent OnStartPlaying
        {
            get
            {
                if (_OnStartPlaying == null)
                {
                    _OnStartPlaying = new UnityEvent();
                }
                return _OnStartPlaying;
            }
        }

        public MPCarController.OnWelcomeToClientSideEvent OnWelcomeToClientSide
		{
            get
			{
                if (_onWelcomeToClientSide == null)
				{
                    _onWelcomeToClientSide = new MPCarController.OnWelcomeToClientSideEvent();
				}
                return _onWelcomeToClientSide;
			}
		}

		/// <summary>
		/// These values are the numbers RpcIssueEvent switches on, so server and clients must agree
		/// on them.
		/// </summary>
		protected enum RefGameEvent {
            OnWin = 0,
            PreReset = 1,
            OnReset = 2,
            OnStartPlaying = 3
        }
        protected virtual void Start() {

        }
        /// <summary>
        /// The shared part of a reset, which RpcWinSeq runs on every client when the win sequence
        /// finishes: someone may win again, and OnReset is raised.
        /// </summary>
        virtual protected void Reset() {
            // Clearing the flag reopens _ProposeWinner for the next round.
            SomeoneWon = false;
            OnReset.Invoke();
        }

        /// <summary>
        /// register states about player like damage levels.
        /// </summary>
        [Server]
        virtual public void RegisterPlayer(NetworkInstanceId _netID, LoadOutInfo loi) {
            // An existing entry is replaced, so registering again updates the loadout instead of
            // throwing on a duplicate key.
            if (registry.ContainsKey(_netID)) {
                registry[_netID] = loi;
            } else {
                registry.Add(_netID, loi);
            }

            // Every registration, new or repeated, calls this hook, and the base version does
            // nothing.
            CheckSufficientPlayers();
        }


        protected Dictionary<NetworkInstanceId, LoadOutInfo> registry
            = new Dictionary<NetworkInstanceId, LoadOutInfo>();

        protected virtual void CheckSufficientPlayers() { }

        [Server]
        virtual public bool RegisterGotPickup(NetworkInstanceId itemID, Inventory inv, int team) {
            // The first claim on an unseen item succeeds. A claim fails while the stored owner
            // tests true, and an item cleared to null by RegisterLostPickup can be claimed again.
            var isOk = true;
            if (!itemOwnership.ContainsKey(itemID)) {
                itemOwnership.Add(itemID, inv);
            } else {
                if (itemOwnership[itemID]) {
                    isOk = false;
                } else {
                    itemOwnership[itemID] = inv;
                }
            }
            return isOk;
        }
        /// <summary>
        /// Seconds per countdown number, so at 0.2 the three numbers take about 0.6 seconds.
        /// </summary>
        [SerializeField] private float countDownTick = 0.2f;
        [Server]
        virtual public bool RegisterLostPickup(NetworkInstanceId itemID, Inventory inv, int team) {
            // Returns true and clears the owner only when the item is known and held by inv; an
            // unknown item or another holder gives false and leaves the map unchanged.
            var flag = itemOwnership.ContainsKey(itemID);
            if (flag) {
                if (itemOwnership[itemID] == inv) {
                    itemOwnership[itemID] = null;
                } else {
                    return false;
                }
            }
            return flag;
        }





        /// <summary>
        /// Entries are never removed in this class, so a released item keeps its key with a null
        /// owner.
        /// </summary>
        protected Dictionary<NetworkInstanceId, Inventory> itemOwnership
            = new Dictionary<NetworkInstanceId, Inventory>();




        protected virtual IEnumerator CountDown() {
            countDownText.gameObject.SetActive(true);
            for (int i = 3; i > 0 ; i--) {
                countDownText.text = string.Empty + i;
                yield return new WaitForSeconds(countDownTick);
            }
            countDownText.gameObject.SetActive(false);
            // Raised locally on the instance running the coroutine, not through RpcIssueEvent.
            OnStartPlaying.Invoke();
        }


        /// <summary>
        /// Set by the first winner proposal and cleared in Reset, so proposals are blocked during a
        /// win sequence.
        /// </summary>
        protected bool SomeoneWon;
        /// <summary>
        /// car calls this when it suppose to win
        /// referee deals with doing it
        /// </summary>
        /// <param name="car"></param>
        public void ProposeWinner(MPCarController car) {
            var win = (car) ? car.team : Team.None;
            _ProposeWinner(win);
        }
        public void ProposeWinner(Team winTeam) {
            _ProposeWinner(winTeam);
        }
        private void _ProposeWinner(Team winTeam) {
            // The flag is checked and set before WinAndReset, so later proposals before the reset
            // are ignored.
            if (SomeoneWon) return;
            SomeoneWon = true;
            WinAndReset(winTeam);
        }
        [Server]
        virtual protected void WinAndReset(Team winTeam) {
            MonoBehaviour.print("win and re");
            RpcWinSeq(winTeam);
        }

        [ClientRpc]
        protected void RpcWinSeq(Team winTeam) {
            // OnWinSequence fires before the WinSequence coroutine starts, and Reset is handed to
            // DoWinSequence as its completion callback.
            OnWinSequence.Invoke();
            StartCoroutine(
                FindObjectOfType<WinSequence>()
                .DoWinSequence(winTeam, () => { print("reseting"); Reset(); })
                );
        }
    }
}
