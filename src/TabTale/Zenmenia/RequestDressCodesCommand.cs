/*
 * Calls RandromPropertys on the shared GameData, then dispatches DressCodesChangeSignal. Listeners
 * therefore hear of the change only after that call has returned.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    public class RequestDressCodesCommand : Command
    {
        [Inject]
        public GameData gameData { get; set; }
        
        [Inject]
        public DressCodesChangeSignal dressCodesChangeSignal { get; set; }
        
        public override void Execute()
        {           
            Retain();
            gameData.RandromPropertys();
            dressCodesChangeSignal.Dispatch();
            Release();
        }              
    }
    


    /// <summary>
    /// Parameterless signals: one requests a reroll, the other announces that it happened.
    /// </summary>
    public class RequestDressCodesSignal : Signal{ }
    public class DressCodesChangeSignal : Signal { }
}
