/*
 * One category button of a scene's UI (GameData.SceneUIBigCategoryGroup): the prefabs of the button
 * and of its item buttons, the item categories it lists, the item grid's layout, and where the
 * camera and the character go while it is chosen.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class TallenorUICategoryData
    {
        public GameSceneId targetSceneId;
        public string categoryName;
        public string categoryPrefabName;
        public string itemPrefabName;
        public AssetCategoryType[] assetCategoryTypes;
        public Vector2 itemGrideCellVec;
        public Vector2 itemGrideSpace;
        public float itemGrideX;
        public Vector3 cameraPos;
        public float cameraView;
        public Vector3 characterPos;
        public bool canChangeColor;
    }
}
