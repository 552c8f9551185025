using System;
using UnityEngine;
using TabTale.Zenmenia;

[Serializable]
public class MapBulidSpriteMap
{
    public GameSceneId id;
    public Sprite sprite;
}
