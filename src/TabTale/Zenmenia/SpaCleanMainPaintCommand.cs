/*
 * Repaints one spa product layer on the main paint kit, either applying it or erasing it,
 * according to the category and flag the signal carries. It uses the kit that GameSpaSetupCommand
 * stored in GameMakeupController instead of the injected one, so setup must have run first. The
 * category-to-layer mapping mirrors the setup command and must stay identical, so that an erase
 * hits the layer that was painted.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;


namespace TabTale.Zenmenia
{
    public class SpaCleanMainPaintCommand : Command
    {
        [Inject]
        public AssetCategoryType targetCategoryType { get; set; }

        [Inject]
        public GameMakeupController makeupController { get; set; }

        [Inject]
        public TallenorMakeupPaintKit makeupPaintKit { get; set; }

        [Inject]
        public bool isErase { get; set; }

        public override void Execute()
        {
            Retain();
            makeupPaintKit = makeupController.mMainMakeupKit;
            InitMainPaintKitData();
        }
        private void InitMainPaintKitData()
        {
            string textPath = "brush/" + "brush";
            Texture2D pBrushTex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
            Texture2D tex = null;
            TallenorMakeupPattern.FillMode fillMode = TallenorMakeupPattern.FillMode.CanvasArea;
            // Spa_Cleanser maps to layer 7, Mask to 3, Nosestrip to 2, Steam to 4, Pouch to 5 and
            // Concealer to 6. Any other category keeps the kit's previous step and layer and gets
            // a null texture.
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                    makeupPaintKit.CurrentStepType = MakeupStepType.FacePainting;
                    makeupPaintKit.SetCurrentCanvasLayer(7);
                    textPath = "Spa/" + "cleanser_002";
                    tex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;
                case AssetCategoryType.Spa_Mask:
                    makeupPaintKit.CurrentStepType = MakeupStepType.EyeShadow;
                    makeupPaintKit.SetCurrentCanvasLayer(3);
                    textPath = "Spa/" + "mask_004";
                    tex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;
                case AssetCategoryType.Spa_Nosestrip:
                    makeupPaintKit.CurrentStepType = MakeupStepType.Cheek;
                    makeupPaintKit.SetCurrentCanvasLayer(2);
                    textPath = "Spa/" + "nosestrip_001";
                    tex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;
                case AssetCategoryType.Spa_Steam:
                    Debug.Log("asdas");
                    makeupPaintKit.CurrentStepType = MakeupStepType.LipStick;
                    makeupPaintKit.SetCurrentCanvasLayer(4);
                    textPath = "Spa/" + "steam_001";
                    tex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;
                case AssetCategoryType.Spa_Pouch:
                    makeupPaintKit.CurrentStepType = MakeupStepType.EyeLine;
                    makeupPaintKit.SetCurrentCanvasLayer(5);
                    textPath = "Spa/" + "pouch_001";
                    tex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;
                case AssetCategoryType.Spa_Concealer:
                    makeupPaintKit.CurrentStepType = MakeupStepType.EyeBrow;
                    makeupPaintKit.SetCurrentCanvasLayer(6);                   
                    textPath = "Spa/" + "concealer";
                    tex = Resources.Load(textPath, typeof(Texture)) as Texture2D;
                    break;

            }
            // When true, the same full-canvas stroke clears the layer instead of filling it.
            makeupPaintKit.IsEraseMode = isErase;
            makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(pBrushTex);
            makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(tex);
            makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(tex, fillMode);
            // Twice the screen width, for example 2160 on a 1080-pixel screen, matching the setup
            // fill so a single stroke spans the layer.
            makeupPaintKit.CurrentBrush.Size = Screen.width * 2;
            makeupPaintKit.Paint(new Vector2(0.5f, 0.5f));
            makeupPaintKit.PaintEnd();
            // Pairs with Retain in Execute; all painting above runs synchronously before it.
            Release();
        }      
    }

    /// <summary>
    /// The category picks the layer and the bool becomes isErase; StrangeIoC injects both into the
    /// command by type.
    /// </summary>
    public class SpaCleanMainPaintSignal : Signal<AssetCategoryType,bool>
    { }
}
