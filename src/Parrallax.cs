/*
 * Moves a set of background images with the player to make a parallax effect, and wraps each image
 * to the other end of the strip when it drifts too far from the player. Start records each image's
 * starting world position as its offset and its starting height, and takes one image width from
 * the first element. Update then places each image at the player position scaled by
 * _moveResistance plus that offset. With _YIsLocked set, only x follows the player, y stays at the
 * recorded height and z is 0.
 */
using DG.Tweening;
using Unity.Cinemachine;
using UnityEngine;

public class Parrallax : MonoBehaviour
{
    [System.Serializable]
    public struct Bachgroundimage
    {
        public Transform _backgroundImagestransforms;
        /// <summary>
        /// Start overwrites this with the image's world position, so any inspector value is
        /// replaced; the wrap logic in Update shifts only its x.
        /// </summary>
        public Vector3 _offsetPos;
        /// <summary>
        /// Filled by Start with the starting height and used as the fixed y while _YIsLocked is
        /// set.
        /// </summary>
        public float YVal;
    }
    public Bachgroundimage[] _backgroundImages;
    public Transform _player;
    public float _moveResistance;
    private float _prefferedWidth;

    public bool _YIsLocked;

    private void Start()
    {
        // Only element 0 is measured, so every image is treated as having this width; a
        // SpriteRenderer is preferred over a Collider2D.
        if (_backgroundImages[0]._backgroundImagestransforms.GetComponent<SpriteRenderer>() != null)
        {
            _prefferedWidth = _backgroundImages[0]._backgroundImagestransforms.GetComponent<SpriteRenderer>().bounds.size.x;
        }
        else if (_backgroundImages[0]._backgroundImagestransforms.GetComponent<Collider2D>() != null)
        {
            _prefferedWidth = _backgroundImages[0]._backgroundImagestransforms.GetComponent<Collider2D>().bounds.size.x;
        }
        for (int i = 0; i < _backgroundImages.Length; i++)
        {
            _backgroundImages[i]._offsetPos = _backgroundImages[i]._backgroundImagestransforms.position;
            _backgroundImages[i].YVal = _backgroundImages[i]._backgroundImagestransforms.position.y;
        }
    }

    private void Update()
    {
        for (int i = 0; i < _backgroundImages.Length; i++)
        {
            print(_prefferedWidth);
            // The strip is width times image count long, so an image more than half of that behind
            // the player jumps one strip length ahead. For example, with width 20 and 3 images the
            // limit is 30, and the offset moves by 60.
            if (_backgroundImages[i]._backgroundImagestransforms.position.x - _player.position.x < -_prefferedWidth*_backgroundImages.Length/2)
            {
                _backgroundImages[i]._offsetPos.x += _prefferedWidth * _backgroundImages.Length;
            }
            else if (_backgroundImages[i]._backgroundImagestransforms.position.x - _player.position.x > _prefferedWidth * _backgroundImages.Length / 2)
            {
                _backgroundImages[i]._offsetPos.x -= _prefferedWidth * _backgroundImages.Length;
            }
            
            // Locked mode ignores the player's y and offset y, so the images only slide sideways.
            if (_YIsLocked)
            {
                _backgroundImages[i]._backgroundImagestransforms.position = new Vector3(
                    (_player.position.x * _moveResistance) + _backgroundImages[i]._offsetPos.x,
                    _backgroundImages[i].YVal,
                    0);
            }
            else
            {
                _backgroundImages[i]._backgroundImagestransforms.position = (_player.position * _moveResistance) + _backgroundImages[i]._offsetPos;
            }
        }
    }
}
