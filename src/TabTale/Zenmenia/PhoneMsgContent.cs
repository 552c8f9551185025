/*
 * The messages of one phone message type, and the layout they use unless an item names its own.
 */
using System;
using UnityEngine;

namespace TabTale.Zenmenia
{
    [Serializable]
    public class PhoneMsgContent
    {
        public PhoneMsgType type;
        public Transform trans;
        public PhoneContentItem[] content;
    }
}
