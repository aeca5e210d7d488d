/*
 * Plays one AudioSource from a set on each Play call, either stepping to the next source in order
 * or jumping a random offset from the last one played.
 */
using UnityEngine;

namespace MP.Audio {
    public class MultiAudio : MonoBehaviour {

        [HeaderAttribute("if none, finds in children")]
        [SerializeField]
        AudioSource[] _aus;
        /// <summary>
        /// Fills the array from children only when the inspector left it null or empty, so an
        /// assigned list is never replaced; with no sources found, Play returns at once.
        /// </summary>
        AudioSource[] aus {
            get {
                if (_aus == null || _aus.Length == 0) {
                    _aus = GetComponentsInChildren<AudioSource>();
                }
                return _aus;
            }
        }

        [SerializeField]
        bool randomSelect =true;




        int lastI;
        public void Play() {
            if (aus.Length == 0) {
                return;
            }
            int nxt;
            if (randomSelect) {
                // Random.Range with ints excludes the upper bound, so the offset is 0 to Length-1
                // and an offset of 0 replays the same source; with 3 sources, lastI 2 and offset
                // 2, it plays (2+2)%3 = 1.
                nxt = (lastI + Random.Range(0, aus.Length)) % aus.Length;
            }
            else {
                // lastI starts at 0, so with two or more sources the first sequential Play uses
                // index 1.
                nxt = (lastI + 1) % aus.Length;
            }
            aus[nxt].Play();
            lastI = nxt;
        }

    }
}
