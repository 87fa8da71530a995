/*
 * Routes named events to lists of handlers held by one EventDispatcher that survives scene loads.
 * Send runs local handlers, raises a Photon event, or does both, depending on the target. Events
 * that arrive from other players go through SendLocal to the handlers on this client. Subscribe
 * dereferences the instance, so an Awake must have run first, while Unsubscribe does nothing when
 * there is none. Removal nulls a handler's slot, and each dispatch loop drops null slots as it
 * reaches them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CustomEvents
{
    public class EventDispatcher : Photon.MonoBehaviour
    {
        private Dictionary<EventName, List<System.Action<BBParams>>> subscribers = new Dictionary<EventName, List<System.Action<BBParams>>>();

        private static EventDispatcher instance = null;

        private static EventDispatcher Instance
        {
            get
            {
                return instance;
            }

            set
            {
                // A second live dispatcher is refused with an error, and the first one stays
                // registered.
                if (value != null && instance != null)
                {
                    Debug.LogError("[EventDispatcher] Double Instance!");
                    return;
                }
                instance = value;
                if (instance != null)
                {
                    DontDestroyOnLoad(instance);
                }
            }
        }

        private List<System.Action<BBParams>> this[EventName eventName]
        {
            get
            {
                List<System.Action<BBParams>> list = null;
                // A lookup on an unknown name adds an empty list, so callers never get null.
                if (!subscribers.TryGetValue(eventName, out list))
                {
                    list = new List<System.Action<BBParams>>();
                    subscribers.Add(eventName, list);
                }
                return list;
            }
        }

        private void Awake()
        {
            Instance = this;
            // Only the accepted dispatcher hooks the network event, so a refused duplicate can't
            // deliver each incoming event a second time.
            if (instance == this)
                PhotonNetwork.OnEventCall += OnNetEvent;
        }

        private void OnDestroy()
        {
            PhotonNetwork.OnEventCall -= OnNetEvent;
            // A refused duplicate leaves the live hub in place.
            if (instance == this)
                Instance = null;
        }

        private void OnNetEvent(byte eventCode, object content, int senderID)
        {
            // Packets sent by this player are dropped with an error instead of being dispatched.
            if (senderID == PhotonNetwork.player.ID)
            {
                Debug.LogError("No reaction for self sending! " + (EventName)eventCode);
                return;
            }
            // Send raises param.Array, which is an object[]; any other content is logged and
            // ignored.
            object[] param = content as object[];
            if (param == null)
            {
                Debug.LogError("OnNetEvent() content is not 'object[]' or equal NULL", this.gameObject);
                return;
            }
            SendLocal((EventName)eventCode, BBParams.Create(param));
        }

        public static void Send(EventName eventName, SendingTargets targets = SendingTargets.Local, params object[] parameters)
        {
            var param = new BBParams(parameters);
            var subs = Instance[eventName];

            if (targets == SendingTargets.Local)
            {
                // Removing a null slot shifts the rest of the list left, so i-- makes the next
                // pass look at the same index. With [A, null, B], i=1 removes the null, steps back
                // to 0, then advances to 1 and calls B.
                for (int i = 0; i < subs.Count; i++)
                {
                    if (subs[i] == null)
                    {
                        subs.RemoveAt(i);
                        i--;
                        continue;
                    }
                    subs[i].Invoke(param);
                }
                return;
            }

            RaiseEventOptions raiseOps = new RaiseEventOptions();

            switch (targets)
            {
                case SendingTargets.ToSpecific:
                    // For ToSpecific the first parameter is the int[] of target actor numbers, and
                    // it also stays in the payload that receivers get.
                    int[] actors = parameters[0] as int[];
                    if (actors == null || actors.Length == 0)
                    {
                        Debug.LogError("[" + eventName + "] Recievers list equal NULL or it's empty!");
                    }
                    raiseOps.TargetActors = actors;
                    break;
                case SendingTargets.ToOthers:
                    raiseOps.Receivers = ReceiverGroup.Others;
                    break;
                case SendingTargets.ToAll:
                    // ToAll runs local handlers directly and then sends only to others, so the
                    // sender's own handlers fire once.
                    for (int i = 0; i < subs.Count; i++)
                    {
                        if (subs[i] == null)
                        {
                            subs.RemoveAt(i);
                            i--;
                            continue;
                        }
                        subs[i].Invoke(param);
                    }
                    raiseOps.Receivers = ReceiverGroup.Others;
                    break;
                case SendingTargets.ToMaster:
                    raiseOps.Receivers = ReceiverGroup.MasterClient;
                    break;
            }
            // The event code is the enum value as a byte, which OnNetEvent casts back; the third
            // argument asks for reliable delivery.
            PhotonNetwork.RaiseEvent((byte)eventName, param.Array, true, raiseOps);
        }

        private void SendLocal(EventName eventName, BBParams param)
        {
            var subs = Instance[eventName];
            for (int i = 0; i < subs.Count; i++)
            {
                if (subs[i] == null)
                {
                    subs.RemoveAt(i);
                    i--;
                    continue;
                }
                subs[i].Invoke(param);
            }
        }

        public static void Subscribe(EventName eventName, System.Action<BBParams> subscriber)
        {
            // Throws if no dispatcher has run Awake yet, since Instance is null then.
            Instance.AddSubscriber(eventName, subscriber);
        }

        public static void Unsubscribe(EventName eventName, System.Action<BBParams> subscriber)
        {
            // Lets handlers unsubscribe during teardown, after the dispatcher itself is gone.
            if (Instance == null)
            {
                return;
            }
            Instance.RemoveSubscriber(eventName, subscriber);
        }

        private void AddSubscriber(EventName eventName, System.Action<BBParams> subscriber)
        {
            // Delegates compare by method and target, so the same handler on the same object
            // counts as a duplicate.
            if (this[eventName].Contains(subscriber))
            {
                Debug.LogError("[EventDispatcher] Double Subscribing: " + eventName.ToString());
                return;
            }
            this[eventName].Add(subscriber);
        }

        private void RemoveSubscriber(EventName eventName, System.Action<BBParams> subscriber)
        {
            if (!this[eventName].Contains(subscriber))
            {
                Debug.LogError("[EventDispatcher] Excess Unsubscribing: " + eventName.ToString());
                return;
            }
            // The entry turns null and a dispatch drops it, so a handler that leaves during a
            // dispatch makes no later subscriber miss it.
            this[eventName][this[eventName].IndexOf(subscriber)] = null;
        }
    }
}
