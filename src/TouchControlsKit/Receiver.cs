/*
 * Serializable target GameObject plus an enabled flag that defaults to true.
 */
using UnityEngine;

namespace TouchControlsKit {

    [System.Serializable]
    public class Receiver {
        public GameObject   receiver;
        public bool         enabled  = true;
    }
}
