/*
 * Runs the player: force-based movement from input, oxygen that drains over time and on hits, a
 * rage meter that can fill to twice its maximum, short-lived mouse-click flags, camera zoom easing
 * and slow motion while dashing near a selected fish. FixedUpdate applies movement. Update runs
 * zoom, UI and meters, the rage background and mouse checks, then writes _gameSpeed into
 * Time.timeScale. State is reported to AudioManager through RTPC values and events. The file also
 * declares the enums used for those audio calls.
 */
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// Events passed to AudioManager._instance.PlayAudio; this file itself plays PEnterSlowMo,
/// PExitSlowMo and PStopBreathing.
/// </summary>
public enum AudioEvent
{
    PPlayDash,
    PPlayAttack,
    PPlayBigAttack,
    PPlayBigAttackDelay,
    PPlayMove,
    PStopMove,
    PPlayHurt,
    PEnterSlowMo,
    PExitSlowMo,
    PPlayBreathing,
    PPlayAmbiance,
    PPlayRandomAmbiance,
    PStopAmbiance,
    MPlayHoverOffButton,
    MPlayHoverOffStartGame,
    MPlayHoverOverButton,
    MPlayHoverOverStartGame,
    MPlayPressButton,
    MPlayPressStartGame,
    PStopBreathing,
    PIndicatorLC,
    PIndicatorRC,
    PlayVoiceOver
}

/// <summary>
/// RTPC names for AudioManager._instance.SetRTPC; this file sets Health to the oxygen percentage
/// and Movespeed to a fraction of max speed.
/// </summary>
public enum AudioRTPC
{
    Health, Movespeed, Ylevel
}

public class PlayerScript : MonoBehaviour
{
    [Header("Out of player")]
    [Tooltip("The speed of the whole Game")]
    public float _gameSpeed;
    public LayerMask _damageLayer;
    public SpriteRenderer _spriteRend;

    [Header("Camera")]
    [Tooltip("This is the impulse for the Camera")]
    public CinemachineImpulseSource _screenShake;
    [Tooltip("The Camera for the player")]
    public CinemachineCamera _cinemachineCamera;
    /// <summary>
    /// Lens size that ChangeOrtho eases toward; Awake sets it and _originalOrthoToSize from the
    /// camera's starting size.
    /// </summary>
    [HideInInspector]
    public float _orthoToSize;
    [HideInInspector]
    public float _originalOrthoToSize;
    public Transform _camTarget;

    [Header("UI")]
    [Tooltip("This is the oxygen value for the player")]
    public float _oxygen;
    [Tooltip("This is the maximum oxygen value for the player")]
    public float _maxOxygen;
    [Tooltip("The factor of the reduction of oxygen")]
    [SerializeField]
    private float _oxygendecay = 0.75f; 
    [Tooltip("This is the oxygen bar image for the player")]
    public Image _oxygenBar;
    [Tooltip("This is the rimm of the oxygen bar image for the player")]
    public Image _oxygenRimm;
    [Tooltip("These are the sprites for the oxygen for the player")]
    public Sprite[] _oxygenBarSprites;

    [Space]

    [Tooltip("This is the rage value for the player")]
    public float _rage;
    [Tooltip("This is the maximum rage value for the player")]
    public float _maxRage;
    [Tooltip("The factor of the reduction of the rage meter")]
    [SerializeField]
    private float _ragedecay = 1.3f; 
    [Tooltip("The addition of the rage meter")]
    public float _ragedadd = 2.5f;
    [Tooltip("This is the rage bar image for the player")]
    public Image _rageBar;
    [Tooltip("This is the rimm of the rage bar image for the player")]
    public Image _rageRimm;
    [Tooltip("This is true, when the golden bar is full.")]
    public bool _inRageMode;
    public Transform _rageBackground;
    /// <summary>
    /// Target scale for _rageBackground: 0.5 in rage mode, 1 otherwise.
    /// </summary>
    public float _rageScale = 1;
    private void ChangeRageBackground()
    {
        if (_inRageMode)
        {
            _eye1.enabled = true;
            _eye2.enabled = true;
            _rageScale = 0.5f;
        }
        else
        {
            _eye1.enabled = false;
            _eye2.enabled = false;
            _rageScale = 1f;
        }
        
        // The scale moves at 1 unit per second along the vector, so going from 1 to 0.5 on all
        // three axes covers about 0.87 and takes roughly 0.87 s.
        _rageBackground.localScale = Vector3.MoveTowards(_rageBackground.localScale, new Vector3(_rageScale, _rageScale, _rageScale), 1f * Time.deltaTime) ;
    }
    public SpriteRenderer _eye1;
    public SpriteRenderer _eye2;

