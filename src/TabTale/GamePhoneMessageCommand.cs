/*
 * A StrangeIoC command that gets a modality manager by injection and keeps a resource path string.
 */
using UnityEngine;
using TabTale.Zenmenia;
using strange.extensions.command.impl;

namespace TabTale
{
    public class GamePhoneMessageCommand : Command
    {
        [Inject]
        public IModalityManager modalityManager { get; set; }

        public override void Execute()
        {
        }

        private string mTargetPrefabName = "PhoneMessage/PhoneMessagePopup";
    }
}
