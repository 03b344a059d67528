/*
 * When a Player-tagged collider that is the local RacePlayer or has a PlayerController enters, the
 * track advances one section.
 */
using UnityEngine;

public class TrackNextTrigger : MonoBehaviour {
    protected void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            RacePlayer target = other.GetComponent<RacePlayer>();
            if (target && target.isPlayer || other.GetComponent<PlayerController>()) {
                TrackController.Instance.NextTrack();
            }
        }
    }
}
