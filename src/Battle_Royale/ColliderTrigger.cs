/*
 * Relays this object's trigger enter and exit callbacks as events whose arguments carry the other
 * collider; with no subscribers nothing is raised.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
	public class ColliderTrigger : MonoBehaviour {
	   public event EventHandler<EventArgsGeneric<Collider>> TriggerEnter;
	   public event EventHandler<EventArgsGeneric<Collider>> TriggerExit;

	   void OnTriggerEnter(Collider other) {
	      if (TriggerEnter != null) {
	         TriggerEnter(this, new EventArgsGeneric<Collider>(other));
	      }
	   }

	   void OnTriggerExit(Collider other) {
	      if (TriggerExit != null) {
	         TriggerExit(this, new EventArgsGeneric<Collider>(other));
	      }
	   }
	}
}
