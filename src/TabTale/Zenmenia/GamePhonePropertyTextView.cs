/*
 * Writes the current master or deputy property from GameData into this object's Text once at
 * Start, depending on isMaster.
 */
using strange.extensions.signal.impl;

using UnityEngine;
using UnityEngine.UI;
namespace TabTale.Zenmenia{
	public class GamePhonePropertyTextView : GameView {
		
		public bool isMaster = true;

		void Start () {

			if(isMaster){

				transform.GetComponent<Text>().text = gameData.CurMasterProperty;
			}
			else{

				transform.GetComponent<Text>().text = gameData.CurDeputyProperty;
			}
		}


		[Inject]
		public GameData gameData{

			get;
			set;
		}

	}
}
