/*
 * Builds a scene's category buttons: for each TallenorUICategoryData of the scene (GameData.
 * SceneUIBigCategoryGroup) it instantiates the button prefab under the scene's "UICategoryParent"
 * and hands the new button its data with InitUICategoryButtonSignal (each button view takes the
 * first data it hears). Then it opens the scene's first category that has item buttons.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class CreateUICategoryCommand : Command
    {
        public const string CategoryParentName = "UICategoryParent";

        [Inject]
        public GameSceneId targetSceneId { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public InitUICategoryButtonSignal initCategoryButtonSignal { get; set; }

        [Inject]
        public CreateUICategoryItemsSignal createItemsSignal { get; set; }

        public override void Execute()
        {
            GameObject parentObj = GameObject.Find(CategoryParentName) ?? new GameObject(CategoryParentName);
            TallenorUICategoryData firstWithItems = null;
            foreach (TallenorUICategoryData data in gameData.SceneUIBigCategoryGroup)
            {
                if (data.targetSceneId != targetSceneId)
                    continue;
                GameObject prefab = Resources.Load(data.categoryPrefabName, typeof(GameObject)) as GameObject;
                if (prefab == null)
                {
                    Debug.LogWarning("Category prefab not found: " + data.categoryPrefabName);
                    continue;
                }
                GameObject button = Object.Instantiate(prefab, parentObj.transform, false) as GameObject;
                button.name = data.categoryName;
                initCategoryButtonSignal.Dispatch(data);
                if (firstWithItems == null && !string.IsNullOrEmpty(data.itemPrefabName))
                    firstWithItems = data;
            }
            if (firstWithItems != null)
                createItemsSignal.Dispatch(firstWithItems);
        }
    }
}
