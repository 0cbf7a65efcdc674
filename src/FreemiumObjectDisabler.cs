/*
 * Declares a component whose Awake is empty, so adding it changes nothing.
 */
using UnityEngine;

public class FreemiumObjectDisabler : MonoBehaviour {
    void Awake() {
       
    }
}
