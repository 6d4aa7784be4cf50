/*
 * Drives one enemy creature: it loads settings from a FishScriptObj asset, outlines itself when
 * the player can reach it, starts a dash when clicked and resolves hits. ClickFish sets
 * PlayerScript._selectedFish and runs _DashToFish, which moves the player onto the fish, shows a
 * left or right mouse prompt and on arrival either deals a hit or pushes the player back. Other
 * fish use DamageDash to take damage when the dashing player passes through them. DeathPlayer
 * applies every hit, destroying the fish at zero health or swapping its sprite and knocking it
 * away. State is shared through PlayerScript fields such as _inDash, _selectedFish and the mouse
 * flags.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;

public class FishScript : MonoBehaviour
{
    public FishScriptObj _fishScriptobj;

    [HideInInspector]
    public int _fishhealth = 2;

    [HideInInspector]
    public bool _targetable = true;

    [HideInInspector]
    public SpriteRenderer _fishrend;

    [HideInInspector]
    public Sprite[] _fishSprites;

    private PlayerScript _playerScript;
    public ParticleSystem _explode;
    public ParticleSystem _hurtBlood;
    public Rigidbody2D _rb;
    public Sprite[] _clickUI;
    public SpriteRenderer _mouseUIRenderer;

    private Tween _scaleTween;

    public bool _fishInrange;

    public GameObject _outline;
    public SpriteRenderer _outlineRend;

    private bool _allreadyHit;

    private bool[] _whatButtonPress;

    public CircleCollider2D _col;

    public bool _isTutorialFish;
    public GameObject _tutorial;

    public TMP_Text _TutorialText;
    public string _nextText;

    public enum WhatCreature
    {
        smallFish,
        normalFish,
        turtle,
        squid
    }

    public WhatCreature _whatFish;
    public enum WhatFishEmotion
    {
        run,
        attack
    }

    public enum WhatCombo
    {
        left,
        right
    }

    [Header("Fish selection")]
    [Tooltip("Which mousebutton needs to be pressed to attack this fish")]
    [SerializeField] private WhatCombo _whatCombo;
    private void Awake()
    {
        // During a dash this array is indexed by current health, and true means the right button
        // is wanted. Example: health 2 reads index 2, so the array needs at least starting health
        // plus one entries.
        _whatButtonPress = _fishScriptobj._mouseHitLeft;

        _targetable = _fishScriptobj._targetable;

        // Maps the asset's creature kind onto this class's enum of the same names.
        SetFishEnum();

        _fishhealth = _fishScriptobj._fishhealth;

        _fishSprites = _fishScriptobj._fishSprites;
        _fishrend = GetComponent<SpriteRenderer>();
    }

    void SetFishEnum()
    {
        switch (_fishScriptobj._whatFish)
        {
            case FishScriptObj.WhatCreature.smallFish:
                _whatFish = WhatCreature.smallFish;
                break;
            case FishScriptObj.WhatCreature.normalFish:
                _whatFish = WhatCreature.normalFish;
                break;
            case FishScriptObj.WhatCreature.turtle:
                _whatFish = WhatCreature.turtle;
                break;
            case FishScriptObj.WhatCreature.squid:
                _whatFish = WhatCreature.squid;
                break;
        }
    }
    void UpdateOutline()
    {
        _outlineRend.sprite = _fishrend.sprite;
    }
    void Start()
    {
        // Sprite 0 is the unhurt look; DeathPlayer switches to index 1 or 2 as health drops.
        _fishrend.sprite = _fishSprites[0];
        _mouseUIRenderer.enabled = false;
        _playerScript = FindAnyObjectByType<PlayerScript>();

        _col.radius = _fishScriptobj._coliderRadius;

        if(_whatFish == WhatCreature.smallFish)
        {
            // Small fish get a random hue offset between -180 and 180 on their own material
            // instance.
            GetComponent<Renderer>().material.SetFloat("_ColorOffset", Random.Range(-180f, 180f));
        }

    }

    private void Update()
    {
        // Copies the body sprite to the outline each frame so it still matches after DeathPlayer
        // swaps sprites.
        UpdateOutline();

        // While some fish is the dash target, every other fish checks whether the dash passes
        // through it; _allreadyHit limits this to one hit per dash.
        if (!_allreadyHit && _playerScript._selectedFish != null)
        {
            DamageDash();
        }

        // Cleared once the dash ends, so the next dash can hit this fish again.
        if (!_playerScript._inDash)
        {
            _allreadyHit = false;
        }

        // Clicks are only checked while no target is set, so one dash runs at a time.
        if (_playerScript._selectedFish == null)
        {
            ClickFish();
        }

        // The outline shows inside a box of half-width 8 and half-height 5.5 around the player,
        // beyond 1.5 units and only when targetable, the same bounds IsFishInRange uses for a
        // click. Example: offset (7, 5) is inside, about 8.6 away, so it is outlined.
        if (Mathf.Abs(transform.position.y - _playerScript.transform.position.y) < 5.5f && Mathf.Abs(transform.position.x - _playerScript.transform.position.x) < 8f)
        {
            if (Mathf.Abs((transform.position - _playerScript.transform.position).magnitude) > 1.5f && _targetable)
            {
                _outline.SetActive(true);
                return;
            }
            
        }

        _outline.SetActive(false);
    }

    void FixedUpdate()
    {
        // A scared fish within 30 units pushes itself away from the player along x every physics
        // step, flipping both sprites to face the way it swims.
        if (_isScared)
        {
            if (Mathf.Abs((transform.position - _playerScript.transform.position).magnitude) < 30)
            {
                if (transform.position.x - _playerScript.transform.position.x < 0)
                {

                    _fishrend.flipX = false;
                    _outlineRend.flipX = false;
                    _rb.AddForce(-Vector3.right, ForceMode2D.Force);
                }
                else
                {
                    _fishrend.flipX = true;
                    _outlineRend.flipX = true;
                    _rb.AddForce(Vector3.right, ForceMode2D.Force);
                }
            }
        }
    }
    private bool IsFishInRange(Transform _target)
    {
        if (Mathf.Abs(_target.position.y - _playerScript.transform.position.y) < 5.5f && Mathf.Abs(_target.position.x - _playerScript.transform.position.x) < 8f)
        {
            if (Mathf.Abs((transform.position - _playerScript.transform.position).magnitude) > 1.5f)
            {
                print(transform.position.x - _playerScript.transform.position.x);
                return true;
            }
        }
        return false;
    }
    public void ClickFish()
    {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A zero-direction raycast tests only the point under the cursor, limited to the player's
        // fish layer mask.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(mousePosition.x, mousePosition.y), Vector2.zero, 999f, _playerScript._fishLayerMask);       

        if (hit.collider != null && hit.collider.gameObject == this.gameObject)
        {
            // Every fish runs this each frame, but only the one the ray hit acts on the click.
            if (_playerScript._leftMousePressed && IsFishInRange(hit.collider.gameObject.transform) && _targetable)
            {
                _playerScript._selectedFish = hit.collider.gameObject;
                StartCoroutine(_DashToFish(hit.collider.gameObject));

                Debug.Log(hit.collider.gameObject.name);
            }
        }
    }

    private void DamageDash()
    {
        // Hits only while the player is dashing, within 1 unit, and this fish is not the dash
        // target; the target's hit is resolved in _DashToFish.
        if (Mathf.Abs((transform.position - _playerScript.transform.position).magnitude) < 1f && _playerScript._inDash && _playerScript._selectedFish != this.gameObject)
        {
            _fishhealth--;
            AudioManager._instance.PlayAudio(AudioEvent.PPlayAttack, gameObject);
            _playerScript._screenShake.GenerateImpulse();
            DeathPlayer(_playerScript.transform);
            _allreadyHit = true;
        }
    }

    /// <summary>
    /// Runs on the clicked fish, so _target is this fish's own object.
    /// </summary>
    public IEnumerator _DashToFish(GameObject _target)
    {
        bool _sucsess = false;

        Vector3 _prevPos = _playerScript.transform.position;

        bool _doPlayonce = false;


        AudioManager._instance.PlayAudio(AudioEvent.PPlayDash, _playerScript.gameObject);
        float _dashTime = 0;

        // _inDash lets DamageDash fire along the path and keeps other fish from resetting
        // _allreadyHit until the dash ends.
        _playerScript._inDash = true;

        _playerScript._leftMousePressed = false;
        // Clearing the mouse flags means the prompt needs a fresh click during the dash, not the
        // click that started it.
        RestInput();

        _playerScript._spriteRend.sprite = _playerScript._punchSprite;

        // Faces the player sprite toward the fish; equal x leaves the flip as it was.
        if (_playerScript.transform.position.x - transform.position.x > 0)
        {
            _playerScript._spriteRend.flipX = true;
        }
        else if (_playerScript.transform.position.x - transform.position.x < 0)
        {
            _playerScript._spriteRend.flipX = false;
        }

        _playerScript._cinemachineCamera.Target.TrackingTarget = _playerScript._selectedFish.transform;

        // Loops until the player is within 0.05 units of the fish; the fish may still move, so the
        // end point follows it.
        while (Mathf.Abs((_playerScript.transform.position - _target.transform.position).magnitude) > 0.05f)
        {
            if(_isTutorialFish)
            {
                _TutorialText.text = _nextText;
            }

            // The Lerp factor grows by deltaTime times _dashFactor and Vector2.Lerp clamps it at
            // 1, so the player then sits on the fish. Example: _dashFactor 4 at 60 fps reaches 1
            // after about 15 frames.
            _playerScript.transform.position = Vector2.Lerp(_prevPos, _target.transform.position, _dashTime);

            _dashTime += Time.deltaTime * _playerScript._dashFactor;
            _playerScript.OnDash(_prevPos);

            // When PlayerScript reports _inRange the prompt shows; the first time in a dash it
            // scales up, sets the dash zoom and plays the cue for the wanted button.
            if (_playerScript._inRange)
            {
                _mouseUIRenderer.enabled = true;

                if (!_doPlayonce)
                {
                    _scaleTween = _mouseUIRenderer.transform.DOScale(new Vector3(10, 10, 10), 0.4f);
                    _playerScript._orthoToSize = _playerScript._dashZoom;
                    _doPlayonce = true;
                    if (_whatButtonPress[_fishhealth])
                        AudioManager._instance.PlayAudio(AudioEvent.PIndicatorRC, _playerScript.gameObject);
                    else
                        AudioManager._instance.PlayAudio(AudioEvent.PIndicatorLC, _playerScript.gameObject);
                }
                // False at the current health index wants the left button; pressing the other
                // button only sets _skip with no success, while rage mode succeeds with either.
                if (!_whatButtonPress[_fishhealth])
                {
                    _mouseUIRenderer.sprite = _clickUI[0];

                    if (_playerScript._leftMousePressed || _playerScript._inRageMode)
                    {
                        _playerScript._spriteRend.sprite = _playerScript._punchSprite;
                        _sucsess = true;
                        _playerScript._skip = true;
                    }
                    else if (_playerScript._rightMousePressed)
                    {
                        _playerScript._skip = true;
                    }

                    print(_whatCombo);
                }
                else
                {
                    _mouseUIRenderer.sprite = _clickUI[1];

                    if (_playerScript._rightMousePressed || _playerScript._inRageMode)
                    {
                        _sucsess = true;
                        _playerScript._skip = true;
                    }
                    else if (_playerScript._leftMousePressed)
                    {
                        _playerScript._skip = true;
                    }

                    print(_whatCombo);
                }
            }

            yield return null;
        }
        // On arrival the prompt is hidden and reset to scale 3, and _gameSpeed drops to 0.2 for a
        // 0.1 s pause.
        _playerScript._inDash = false;
        _allreadyHit = false;
        _mouseUIRenderer.enabled = false;
        _scaleTween.Kill();
        _mouseUIRenderer.transform.localScale = new Vector3(3, 3, 3);

        _playerScript._gameSpeed = 0.2f;

        AudioManager._instance.PlayAudio(AudioEvent.PExitSlowMo, gameObject);

        if (_sucsess)
        {
            _playerScript._screenShake.GenerateImpulse();
            // Health 1 means this hit will kill the fish, which selects the delayed big attack
            // sound.
            if (_fishhealth == 1 || (_playerScript._inRageMode && _fishhealth == 1))
            {
                AudioManager._instance.PlayAudio(AudioEvent.PPlayBigAttackDelay, gameObject);
            }
            else
            {
                AudioManager._instance.PlayAudio(AudioEvent.PPlayBigAttack, gameObject);
            }
        }
        else
        {
            AudioManager._instance.PlayAudio(AudioEvent.PPlayHurt, _playerScript.gameObject);
        }

        _playerScript._cinemachineCamera.Target.TrackingTarget = _playerScript._camTarget;
        RestInput();

        // Realtime wait, so the pause lasts 0.1 s regardless of time scale.
        yield return new WaitForSecondsRealtime(0.1f);

        _playerScript._gameSpeed = 1f;
        _playerScript._spriteRend.sprite = _playerScript._normalSprite;


        if (_sucsess)
        {
            // A successful hit gives one oxygen and takes one health; rage mode skips the rage
            // gain and pushes the player on along the dash with 30 instead of 10.
            _playerScript._oxygen++;

            if(_playerScript._inRageMode)
            {
                _fishhealth--;
                _playerScript._rb.AddForce(((_prevPos - _target.transform.position).normalized) * -30f, ForceMode2D.Impulse);
            }
            else
            {
                _fishhealth--;
                _playerScript._rage += _playerScript._ragedadd;
                _playerScript._rb.AddForce(((_prevPos - _target.transform.position).normalized) * -10f, ForceMode2D.Impulse);
            }          
            
            // DeathPlayer negates this start-to-fish direction inverse, so the fish is knocked
            // onward in the direction the player dashed.
            DeathPlayer(_playerScript.transform, ((_prevPos - transform.position).normalized));

            _playerScript.MakeFishScared(_playerScript.transform);

            if (_isTutorialFish)
            {
                _tutorial.gameObject.SetActive(false);
            }
        }
        else
        {
            // A miss costs the fish no health; Launch pushes the player back toward where the dash
            // started.
            StartCoroutine(Launch(_prevPos, _target.transform));
        }

        // These resets end the dash; a null _selectedFish lets ClickFish run again on every fish.
        _playerScript._orthoToSize = _playerScript._originalOrthoToSize;
        _playerScript._selectedFish = null;
        _playerScript._skip = false;

        yield return null;
    }

    private IEnumerator Launch(Vector3 _prevPos, Transform _target)
    {
        float _timer = 0;

        // Waits 0.1 s of scaled game time before pushing.
        yield return new WaitForSeconds(0.1f);

        // Force is added once a frame until the summed deltaTime reaches 1, a push over a second.
        while(_timer < 1f)
        {
            _playerScript._rb.AddForce(((_prevPos - _target.transform.position).normalized) * 20f ,ForceMode2D.Force);

            _timer += Time.deltaTime;
            yield return null;
        }

        yield return null;
    }
    
    /// <summary>
    /// Applies a hit that has already lowered _fishhealth. Without _throwDir the direction runs
    /// from this fish to the hitter, and the -20 impulse sends the fish away from it. At zero or
    /// below the explosion moves to the fish at z offset -10 and the fish is destroyed; otherwise
    /// the sprite shows remaining health.
    /// </summary>
    private void DeathPlayer(Transform _objectHitBy, Vector2? _throwDir = null)
    {
        Vector2 _dir;
        
        if (_throwDir == null)
        {
            _dir = (_objectHitBy.position - transform.position).normalized;
        }
        else
        {
            _dir= (Vector2)_throwDir;
        }

        if (_fishhealth <= 0)
        {
            _explode.transform.position = transform.position + new Vector3 (0,0,-10);
             _explode.Play();
            Destroy(gameObject);
        }
        else
        {
            switch(_whatFish)
            {
                case WhatCreature.turtle:

                    // Turtles and squids use sprite 2 at health 2 or less and sprite 1 above, so
                    // their assets need three sprites; normal fish change to sprite 1 only at
                    // health 1, and small fish keep sprite 0.
                    if(_fishhealth <=2)
                    {
                        _fishrend.sprite = _fishSprites[2];
                    }
                    else
                    {
                        _fishrend.sprite = _fishSprites[1];
                    }

                    break;

                case WhatCreature.squid:

                    if (_fishhealth<= 2)
                    {
                        _fishrend.sprite = _fishSprites[2];
                    }
                    else
                    {
                        _fishrend.sprite = _fishSprites[1];
                    }

                    break;

                case WhatCreature.normalFish:
                    if (_fishhealth == 1)
                    {
                        _fishrend.sprite = _fishSprites[1];
                    }
                    break;
            }

            _hurtBlood.transform.position = transform.position + new Vector3(0, 0, -10);

            _hurtBlood.Play();
            _rb.AddForce((_dir) * -20f, ForceMode2D.Impulse);
        }

        // Restores the camera zoom target that the dash prompt changed.
        _playerScript._orthoToSize = _playerScript._originalOrthoToSize;
    }
    private IEnumerator ZoomNear(float _toSize ,float _duration)
    {
        float _fromSize = _playerScript._cinemachineCamera.Lens.OrthographicSize;

        float _timer = 0;
        
        while(_timer < 1)
        {
            _timer = _timer + Time.unscaledDeltaTime * _duration;
            _playerScript._cinemachineCamera.Lens.OrthographicSize = Mathf.MoveTowards(_playerScript._cinemachineCamera.Lens.OrthographicSize, _toSize, 2f * Time.deltaTime);
        }

        yield return null;
    }
    /// <summary>
    /// Clears both mouse flags and their hold timers on PlayerScript so earlier presses cannot
    /// count toward the prompt.
    /// </summary>
    private void RestInput()
    {
        _playerScript._rightMousePressed = false;
        _playerScript._rightMouseTime = 0;

        _playerScript._leftMousePressed = false;
        _playerScript._leftMouseTime = 0;
    }
    private IEnumerator ChangeEmotion()
    {
        yield return null;
    }

    /// <summary>
    /// Read in FixedUpdate; while true the fish flees from the player.
    /// </summary>
    public bool _isScared;

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Layer 7 collisions cost one health and knock the fish away from what hit it.
        if(collision.collider.gameObject.layer == 7)
        {
            _fishhealth--;
            DeathPlayer(collision.transform);
        }
    }
}
