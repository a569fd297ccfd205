/*
 * Keeps the first object of each name alive across scene loads and destroys later objects with the
 * same name; a second class forwards trigger events to the parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DontDestroyGameObject : MonoBehaviour
{
    /// <summary>
    /// Names are never removed, so once a name is taken, every later object with it is destroyed,
    /// even if the first one is gone.
    /// </summary>
    static List<string> mInstances;
    void Awake()
    {
        if (mInstances == null)
        {
            mInstances = new List<string>();
        }

        if (!mInstances.Contains(gameObject.name))
        {
            mInstances.Add(gameObject.name);
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
} 


//childから親へのあたり判定通知を行うもの

public class TriggerColliderMessageUpward : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        // DontRequireReceiver lets a parent without a handler ignore the message.
        gameObject.transform.parent.SendMessage("OnTriggerEnter", collider, SendMessageOptions.DontRequireReceiver);
    }

    void OnTriggerExit(Collider collider)
    {
        gameObject.transform.parent.SendMessage("OnTriggerExit", collider, SendMessageOptions.DontRequireReceiver);
    }

    void OnTriggerStay(Collider collider)
    {
        gameObject.transform.parent.SendMessage("OnTriggerStay", collider, SendMessageOptions.DontRequireReceiver);
    }
}
