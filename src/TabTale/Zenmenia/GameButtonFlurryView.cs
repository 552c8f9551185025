/*
 * Sends a named analytics event with paired parameter names and values when the object is tapped,
 * or when another view calls SendFlurryData directly.
 */
using TabTale.Plugins.Adjust;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class GameButtonFlurryView : GameView, 
		IPointerClickHandler
	{
	

		public bool   needSceneId = false;
		public string eventName;
		public string[] parameterNams, parameterValues;
		public GameSceneId sceneId;
		
		#region Inject

		[Inject]
		public GamePluginManager pluginManager { get; set;}

		[Inject]
		public GameData gameData { get; set;}

		#endregion
		
		protected override void OnRegister ()
		{
			base.OnRegister ();
		

		}
		protected override void OnUnRegister ()
		{

			base.OnUnRegister ();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			SendFlurryData();
		}

		public void SendFlurryData ()
		{

			// Names and values are matched by index, so lists of different lengths send nothing
			// and only log an error.
			if( parameterNams.Length != parameterValues.Length ){
				Debug.LogError(transform.name + " Flurry Parameter Count Error !" );
				return;
			}

			// At a scene value of 100 or more, the scene's completion timing is ended before the
			// click is recorded.
			if( gameData.GetSceneValue(sceneId) >= 100){
				pluginManager.EndCurSceneComplteDurationFlurry(sceneId);
			}


			pluginManager.CommonButtonClickRecord(eventName,parameterNams,parameterValues,needSceneId);

		}

	}

}
