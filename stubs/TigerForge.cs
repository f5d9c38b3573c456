// Stand-in for Easy Event Manager: named events with listeners and one data value per event.
using System.Collections.Generic;
using UnityEngine.Events;

namespace TigerForge
{
    public static class EventManager
    {
        static Dictionary<string, List<UnityAction>> listeners = new Dictionary<string, List<UnityAction>>();
        static Dictionary<string, object> data = new Dictionary<string, object>();

        public static void StartListening(string eventName, UnityAction listener)
        {
            if (!listeners.ContainsKey(eventName)) listeners[eventName] = new List<UnityAction>();
            listeners[eventName].Add(listener);
        }

        public static void StopListening(string eventName, UnityAction listener)
        {
            if (listeners.TryGetValue(eventName, out List<UnityAction> list)) list.Remove(listener);
        }

        public static void EmitEvent(string eventName)
        {
            if (listeners.TryGetValue(eventName, out List<UnityAction> list))
                foreach (UnityAction listener in list.ToArray()) listener();
        }

        public static void SetData(string eventName, object value) => data[eventName] = value;

        public static string GetString(string eventName) => data.TryGetValue(eventName, out object value) ? value as string : null;
    }
}
