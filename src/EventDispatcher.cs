/*
 * Keeps a list of listener GameObjects and broadcasts named events to them by SendMessage. A
 * listener may be added more than once, and removal drops only its first entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventDispatcher : MonoBehaviour {
    List<GameObject> listeners = new List<GameObject>();
    
    public void AddEventListener(GameObject listener) {
        listeners.Add(listener);
    }
    
    public void RemoveEventListener(GameObject listener) {
        int index = listeners.IndexOf(listener);
        if (index > -1) {
            listeners.RemoveAt(index);
        }
    }
    
    public void DispatchEvent(string eventName) {
        // Iterates over a copy so a handler can add or remove listeners during dispatch; destroyed
        // listeners compare equal to null and are skipped.
        List<GameObject> temp_list = new List<GameObject>(listeners);
        foreach(GameObject listener in temp_list) {
            if (listener != null) {
                listener.SendMessage("OnEvent", eventName, SendMessageOptions.DontRequireReceiver);
                listener.SendMessage("OnEventEx", iTween.Hash("event", eventName, "target", gameObject), SendMessageOptions.DontRequireReceiver);
            }
        }        
    }
}
