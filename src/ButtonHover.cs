/*
 * Animates a UI button on pointer events and routes its clicks by ButtonType. Enter and exit swap
 * the Image sprite, play a hover sound through AudioManager and tween the scale toward hoverScale
 * or back to the scale captured in Awake, while a press tweens toward clickScale. Release plays a
 * click sound for Shelf buttons, and for Start and Fish hands off to MenuManager.StartGame, which
 * moves the menu gloves and then loads GameScene or just pops the fish. Each event starts its own
 * ScaleButton coroutine, and earlier ones keep running alongside it.
 */
using AK.Wwise;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public enum ButtonType { Shelf, Start, Fish };

    [SerializeField] private ButtonType buttonType;

    [SerializeField] private Vector3 hoverScale;
    [SerializeField] private Vector3 clickScale;

    [SerializeField] private float transformTime = 0.5f;

    private Vector3 normalScale;

    private RectTransform trans;

    public Sprite _unselected;
    public Sprite _selected;
    public Image _image;

    private void Awake()
    {
        trans = GetComponent<RectTransform>();
        // normalScale is read once here, so the exit tween returns to whatever scale the button
        // had when it woke.
        normalScale = trans.localScale;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        switch (buttonType)
        {
            case ButtonType.Shelf:
                AudioManager._instance.PlayAudio(AudioEvent.MPlayHoverOverButton, gameObject);
                _image.sprite= _selected;
                break;
            case ButtonType.Start:
                AudioManager._instance.PlayAudio(AudioEvent.MPlayHoverOverStartGame, gameObject);
                _image.sprite = _selected;
                break;
            case ButtonType.Fish:
                // Fish buttons reuse the start-game hover sounds.
                AudioManager._instance.PlayAudio(AudioEvent.MPlayHoverOverStartGame, gameObject);
                _image.sprite = _selected;
                break;
        }
        StartCoroutine(ScaleButton(transform.localScale, hoverScale, transformTime));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        switch (buttonType)
        {
            case ButtonType.Shelf:
                AudioManager._instance.PlayAudio(AudioEvent.MPlayHoverOffButton, gameObject);
                _image.sprite = _unselected;
                break;
            case ButtonType.Start:
                AudioManager._instance.PlayAudio(AudioEvent.MPlayHoverOffStartGame, gameObject);
                _image.sprite = _unselected;
                break;
            case ButtonType.Fish:
                AudioManager._instance.PlayAudio(AudioEvent.MPlayHoverOffStartGame, gameObject);
                _image.sprite = _unselected;
                break;
        }
        StartCoroutine(ScaleButton(transform.localScale, normalScale, transformTime));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        StartCoroutine(ScaleButton(transform.localScale, clickScale, transformTime));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        switch (buttonType)
        {
            case ButtonType.Shelf:
                AudioManager._instance.PlayAudio(AudioEvent.MPlayPressButton, gameObject);
                break;
            case ButtonType.Start:
                // The true argument selects StartGame's voice-over and video branch before
                // GameScene loads.
                StartCoroutine(MenuManager._instance.StartGame(transform, true, "GameScene"));
                break;
            case ButtonType.Fish:
                // The extra true marks a fish pop: StartGame destroys this button and loads no
                // scene.
                StartCoroutine(MenuManager._instance.StartGame(transform, true, "GameScene", true));
                break;
        }
    }

    /// <summary>
    /// The step is deltaTime / time, so timer is the fraction done and reaches 1 after time seconds.
    /// </summary>
    private IEnumerator ScaleButton(Vector3 from, Vector3 to, float time)
    {
        float timer = 0;
        // The tween starts from the live scale and moves by the offset to minus from; since from
        // is also the scale at call time, it ends at to. Example: x from 1 to 1.2 gives 1.1
        // halfway.
        Vector3 trueFrom = transform.localScale;

        while (timer < 1)
        {
            timer += Time.deltaTime / time;
            trans.localScale = Vector3.Lerp(trueFrom, trueFrom + (to - from), timer);
            yield return null;
        }
        trans.localScale = to;
    }

    public void CreditFunction()
    {
        // With no black screen and _playStart false the video part is skipped, so Credits loads
        // about 1.7 s after the click (0.15 + 0.55 + 1).
        StartCoroutine(MenuManager._instance.StartGame(transform, false, "Credits", false, false));
    }
}
