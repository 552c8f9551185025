/*
 * Plays the sound named by soundName on the chosen layer at Start, wrapping the name in a one-item
 * list because PlaySound takes a list.
 */
using System.Collections.Generic;

using TabTale.Zenmenia;

using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
namespace TabTale.Zenmenia
{
	/// <summary>
	/// 背景音乐View
	/// </summary>
	public class GameSoundView: GameView
	{
		
		public string soundName;
		
		public bool loop;
		
		public SoundLayer soundLayer = SoundLayer.Main;
		
		
		[Inject]
		public  SoundManager soundManager{
			
			get;set;
		}

		void Start () {

			List<string> tempList = new List<string>();
			tempList.Add(soundName);
			soundManager.PlaySound(tempList, soundLayer, loop);
		}
	
	}
}
