/*
 * Opens a category: marks it chosen (UICategoryButtonSelectSignal) and, when it lists items,
 * replaces the buttons under the scene's "UIItemParent" with one button (the category's item
 * prefab) per configured item of its asset categories, in index order, handing each new button
 * its TallenorAssetData with InitUICategoryItemButtonSignal. Choosing the open category again does
 * nothing.
 */
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class CreateUICategoryItemsCommand : Command
    {
        public const string ItemParentName = "UIItemParent";

        [Inject]
        public TallenorUICategoryData categoryData { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        [Inject]
        public UICategoryButtonSelectSignal categorySelectSignal { get; set; }

        [Inject]
        public InitUICategoryItemButtonSignal initItemButtonSignal { get; set; }

        public override void Execute()
        {
            if (gameData.lastSceneUICategoryData != null && gameData.lastSceneUICategoryData.categoryName == categoryData.categoryName)
                return;
            gameData.lastSceneUICategoryData = categoryData;
            categorySelectSignal.Dispatch(categoryData);
            if (string.IsNullOrEmpty(categoryData.itemPrefabName))
                return;

            GameObject parentObj = GameObject.Find(ItemParentName) ?? new GameObject(ItemParentName);
            GridLayoutGroup grid = parentObj.GetComponent<GridLayoutGroup>();
            if (grid != null)
            {
                grid.cellSize = categoryData.itemGrideCellVec;
                grid.spacing = categoryData.itemGrideSpace;
            }
            // Read after the grid: a UI part turns the object's Transform into a RectTransform.
            Transform parent = parentObj.transform;
            for (int i = parent.childCount - 1; i >= 0; i--)
                Object.Destroy(parent.GetChild(i).gameObject);

            GameObject prefab = Resources.Load(categoryData.itemPrefabName, typeof(GameObject)) as GameObject;
            if (prefab == null)
            {
                Debug.LogWarning("Item prefab not found: " + categoryData.itemPrefabName);
                return;
            }
            foreach (AssetCategoryType category in categoryData.assetCategoryTypes)
            {
                foreach (TallenorAssetData asset in itemConfigModel.GetTallenorAssetDatasByCategory(category))
                {
                    GameObject button = Object.Instantiate(prefab, parent, false) as GameObject;
                    button.name = asset.targetAssetId;
                    initItemButtonSignal.Dispatch(asset);
                }
            }
        }
    }
}
