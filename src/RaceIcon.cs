/*
 * Serializable inspector entry pairing a race with its display sprite.
 */
using UnityEngine;

[System.Serializable]
public class RaceIcon
{
    public Race race;
    public Sprite icon;
}
