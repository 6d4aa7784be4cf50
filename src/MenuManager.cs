/*
 * Runs the main menu as a singleton: the glove follows the cursor's height, clicking _theK lets it
 * fall, and pressed buttons get a punch transition before a scene change. ButtonHover starts
 * StartGame as a coroutine, which moves both gloves onto the button, bursts particles, then either
 * pops a fish button or plays the sound, optional voice-over video and black screen before loading
 * the scene. _moveFist gates the cursor following and is cleared while a transition runs.
 * ButtonGame is a shorter transition with a fixed wait and no sound or video.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class MenuManager : MonoBehaviour
{
    [SerializeField] private GameObject blackScreen;

    public static MenuManager _instance;

    public Transform _leftGlove;
    public Transform _rightGlove;

    public ParticleSystem _startParticle;

    public Transform _gloveMover;
    public Transform _shadow;

    public GameObject _theK;

    bool _KAllreadyClicked;

    bool _moveFist = true;

    public VideoPlayer _startSequence;
    public VideoClip _startClip;
    private void Awake()
    {
        // A later copy destroys itself, keeping the first instance registered.
        if(_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;

        // The black screen starts hidden and is only shown near the end of a transition.
        if (blackScreen != null)
        {
            blackScreen.SetActive(false);
        }
    }
    void Update()
    {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        Vector2 _mousePoint = new Vector2(mousePosition.x, mousePosition.y);

        // A zero-direction raycast on all layers finds the collider under the cursor.
        RaycastHit2D hit = Physics2D.Raycast(_mousePoint, Vector2.zero, 999f);

        // _KAllreadyClicked lets the fall happen only once for this manager.
        if (hit.collider != null && hit.collider.gameObject == _theK && !_KAllreadyClicked)
        {
            if (Input.GetMouseButtonDown(0))
            {
                _KAllreadyClicked = true;
                StartCoroutine(LetTheKFall());
            }
        }


        if (_moveFist && _gloveMover != null)
        {
            _gloveMover.transform.position = new Vector3(_gloveMover.transform.position.x, _mousePoint.y, _gloveMover.transform.position.z);
            // The shadow sits at a tenth of the cursor height, so it moves less than the glove.
            // Example: cursor y 3 puts it at 0.3.
            _shadow.transform.position = new Vector3(_gloveMover.transform.position.x, _mousePoint.y / 10, _gloveMover.transform.position.z);
        }
    }
    private IEnumerator LetTheKFall()
    {
        // Gravity runs for 5 s, then the body is stopped and left hanging where it fell to.
        _theK.gameObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
        yield return new  WaitForSeconds(5);
        _theK.gameObject.GetComponent<Rigidbody2D>().gravityScale = 0f;
        _theK.gameObject.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;


        yield return null;
    }
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
    public void Quit()
    {
        Application.Quit();
    }
    public IEnumerator StartGame(Transform _target, bool _blackScreen, string _sceneName, bool _isJustFish = false, bool _playStart = true)
    {
        _moveFist = false;
        // Both gloves tween to the button over 0.15 s, matched by the wait below.
        _leftGlove.DOMove(_target.position, 0.15f);
        _rightGlove.DOMove(_target.position, 0.15f);

        yield return new WaitForSeconds(0.15f);

        _startParticle.transform.position = _target.position;
        _startParticle.Play();
        // Fish buttons only pop and return; no scene loads, so the glove follows the cursor again.
        if (_isJustFish)
        {
            Destroy(_target.gameObject);
            AudioManager._instance.PlayAudio(AudioEvent.MPlayPressStartGame, gameObject);
            _moveFist = true;
        }
        else
        {
            // The empty catch lets the transition go on when no video player is assigned.
            try
            {
                _startSequence.clip = _startClip;

            }
            catch
            {

            }
            AudioManager._instance.PlayAudio(AudioEvent.MPlayPressStartGame, gameObject);
            yield return new WaitForSeconds(.55f);
            _startParticle.Stop(true);

            // With every branch taken the waits are 0.15 + 0.55 + 1.5 + 26.6 + 1, so the scene
            // loads about 29.8 s after the press.
            if (_playStart)
            {
                if (_blackScreen)
                {
                    try
                    {
                        AudioManager._instance.PlayAudio(AudioEvent.PlayVoiceOver, gameObject);

                        _startSequence.Play();
                    }
                    catch { }
                    yield return new WaitForSeconds(1.5f);
                }
                // The fixed 26.6 s wait depends only on a video player being assigned, not on
                // _blackScreen.
                if (_startSequence != null)
                    yield return new WaitForSeconds(26.6f);

                // This tests the serialized blackScreen field, not the _blackScreen parameter;
                // Unity's bool conversion is false for a missing object.
                if (blackScreen)
                    blackScreen.SetActive(true);
                try
                {
                    _startSequence.Stop();
                }
                catch { }
            }

            yield return new WaitForSeconds(1f);

            LoadScene(_sceneName);
        }
    }

    /// <summary>
    /// Same glove punch with a 1.2 s burst; with a black screen assigned it shows for 1.5 s, about
    /// 2.85 s in total before the load.
    /// </summary>
    public IEnumerator ButtonGame(Transform _target, bool _blackScreen, string _sceneName)
    {
        _moveFist = false;
        _leftGlove.DOMove(_target.position, 0.15f);
        _rightGlove.DOMove(_target.position, 0.15f);

        yield return new WaitForSeconds(0.15f);

        _startParticle.transform.position = _target.position;
        _startParticle.Play();

        yield return new WaitForSeconds(1.2f);

        _startParticle.Stop(true);

        if (blackScreen)
        {
            blackScreen.SetActive(true);
            yield return new WaitForSeconds(1.5f);
        }

        LoadScene(_sceneName);
    }
}
