/*
 * Keeps one persistent audio hub that maps AudioEvent and AudioRTPC keys to Wwise events and RTPCs
 * assigned in the Inspector. Other scripts reach it through the static _instance and call
 * PlayAudio or SetRTPC with a key and the GameObject the sound belongs to. A key with no mapping
 * logs a warning and nothing else happens. On Start it begins the player's looping sounds if a
 * PlayerScript exists in the scene.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Header("Event Dict")]
    [SerializeField] private SerializedDictionary<AudioEvent, AK.Wwise.Event> akEvents;

    [Header("RTPC Dict")]
    [SerializeField] private SerializedDictionary<AudioRTPC, AK.Wwise.RTPC> akRTPC;

    public static AudioManager _instance;

    private void Awake()
    {
        // A second copy, such as one placed in a reloaded scene, destroys itself, so the first
        // instance and its dictionaries stay the ones in use.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = GetComponent<AudioManager>();
        DontDestroyOnLoad(this.gameObject);
    }
    public void PlayAudio(AudioEvent audio, GameObject source)
    {
        AK.Wwise.Event audioToPlay = null;
        akEvents.TryGetValue(audio, out audioToPlay);

        if(audioToPlay == null)
        {
            Debug.LogWarning(audio.ToString() + " does not have an assigned AKEvent when tried to play");
        }

        // The null-conditional call skips posting when the key had no entry, so a missing mapping
        // never throws.
        audioToPlay?.Post(source);
    }
    public void SetRTPC(AudioRTPC audio, float val, GameObject source)
    {
        AK.Wwise.RTPC audioToSet = null;
        akRTPC.TryGetValue(audio, out audioToSet);

        if (audioToSet == null)
        {
            Debug.LogWarning(audio.ToString() + " does not have an assigned AKEvent when tried to play");
        }

        audioToSet?.SetValue(source, val);
    }
    private void Start()
    {
        if(FindAnyObjectByType<PlayerScript>() != null)
        {
            var player = FindAnyObjectByType<PlayerScript>().gameObject;
            // Breathing and movement are posted on the player object, while ambiance is posted on
            // this manager's own object.
            _instance.PlayAudio(AudioEvent.PPlayBreathing, player);
            _instance.PlayAudio(AudioEvent.PPlayMove, player);
            _instance.PlayAudio(AudioEvent.PPlayAmbiance, gameObject);
        }        
    }
}
