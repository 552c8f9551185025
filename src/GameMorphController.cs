/*
 * Applies stored face-design choices to a character's MegaMorph channels and skin materials. Two
 * gameData signals carry a Transform, and any event whose Transform is not this object's is
 * ignored. Accepted events go through SetMorphValue. For morph steps, it sets one channel in a
 * block of six to 100 percent and the other five to 0. For the Skin step, it recolors every
 * material on the head and body renderers. Listeners are added on register and removed before the
 * base unregister runs.
 */
using UnityEngine;
using UnityEngine.Rendering;
using TabTale.Zenmenia;
using TabTale;

public class GameMorphController : GameView
{
    [Inject]
    public GameData gameData { get; set; }

    DesignFaceStep curDesignFaceStep;

    protected override void OnRegister()
    {
        base.OnRegister();
        gameData.setTargetMorphValueSignal.AddListener(ProcessTargetMorphEvent);
        gameData.setTargetMorphValueByIndexSignal.AddListener(ProcessSetMorphValueByIndexEvent);
    }

    protected override void OnUnRegister()
    {
        gameData.setTargetMorphValueSignal.RemoveListener(ProcessTargetMorphEvent);
        gameData.setTargetMorphValueByIndexSignal.RemoveListener(ProcessSetMorphValueByIndexEvent);
        base.OnUnRegister();
    }

    private void ProcessTargetMorphEvent(Transform pTrans)
    {
        // Every instance receives these signals, so this check makes sure only the character the
        // event names is changed.
        if (pTrans != transform)
            return;
        // Replays every stored step, and the dictionary value is the index chosen for that step.
        foreach (DesignFaceStep step in gameData.DesignFaceDataDic.Keys)
            SetMorphValue(step, gameData.DesignFaceDataDic[step]);
    }

    private void ProcessSetMorphValueByIndexEvent(Transform pTrans,DesignFaceStep pStep,int pIndex)
    {
        if (pTrans != transform)
            return;

        SetMorphValue(pStep, pIndex);
		
    }

    /// <summary>
    /// Steps without a case do nothing. Eye writes the same index into four categories, each with
    /// its own channel block.
    /// </summary>
    public void SetMorphValue(DesignFaceStep pStep,int pIndex)
    {

        switch(pStep)
        {
            case DesignFaceStep.Face:
                SetSignalMorphValue(pIndex,6,AssetCategoryType.Basic_Head);
                break;
            case DesignFaceStep.Eye:
                SetSignalMorphValue(pIndex, 18, AssetCategoryType.Basic_Head);
                SetSignalMorphValue(pIndex, 0, AssetCategoryType.Makeup_Eyecolor);
                SetSignalMorphValue(pIndex, 0, AssetCategoryType.Makeup_Eyelash);
                SetSignalMorphValue(pIndex, 0, AssetCategoryType.Makeup_EyeShadow);
                break;
            case DesignFaceStep.Nose:
                SetSignalMorphValue(pIndex, 12, AssetCategoryType.Basic_Head);
                break;
            case DesignFaceStep.Mouth:
                SetSignalMorphValue(pIndex, 0, AssetCategoryType.Basic_Head);
                break;
            case DesignFaceStep.Skin:
                SetSkinColorValue(pIndex, AssetCategoryType.Basic_Head);
                SetSkinColorValue(pIndex, AssetCategoryType.Basic_Body);
                break;
        }
    }

    private void SetSignalMorphValue(int pIndex,int pStartIndex, AssetCategoryType pType)
    {
        // A missing controller, asset data or MegaMorph ends the call silently and leaves earlier
        // values in place.
        GameCharacterController pChar = transform.GetComponent<GameCharacterController>();
        
        if (pChar == null)
            return;
        TallenorAssetData assetDataRef = pChar.GetDressupStatusRef(pType);
        if (assetDataRef == null)
            return;
        // Reads the morph only from the first target renderer.
        MegaMorph morph = assetDataRef.targetSMRs[0].GetComponent<MegaMorph>();
        if (morph == null)
            return;

        // Example: start 18 with pIndex 2 sets channel 20 to 100 and channels 18, 19, 21, 22 and
        // 23 to 0. An index outside 0 to 5 sets all six to 0.
        for(int i=0;i<6;i++)
        {
            float value = pIndex == i ? 100.0f : 0.0f;
            morph.SetPercent(pStartIndex + i, value);
        }  
    }
    private void SetSkinColorValue(int pIndex, AssetCategoryType pType)
    {
        GameCharacterController pChar = transform.GetComponent<GameCharacterController>();

        if (pChar == null) return;

        TallenorAssetData assetDataRef = pChar.GetDressupStatusRef(pType);

        if (assetDataRef == null) return;

        Color newColor = GetColorByIndex(pIndex);

        // Recolors every material on every target renderer of the category.
        for(int i=0;i<assetDataRef.targetSMRs.Length;i++)
        {
            // Renderer.materials hands back this renderer's own material instances, so other
            // renderers that use the same shared material are not changed.
            Material[] mats = assetDataRef.targetSMRs[i].materials;
            for(int j=0;j<mats.Length;j++)
            {
                mats[j].color = newColor;
            }
        }
    }

    /// <summary>
    /// Indices 0 to 5 map to fixed colors whose alpha is 0. Any other index falls through and
    /// returns Color.white, whose alpha is 1.
    /// </summary>
    private Color GetColorByIndex(int pIndex)
    {
        Color targetColor = Color.white;
        switch (pIndex) 
        {
            case 0: targetColor = new Color(1.0f, 0.941176470588235f, 0.909803921568627f,0.0f); break;
            case 1: targetColor = new Color(1.0f, 0.898039215686275f, 0.835294117647059f,0.0f); break;
            case 2: targetColor = new Color(0.980392156862745f, 0.792156862745098f, 0.803921568627451f,0.0f); break;
            case 3: targetColor = new Color(0.925490196078431f, 0.713725490196078f, 0.592156862745098f,0.0f); break;
            case 4: targetColor = new Color(0.898039215686275f, 0.654901960784314f, 0.533333333333333f ,0.0f); break;
            case 5: targetColor = new Color(0.807843137254902f, 0.498039215686275f, 0.345098039215686f ,0.0f); break;
        }
        return targetColor;
    }
}
