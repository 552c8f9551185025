/*
 * The picture of a phone message's sender.
 */
using System;
using UnityEngine;

namespace TabTale.Zenmenia
{
    [Serializable]
    public class PhoneSenderSpriteMap
    {
        public PhoneSenderName name;
        public Sprite sprite;
    }
}
