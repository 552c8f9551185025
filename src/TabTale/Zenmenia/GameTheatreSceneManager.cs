/*
 * Plays a fixed dance sequence on a character's Animation during development: pressing A starts a
 * coroutine that plays each listed clip in turn.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class GameTheatreSceneManager :MonoBehaviour
    {
		public Animation charaterAnimation;
		
		public string[] sequence ={"02","07","10","11","12"};

		private void Update ()
		{
			if(Input.GetKeyDown(KeyCode.A))
			{
				//開発用すべて再生処理
				StartCoroutine(PlayCharaterAnimation());
			}
		}

		private IEnumerator PlayCharaterAnimation()
		{
			for (int i = 0; i < charaterAnimation.GetClipCount() && i < sequence.Length; i++) 
			{
				// Each entry is appended to a prefix, so "02" gives "dance_002"; the loop stops at
				// the clip count or the sequence length, whichever is smaller.
				charaterAnimation.clip = charaterAnimation.GetClip ("dance_0" + sequence [i]);
				charaterAnimation.Play ();
				charaterAnimation ["dance_0" + sequence [i]].speed = 1.1f;
				while (charaterAnimation.isPlaying) 
				{
					yield return new WaitForEndOfFrame();
				}

			}

		}
    }
}
