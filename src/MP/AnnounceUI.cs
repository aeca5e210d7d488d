using System;
using UnityEngine;


namespace MP
{

    // purpose: display server announce messages, client-local
    // functionality:  display messages that SOMEONE is annoucnign
    // note: code elsewhere arranges for multiclient announcements, by
    // having the server offload the message to clients, in an ordered fashion
    public class AnnounceUI : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Text anounceText;

        /// <summary>
        /// Replaces whatever is showing, so only the latest announcement is visible at a time.
        /// </summary>
        public void Announce(string text)
        {
            anounceText.text = text;
        }

        public void ClearAll()
        {
            anounceText.text = String.Empty;
        }

    }

}