    [Header("Normal Movement")]
    [Tooltip("This is the players Rigid body")]
    public Rigidbody2D _rb;
    private Vector2 _moveDir = Vector2.zero;
    [Tooltip("The max Speed for the normal movement")]
    [SerializeField]
    private float _maxSpeed = 10;
    [Tooltip("The factor for the Speed of the normal movement")]
    [SerializeField]
    private float _moveFactor = 100;
    [Tooltip("Can the player move")]
    public bool _playerCanMove = true;

    [Header("Combat")]
    [Tooltip("The fish that the player attacks")]
    public GameObject _selectedFish;
    [HideInInspector]
    public bool _skip;
    [HideInInspector]
    public bool _inRange;
    private bool _hasPlayedSlowMoSound;
    [HideInInspector]
    public bool _inDash = false;
    [Tooltip("The factor for the dash")]
    public float _dashFactor = 3f;
    public float _dashZoom;
    public LayerMask _fishLayerMask;
    public Sprite _punchSprite;
    public Sprite _normalSprite;
    [Tooltip("Is active when the player presses left mouse button")]
    public bool _leftMousePressed;
    [HideInInspector]
    public float _leftMouseTime;
    /// <summary>
    /// A click flag stays set for about 0.2 s of scaled time after the button goes down.
    /// </summary>
    private float _maxTimeMousePressed = 0.2f;
    [Tooltip("Is active when the player presses right mouse button")]
    public bool _rightMousePressed;
    [HideInInspector]
    public float _rightMouseTime;

