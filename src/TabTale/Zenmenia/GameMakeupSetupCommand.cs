/*
 * Configures the makeup painter for one category. The injected category picks the step type,
 * layer, brush and canvas masks and a brush size, and the injected texture becomes the pattern.
 * The filled MakeupStepData is then handed to the controller. Lip and cheek categories go through
 * SetMakeupData and UpdateBrushSize, while eyeline and eye shadow use the eye-shadow variants of
 * both calls.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
	public class GameMakeupSetupCommand : Command 
	{
		[Inject]
		public AssetCategoryType targetCategoryType { get ; set ; }

		[Inject]
		public Texture2D targetTexture { get ; set ; }

		[Inject]
		public MakeupStepData makeupStepData { get ; set ; }

		[Inject]
		public GameMakeupController makeupController { get ; set ; }

		/// <summary>
		/// Chosen per category and pushed to the controller after the switch: 50 for lips, 100 for
		/// cheek and 65 for the two eye categories.
		/// </summary>
		private float brushSize = 0f;

		private Texture2D brushTexture;

		/// <summary>
		/// Set by every handled case; a category outside the five cases configures nothing and,
		/// with this still false on a new command, sends no brush size.
		/// </summary>
		private bool updateBrushSize;

		public override void Execute () 
		{
			switch(targetCategoryType)
			{
			case AssetCategoryType.Makeup_Lipstick:
				updateBrushSize = true;
				brushTexture = Resources.Load("brush/brush",typeof(Texture)) as Texture2D;;
				brushSize = 50f;
				makeupStepData.stepType = MakeupStepType.LipStick;
				// Lipstick and lipgloss share layer 1 and the lipstick mask and differ only in
				// stepType.
				makeupStepData.layerId = 1;
				makeupStepData.brushMask = brushTexture;
				makeupStepData.eraseMask = brushTexture;
				makeupStepData.canvasMask = Resources.Load("Makeup/lipstick_mask") as Texture2D;
				makeupStepData.patternMask = targetTexture;
				makeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				makeupController.SetMakeupData (makeupStepData);
				break;
			case AssetCategoryType.Makeup_Lipgloss:
				updateBrushSize = true;
				brushTexture = Resources.Load("brush/brush",typeof(Texture)) as Texture2D;;
				brushSize = 50f;
				makeupStepData.stepType = MakeupStepType.LipGloss;
				makeupStepData.layerId = 1;
				makeupStepData.brushMask = brushTexture;
				makeupStepData.eraseMask = brushTexture;
				makeupStepData.canvasMask = Resources.Load("Makeup/lipstick_mask") as Texture2D;
				makeupStepData.patternMask = targetTexture;
				makeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
			makeupController.SetMakeupData (makeupStepData);
				break;
			case AssetCategoryType.Makeup_Cheek:
				updateBrushSize = true;
				brushTexture = Resources.Load("brush/brush",typeof(Texture)) as Texture2D;;
				brushSize = 100f;
				makeupStepData.stepType = MakeupStepType.Cheek;
				makeupStepData.layerId = 2;
				makeupStepData.brushMask = brushTexture;
				makeupStepData.eraseMask = brushTexture;
				makeupStepData.canvasMask = Resources.Load("Makeup/cheek_mask") as Texture2D;
				makeupStepData.patternMask = targetTexture;
				makeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				makeupController.SetMakeupData (makeupStepData);
				break;
			case AssetCategoryType.Makeup_Eyeline:
				updateBrushSize = true;
				brushTexture = Resources.Load("brush/brush",typeof(Texture)) as Texture2D;;
				brushSize = 65f;
				makeupStepData.stepType = MakeupStepType.EyeLine;
				// Eyeline uses layer 4 but is routed to SetMakeupEyeShadowData, like eye shadow on
				// layer 3.
				makeupStepData.layerId = 4;
				makeupStepData.brushMask = brushTexture;
				makeupStepData.eraseMask = brushTexture;
				makeupStepData.canvasMask = Resources.Load("Makeup/eyeline_mask") as Texture2D;
				makeupStepData.patternMask = targetTexture;
				makeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				makeupController.SetMakeupEyeShadowData (makeupStepData);
				break;
			case AssetCategoryType.Makeup_EyeShadow:
				updateBrushSize = true;
				brushTexture = Resources.Load("brush/brush",typeof(Texture)) as Texture2D;;
				brushSize = 65f;
				makeupStepData.stepType = MakeupStepType.EyeShadow;
				makeupStepData.layerId = 3;
				// Eye shadow loads its brush and erase masks with separate Resources.Load calls on
				// the same path instead of reusing brushTexture.
				makeupStepData.brushMask = Resources.Load("brush/brush") as Texture2D;
				makeupStepData.eraseMask = Resources.Load("brush/brush") as Texture2D;
				makeupStepData.canvasMask = Resources.Load("Makeup/eyeshadow_mask") as Texture2D;
				makeupStepData.patternMask = targetTexture;
				makeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
				makeupController.SetMakeupEyeShadowData (makeupStepData);
				break;
			}
			if (updateBrushSize) 
			{
				// Mirrors the routing in the switch: the two eye categories take the eye-shadow
				// brush size and the rest take the normal one; e.g. Makeup_Cheek sends 100 to
				// UpdateBrushSize.
				if (targetCategoryType != AssetCategoryType.Makeup_EyeShadow && targetCategoryType != AssetCategoryType.Makeup_Eyeline) 
				{
					makeupController.UpdateBrushSize (brushSize);
				} 
				else 
				{
					makeupController.UpdateEyeShadowBrushSize (brushSize);
				}
			}	
		}
	}
}
