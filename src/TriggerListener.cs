/*
 * Forwards Unity trigger enter and exit events from the required collider to two public callbacks,
 * and does nothing when a callback is null.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TriggerListener : MonoBehaviour
{
    public Action<Collider> EnterTriggerAction;
    public Action<Collider> LeaveTriggerAction;

    private void OnTriggerEnter(Collider other)
    {
        if (EnterTriggerAction != null)
        {
            EnterTriggerAction(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (LeaveTriggerAction != null)
        {
            LeaveTriggerAction(other);
        }
    }
}
