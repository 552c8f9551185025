/*
 * Makes the attached object pulse between scale 1.1 and 1 every half second while enabled.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;

public class MapNewButton : GameView
{
	[Inject]
	public GameRecordStateModel recordStateModel{
		get;
		set;
	}

    #region MonoBehaviour

    protected override void OnRegister()
    {
        base.OnRegister();
    }

	void OnEnable () {
		
		// The coroutine is started by name because StopCoroutine with a string only stops
		// coroutines that were started with that same string.
		this.StartCoroutine ("NewBtnAni");
	}

	void OnDisable () {
		

		this.StopCoroutine ("NewBtnAni");
	}

	IEnumerator NewBtnAni () {
		
		while (true) {

			LeanTween.scale (this.gameObject,Vector3.one*1.1f, 0.5f);
			
			yield return new WaitForSeconds (0.5f);
			
			LeanTween.scale (this.gameObject,Vector3.one, 0.5f);
			
			yield return new WaitForSeconds (0.5f);
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		
	}


    #endregion
}
