/*
 * Data asset for one creature type; FishScript copies these values into each instance in Awake and
 * Start, so every fish using the asset shares them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FishData", menuName = "ScriptableObjects/FishScriptableobject", order = 1)]
public class FishScriptObj : ScriptableObject
{
    public enum WhatCreature { 
        smallFish,
        normalFish,
        turtle,
        squid
    }

    public Sprite[] _fishSprites;

    public WhatCreature _whatFish;

    public bool[] _mouseHitLeft;
    
    public float _coliderRadius;

    public int _fishhealth = 2;

    public bool _targetable = true;

}
