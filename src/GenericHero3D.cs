/*
 * Hero that supports no actions: each one logs a warning and then completes at once.
 */
using System;
using Isometry;
using UnityEngine;
using UnityEngine.AI;

public class GenericHero3D : Hero3D
{
    public override void performAction(Action action, CallbackVoid callback)
    {
        Debug.LogWarning("Action is not supported " + action + " in hero " + gameObject.name);
        // The callback still runs after the warning, so whatever waits on it continues.
        callback();
    }    
}
