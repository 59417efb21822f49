/*
 * Each frame casts a ray from the main camera through the centre of the viewport and marks every
 * registered FocusData whose collider the ray passes through.
 */
using System.Collections.Generic;
using UnityEngine;

public class FocusDataManager : MonoBehaviour
{
    public List<FocusData> focuses = new List<FocusData>();

    //----------------------------------------------------------
	void Start () {
	}
	
    //----------------------------------------------------------
	void Update () {
        raycast();
	}
    //----------------------------------------------------------
    void raycast() {
        // Depends on Camera.main being present.
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        RaycastHit[] hits = Physics.RaycastAll(ray);

        foreach (FocusData focus in focuses) {
            // Flags are cleared before the hits are applied, so a collider that is no longer hit
            // does not stay marked from an earlier frame.
            focus.hitted = false;
        }

        foreach (var hitted in hits) {
            apply_hit(hitted.collider);
        }

        foreach (FocusData focus in focuses) {
            // update_active runs only after every hit has been applied.
            focus.update_active();
        }
    }
    //----------------------------------------------------------
    void apply_hit(Collider collider) {
        foreach(FocusData focus in focuses) {
            // Matching is by collider, so every FocusData that shares a hit collider is marked.
            if(focus.collider == collider) {
                focus.hitted = true;
            }
        }
    }
}
