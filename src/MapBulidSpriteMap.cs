/*
 * Serializable pair of a scene id and a sprite, used to choose building art.
 */
using System;
using UnityEngine;
using TabTale.Zenmenia;

[Serializable]
public class MapBulidSpriteMap
{
    public TabTale.Zenmenia.GameSceneId id;
    public Sprite sprite;
}
