/*
 * Prepares the spa face at scene setup. It finds the face mesh under the injected transform,
 * builds a fresh paint kit on it, stores that kit as the controller's main kit, and pre-paints
 * every spa layer. Pimples are stamped at the positions held in GameData, then each spa product
 * layer is filled once with its texture. Execute retains the command and InitSpaPaintTextures
 * releases it after the last layer. The step type, canvas layer and texture chosen for each
 * product must match SpaCleanMainPaintCommand, which later repaints or erases those same layers.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;


namespace TabTale.Zenmenia
{
    public class GameSpaSetupCommand : Command
    {
        [Inject]
        public Transform makeupTarget { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public TallenorMakeupPaintKit makeupPaintKit { get; set; }

        [Inject]
        public GameMakeupController makeupController { get; set; }

        public override void Execute()
        {            
            Retain();

            GameObject targetObj =null;
            var meshRenders = makeupTarget.GetComponentsInChildren<SkinnedMeshRenderer>();
            // The first skinned renderer whose material has _DetailTex3 becomes the target. The
            // search stops there, so child order decides between several matches.
            foreach (var renderer in meshRenders)
            {
                if (renderer.sharedMaterial.HasProperty("_DetailTex3"))
                {
                    targetObj = renderer.gameObject;
                    break;
                }
            }
            makeupController.SetMakeupTarget(targetObj.transform, "_DetailTex1");
            // Replaces the injected kit with one built on the found object;
            // SpaCleanMainPaintCommand later reads it back through mMainMakeupKit.
            makeupPaintKit = new TallenorMakeupPaintKit (targetObj, (string)null);
            makeupPaintKit.IsEraseMode = false;
            makeupController.mMainMakeupKit = makeupPaintKit;
            InitSpaPaintTextures();
        }
        private void InitSpaPaintTextures() {
            PaintPimples();
            PaintOtherSpaTextures(MakeupStepType.FacePainting);        
            PaintOtherSpaTextures(MakeupStepType.EyeShadow);
            PaintOtherSpaTextures(MakeupStepType.Cheek);
            PaintOtherSpaTextures(MakeupStepType.LipStick);
            PaintOtherSpaTextures(MakeupStepType.EyeLine);
            PaintOtherSpaTextures(MakeupStepType.EyeBrow); 
            Release();
        }
        private void PaintPimples() {
            string textPath = " ";
            Texture2D tex;
            // Pimples are painted twice at the same positions: pimple_001 on layer 1 under the
            // LipGloss step, then pimple_002 on layer 101 under PimpleSwab.
            textPath = "Spa/" + "pimple_001";
            tex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
            makeupPaintKit.CurrentStepType = MakeupStepType.LipGloss;
            makeupPaintKit.SetCurrentCanvasLayer(1);
            makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(tex);
            makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(tex);
            makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(tex, TallenorMakeupPattern.FillMode.BrushArea);
            // A fixed size of 32 stamps a small spot, unlike the product fills below, whose size
            // scales with the screen.
            makeupPaintKit.CurrentBrush.Size = 32;

            // PaintEnd after each Paint makes every position its own stroke. An empty position
            // array paints nothing but still leaves the brush configured.
            for (int i = 0; i < gameData.mRandPimplePos.Length; i++)
            {
                makeupPaintKit.Paint(gameData.mRandPimplePos[i]);
                makeupPaintKit.PaintEnd();
            }


            textPath = "Spa/" + "pimple_002";
            tex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
            makeupPaintKit.CurrentStepType = MakeupStepType.PimpleSwab;
            makeupPaintKit.SetCurrentCanvasLayer(101);
            makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(tex);
            makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(tex);
            makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(tex, TallenorMakeupPattern.FillMode.BrushArea);
            makeupPaintKit.CurrentBrush.Size = 32;

            for (int i = 0; i < gameData.mRandPimplePos.Length; i++)
            {
                makeupPaintKit.Paint(gameData.mRandPimplePos[i]);
                makeupPaintKit.PaintEnd();
            }
        }

        private void PaintOtherSpaTextures(MakeupStepType pTargetType) {
            string textPath = "brush/" + "brush";
            Texture2D tex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
            Texture2D maskTex = null;
            // Product layers fill the canvas area under their mask, whereas pimples fill only the
            // brush footprint.
            TallenorMakeupPattern.FillMode fillMode = TallenorMakeupPattern.FillMode.CanvasArea;
            // Step types and layers by product: FacePainting 7 cleanser, EyeShadow 3 mask, Cheek 2
            // nose strip, LipStick 4 steam, EyeLine 5 pouch, EyeBrow 6 concealer. Any other step
            // keeps the previous step and layer and gets a null mask.
            switch (pTargetType)
            {
                case MakeupStepType.FacePainting:
                    makeupPaintKit.CurrentStepType = MakeupStepType.FacePainting;
                    makeupPaintKit.SetCurrentCanvasLayer(7);
                    textPath = "Spa/" + "cleanser_002";
                    maskTex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;
                case MakeupStepType.EyeShadow:
                    makeupPaintKit.CurrentStepType = MakeupStepType.EyeShadow;
                    makeupPaintKit.SetCurrentCanvasLayer(3);
                    textPath = "Spa/" + "mask_004";
                    maskTex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;
                case MakeupStepType.Cheek:
                    makeupPaintKit.CurrentStepType = MakeupStepType.Cheek;
                    makeupPaintKit.SetCurrentCanvasLayer(2);
                    textPath = "Spa/" + "noseStrip_001";
                    maskTex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;
                case MakeupStepType.LipStick:
                    makeupPaintKit.CurrentStepType = MakeupStepType.LipStick;
                    makeupPaintKit.SetCurrentCanvasLayer(4);
                    textPath = "Spa/" + "steam_001";
                    maskTex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;
                case MakeupStepType.EyeLine:
                    makeupPaintKit.CurrentStepType = MakeupStepType.EyeLine;
                    makeupPaintKit.SetCurrentCanvasLayer(5);
                    textPath = "Spa/" + "pouch_001";
                    maskTex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;
                case MakeupStepType.EyeBrow:
                    makeupPaintKit.CurrentStepType = MakeupStepType.EyeBrow;
                    makeupPaintKit.SetCurrentCanvasLayer(6);
                    textPath = "Spa/" + "concealer";
                    maskTex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;

            }

            // The generic brush texture gives the stroke its shape, while the product texture
            // serves as both mask and pattern.
            makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(tex);
            makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(maskTex);
            makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(maskTex, fillMode);
            // One centred stroke fills the whole layer, using a brush twice the screen width, for
            // example 2160 on a 1080-pixel-wide screen.
            makeupPaintKit.CurrentBrush.Size = Screen.width*2;
            makeupPaintKit.Paint(new Vector2(0.5f, 0.5f));   
            makeupPaintKit.PaintEnd();
        }
    }

    /// <summary>
    /// Carries the transform that is searched for the face mesh; it is injected into the command as
    /// makeupTarget.
    /// </summary>
    public class GameSpaSetupSignal : Signal<Transform>
    { }

    
}
