/*
 * One message a phone popup can show: its text key (shown as "txt_message_" + key), its button
 * text keys ("invitation_txt_" + key), the scene its button leads to, and an optional layout.
 */
using System;
using UnityEngine;

namespace TabTale.Zenmenia
{
    [Serializable]
    public class PhoneContentItem
    {
        public Transform trans;
        public GameSceneId btnSceneId;
        public string contentLocalization;
        public string[] btnLocalization;
    }
}
