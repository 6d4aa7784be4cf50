// Stand-in for the Wwise Unity integration: posting an Event prints it; an RTPC keeps its value per
// game object, for the example's state to show.
using System.Collections.Generic;
using UnityEngine;

namespace AK.Wwise
{
    public class Event
    {
        public string Name;
        public void Post(GameObject gameObject) => Engine.Print($"wwise {Name} on {gameObject.name}");
    }

    public class RTPC
    {
        public static readonly Dictionary<(GameObject, string), float> values = new Dictionary<(GameObject, string), float>();
        public string Name;
        public void SetValue(GameObject gameObject, float value) => values[(gameObject, Name)] = value;
    }
}
