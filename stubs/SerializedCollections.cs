// Stand-in for AYellowpaper's Serialized Dictionary: a dictionary that the inspector would edit.
namespace AYellowpaper.SerializedCollections
{
    public class SerializedDictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue> { }
}
