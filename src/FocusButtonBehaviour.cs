/*
 * Gives its GameObject a sphere collider and a FocusData, then advances a focus state and notifies
 * a receiver every LateUpdate. Start calls init, which adds the collider, finds or creates a
 * GameObject named "FocusDataManager", and registers the FocusData in that manager's list so its
 * ray tests can mark it as hit. OnDestroy removes the FocusData from the list again. The press,
 * active and inactive callbacks handed to FocusData are forwarded to the receiver through
 * SendMessage and to the optional Action delegates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FocusButtonBehaviour : MonoBehaviour {

    public GameObject receiver = null;
    public float speed = 2.0f;
    public float radius = 100;
    /// <summary>
    /// Optional hooks that receive this GameObject; a null hook is skipped.
    /// </summary>
    public Action<GameObject> on_pressed_action = null;
    public Action<GameObject, FocusData> on_active_action = null;
    public Action<GameObject, FocusData> on_inactive_action = null;

    SphereCollider collider;
    FocusState state = null;
    FocusData focus = null;
    public bool enable_debug = false;
    /// <summary>
    /// Private and not changed anywhere in this class, so the shared manager always does the hit
    /// testing and update_state never calls focus.update itself.
    /// </summary>
    private bool use_focus_data_manager = true;
    public bool refocus = false;

    private FocusDataManager focus_data_manager = null;

    void Start() {
        init();
    }
    //----------------------------------------------
    void LateUpdate() {
        update_state();
        update_view();
    }
    //----------------------------------------------
    void OnDrawGizmos() {
        if(enable_debug == true && collider != null) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, gameObject.GetComponent<SphereCollider>().radius);
        }
    }
    //----------------------------------------------
    void OnGUI() {
        if(enable_debug == true) {
            GUILayout.Box("Focus: " + focus.debug_print());
            if(state != null)
                GUILayout.Box("State: " + state.ToString());
        }
    }
    //----------------------------------------------
    void OnDestroy() {
        if(focus_data_manager != null) {
            // Removing the entry stops the manager from testing and updating focus data whose
            // object is gone.
            focus_data_manager.focuses.Remove(focus);
        }
    }
    //----------------------------------------------
    public virtual void init() {
        SphereCollider col = gameObject.AddComponent<SphereCollider>();
        // The radius is read once here, so changing the public radius after init does not resize
        // the collider.
        col.radius = radius;

        if(use_focus_data_manager == true) {
            // The manager has to be resolved before the FocusData is added to its list below.
            update_focus_data_manager();
        }

        // speed and refocus are captured at init time along with the collider and the three
        // callbacks.
        focus = new FocusData(col, on_pressed, on_active, on_inactive, speed, refocus);

        state = new FocusStateIdle();

        if(use_focus_data_manager == true) {
            focus_data_manager.focuses.Add(focus);
        }
    }
    //----------------------------------------------
    void update_focus_data_manager() {
        // The first button that runs creates the shared manager object, and later buttons find it
        // by name and reuse its component.
        GameObject manager_prefab = GameObject.Find("FocusDataManager");
        if(manager_prefab == null) {
            manager_prefab = new GameObject("FocusDataManager");
            focus_data_manager = manager_prefab.AddComponent<FocusDataManager>();
        } else {
            focus_data_manager = manager_prefab.GetComponent<FocusDataManager>();
        }
    }
    //----------------------------------------------
    public virtual void update_state() {
        if(use_focus_data_manager == false) {
            focus.update();
        }
        
        if(state != null) {
            // execute returns the state for the next frame, which replaces the current one.
            state = state.execute(focus);
        }
    }
    //----------------------------------------------
    void update_view() {
        if(receiver != null) {
            // DontRequireReceiver means no error occurs if the receiver has no OnFocus handler;
            // the message is sent every frame whatever the state is.
            receiver.SendMessage("OnFocus", focus, SendMessageOptions.DontRequireReceiver);
        }
    }
    //----------------------------------------------
    void on_pressed() {
        if(receiver != null) {
            receiver.SendMessage("OnPressed", focus, SendMessageOptions.DontRequireReceiver);
        }

        if(on_pressed_action != null) {
            on_pressed_action(gameObject);
        }
        
    }
    //----------------------------------------------
    void on_active(FocusData focus) {
        if(on_active_action != null) {
            on_active_action(gameObject, focus);
        }
    }
    //----------------------------------------------
    void on_inactive(FocusData focus) {
        if(on_inactive_action != null) {
            on_inactive_action(gameObject, focus);
        }
    }
}
