/*
 * Provides a registry of named events. Each SystemEventT registers itself with
 * EventsController.Instance in its constructor, so the controller must be constructed first.
 * Trigger invokes the event's handlers only while isOn is true. Delayed calls add a temporary
 * EventsInterfaceT component to the controller's owner object; that component waits in a
 * coroutine, runs the action or event, and then removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// Event class
public class SystemEventT {
    public string name = string.Empty;
    public bool isOn = true;

    private static Action<SystemEventT> dn;

    /// <summary>
    /// Starts as an empty delegate so Trigger can invoke it even when nothing has subscribed.
    /// </summary>
    public Action<SystemEventT> OnEvent = delegate { };

    public SystemEventT(string iname) {
        name = iname;
        if (!EventsController.Instance.AddEvent(this)) {
            Debug.LogError("Event: " + iname + " -- already exists");
        }
    }

    public SystemEventT Trigger() {
        if (isOn) {
            OnEvent(this);
        }
        return this;
    }

    public void WaitTrigger(float tf) {
        EventsController.Instance.WaitDo(this, tf);
    }
}

// Event controller class
public class EventsController {
    private GameObject owner;
    public static EventsController Instance;

    private Dictionary<string, SystemEventT> _eventsLib = new Dictionary<string, SystemEventT>();

    public bool isDebugOn = true;

    // init
    public EventsController(GameObject o) {
        // Only the first controller constructed becomes Instance; later ones keep their own owner
        // but are not reachable through Instance.
        if (Instance == null) {
            Instance = this;
        }
        owner = o;
    }

    // add Event in Library
    public bool AddEvent(SystemEventT sysEvt) {
        // On a duplicate name, the first registered event stays in the library; the new object
        // exists but cannot be found by name.
        if (!_eventsLib.ContainsKey(sysEvt.name)) {
            _eventsLib.Add(sysEvt.name, sysEvt);
            return true;
        }
        else {
            Debug.LogError("Event name: ''" + sysEvt.name + "' already exists");
            return false;
        }
    }

    // get Event in Library
    public SystemEventT GetEvent(string eventName) {
        if (_eventsLib.ContainsKey(eventName)) {
            SystemEventT sysEvt = _eventsLib[eventName];
            return sysEvt;
        }
        else {
            // Unknown names return null here, while TriggerEvent and SetEventState simply do
            // nothing for them.
            Debug.LogError("Event name: ''" + eventName + "' doesn't exist");
            return null;
        }
    }

    // Trigger an event from library
    public void TriggerEvent(string eventName) {
        if (_eventsLib.ContainsKey(eventName)) {
            SystemEventT sysEvt = _eventsLib[eventName];
            sysEvt.Trigger();
        }
    }

    public void SetEventState(string eventName, bool isEnable) {
        if (_eventsLib.ContainsKey(eventName)) {
            SystemEventT sysEvt = _eventsLib[eventName];
            sysEvt.isOn = isEnable;
        }
    }

    public void WaitDo(SystemEventT sEvt, float wt) {
        // Every delayed call adds its own component, so several waits can run at the same time
        // without affecting each other.
        EventsInterfaceT eInt = owner.AddComponent<EventsInterfaceT>();
        if (eInt != null) {
            eInt.WaitProcess(sEvt, wt);
        }
    }

    public void WaitDo(Action actionT, float wt) {
        EventsInterfaceT eInt = owner.AddComponent<EventsInterfaceT>();
        if (eInt != null) {
            eInt.WaitForce(actionT, wt);
        }
    }
}

// Event interface
public class EventsInterfaceT : MonoBehaviour {

    public void WaitForce(Action actionT, float waitf) {
        StartCoroutine(WaitDo(actionT, waitf));
    }

    public void WaitProcess(SystemEventT sysEvt, float waitf) {
        StartCoroutine(WaitDo(sysEvt, waitf));
    }

    IEnumerator WaitDo(Action actionT, float waitf) {
        yield return new WaitForSeconds(waitf);
        if (actionT != null)
            actionT();
        // Removes only this component, not the owner GameObject.
        Destroy(this);
    }

    IEnumerator WaitDo(SystemEventT sysEvt, float waitf) {
        yield return new WaitForSeconds(waitf);
        if (sysEvt != null)
            yield return sysEvt.Trigger();
        Destroy(this);
    }
}
