/*
 * A scene-load view: LoadLevel plays the common button click sound on the main layer, then
 * dispatches loadLevelSignal with the serialized bulidSceneId for its listeners to handle.
 */
namespace TabTale.Zenmenia {
	using strange.extensions.context.api;
	using UnityEngine;

	[RequireComponent(typeof(MeshCollider))]
	public class GameLoadLevelModelView : GameView {

		/// <summary> 加载场景ID </summary>
		public GameSceneId bulidSceneId;

		/// <summary> 加载场景信息 </summary>
		[Inject]
		public GameLoadLevelSignal loadLevelSignal { get; set; }

		[Inject]
		public SoundManager soundManager{ get; set;}

		public void LoadLevel() {

			soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
			loadLevelSignal.Dispatch (bulidSceneId);

		}
		
	}
}