    private void Awake()
    {
        _oxygen = _maxOxygen;
        _orthoToSize = _cinemachineCamera.Lens.OrthographicSize;
        _originalOrthoToSize = _cinemachineCamera.Lens.OrthographicSize;
        _selectedFish = null;
    }

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        if (_playerCanMove)
        {
            MovePlayer();
        }
    }

    private void Update()
    {
        ChangeOrtho();

        UpdateUI();
        ChangeRageBackground();

        CheckMouseButton();

        // This runs every frame, so timeScale follows _gameSpeed, which OnDash sets to 0.2 or 1;
        // PauseMenu disables this script while the game is paused.
        Time.timeScale = _gameSpeed;
        // During a dash the facing is left alone; zero horizontal velocity also keeps the last
        // facing.
        if (!_inDash)
        {
            if (_rb.linearVelocityX > 0)
            {
                _spriteRend.flipX = false;
            }
            else if (_rb.linearVelocityX < 0)
            {
                _spriteRend.flipX = true;
            }
        }
        
    }

    private void ChangeOrtho()
    {
        // At 12 units per second, going from size 5 to 8 takes 0.25 s.
        _cinemachineCamera.Lens.OrthographicSize = Mathf.MoveTowards(_cinemachineCamera.Lens.OrthographicSize, _orthoToSize, 12*Time.deltaTime);
    }

    public void OnMove(InputValue value)
    {
        _moveDir = value.Get<Vector2>();
    }

    private void MovePlayer()
    {
        // Normalizing makes diagonal input push as hard as straight input, and zero input adds no
        // force.
        _rb.AddForce(_moveDir.normalized * _moveFactor, ForceMode2D.Force);
        _rb.linearVelocity = Vector2.ClampMagnitude(_rb.linearVelocity, _maxSpeed);
        // The reported value runs from 0 to 1 because the velocity was just clamped to _maxSpeed.
        AudioManager._instance.SetRTPC(AudioRTPC.Movespeed, _rb.linearVelocity.magnitude/_maxSpeed, gameObject);

    }

    /// <summary>
    /// The timers advance before new presses are read, so a press this frame starts at 0, and a
    /// repeat press restarts the window.
    /// </summary>
    private void CheckMouseButton()
    {
        if (_leftMousePressed)
        {
            if (_leftMouseTime < _maxTimeMousePressed)
            {
                print("fg");
                _leftMouseTime += Time.deltaTime;
            }
            else
            {
                _leftMouseTime = 0;
                _leftMousePressed = false;
            }
        }

        if (_rightMousePressed)
        {
            if (_rightMouseTime < _maxTimeMousePressed)
            {
                _rightMouseTime += Time.deltaTime;
            }
            else
            {
                _rightMouseTime = 0;
                _rightMousePressed = false;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            _leftMousePressed = true;
            _leftMouseTime = 0;
        }

        if (Input.GetMouseButtonDown(1))
        {
            _rightMousePressed = true;
            _rightMouseTime = 0;
        }
    }

    private void UpdateUI()
    {
        // The fill uses the value from before this frame's decay and clamp.
        _oxygenBar.fillAmount = _oxygen / _maxOxygen;
        _oxygen -= Time.deltaTime * _oxygendecay;
        
        AudioManager._instance.SetRTPC(AudioRTPC.Health, (_oxygen/_maxOxygen)*100, gameObject);

        // At least four sprites are needed. A ratio of 0.6, for example, selects sprite 1.
        if (_oxygen / _maxOxygen > 0.75f)
        {
            _oxygenRimm.sprite = _oxygenBarSprites[0];
        }
        else if (_oxygen / _maxOxygen > 0.5f)
        {
            _oxygenRimm.sprite = _oxygenBarSprites[1];
        }
        else if (_oxygen / _maxOxygen > 0.25f)
        {
            _oxygenRimm.sprite = _oxygenBarSprites[2];
        }
        else
        {
            _oxygenRimm.sprite = _oxygenBarSprites[3];
        }

        // Rage ranges from 0 to twice the maximum. The bar shows the first maximum and the rim the
        // second, so rage at 1.5 times the maximum gives a full bar and a half-filled rim.
        _rageBar.fillAmount = Mathf.Clamp01(_rage / _maxRage);
        _rageRimm.fillAmount = Mathf.Clamp01(_rage / _maxRage - 1);

        if (_inRageMode)
        {
            _rage -= Time.deltaTime * _ragedecay;
        }
        _rage = Mathf.Clamp(_rage, 0, _maxRage * 2);
        _oxygen = Mathf.Clamp(_oxygen, 0, _maxOxygen);
        

        // The clamp above keeps oxygen at 0 or more, so this fires exactly when it hits 0;
        // GameLost reloads the active scene.
        if (_oxygen <= 0)
        {
            GameLost();
        }
        // Rage mode starts at 1.95 times the maximum and drains until rage falls below the
        // maximum, then resets to 0. With a maximum of 10 and decay 1.3, that lasts about 7.3 s.
        if (_rage / _maxRage >= 1.95f)
        {
            _inRageMode = true;
        }

        if (_inRageMode == true)
        {
            if (_rage / _maxRage < 1f)
            {
                _rage = 0;
                _inRageMode = false;
            }
        }
    }

    public void MakeFishScared(Transform _target)
    {
        // With a cast distance of 0, this finds every fish collider overlapping a 10 by 5 box
        // centered on the target. Each hit needs a FishScript.
        RaycastHit2D[] _allFish = Physics2D.BoxCastAll(_target.position, new Vector2(10,5), 0, transform.right, 0, _fishLayerMask);
        if (_allFish.Length != 0)
        {
            for (int i = 0; i < _allFish.Length; i++)
            {
                _allFish[i].collider.gameObject.GetComponent<FishScript>()._isScared = true;
            }
        }
    }

    public void OnDash(Vector3 _prevPos)
    {
        // Slow motion starts once the player is closer than half its distance from the fish at
        // _prevPos, unless _skip is set; starting 8 away, it slows below 4. _selectedFish must be
        // set.
        if (Mathf.Abs((transform.position - _selectedFish.transform.position).magnitude) < Mathf.Abs((_prevPos - _selectedFish.transform.position).magnitude)/2 && !_skip)
        {
            // Update copies this into Time.timeScale; the sound flag makes each enter and exit
            // sound play once per transition.
            _gameSpeed = 0.2f;
            _inRange = true;
            if (!_hasPlayedSlowMoSound)
            {
                AudioManager._instance.PlayAudio(AudioEvent.PEnterSlowMo, gameObject);
                _hasPlayedSlowMoSound = true;
            }
        }
        else
        {
            _gameSpeed = 1;
            _inRange = false;
            if (_hasPlayedSlowMoSound)
            {
                AudioManager._instance.PlayAudio(AudioEvent.PExitSlowMo, gameObject);
                _hasPlayedSlowMoSound = false;
            }
        }
    }

    private void GameLost()
    {
        AudioManager._instance.PlayAudio(AudioEvent.PStopBreathing, gameObject);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Damage()
    {
        // Oxygen can go below 0 here until UpdateUI clamps it and ends the game.
        _oxygen -= 2;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        print(collision.collider.gameObject.layer);
        // Layer 7 costs oxygen, and layer 10 sends the player to the main menu.
        if (collision.collider.gameObject.layer == 7)
        {
            Damage();
        }
        else if (collision.collider.gameObject.layer == 10)
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
