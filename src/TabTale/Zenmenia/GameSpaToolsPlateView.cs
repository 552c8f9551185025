/*
 * A plate that holds one spa tool for the current category. On the show/hide signal it slides down
 * to hidePos over 0.2 s, destroys its children, waits until the end of the frame, loads the tool
 * prefab mapped to the target category under itself, and slides back up to showPos. A hide request
 * moves on to the category after the given one in the prefab map; when no prefab is mapped, as for
 * None, the plate stays down and empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace TabTale.Zenmenia
{
    public class GameSpaToolsPlateView : GameView
    {
        private AssetCategoryType targetCategoryType;
        /// <summary>
        /// GetNextCategoryType walks these keys in the order the dictionary enumerates them, which
        /// serves as the category sequence.
        /// </summary>
        private Dictionary<AssetCategoryType, string> dicSpaToolPrefabs;
        private Vector3 showPos = new Vector3(0.0f, 7f, 0.0f);
        private Vector3 hidePos = Vector3.down * 200f;

        [Inject]
        public ShowOrHideSpaPlateSignal showOrHidePlateSignal { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();
            base.transform.localPosition = this.hidePos;
            this.showOrHidePlateSignal.AddListener(this.ShowOrHidePlateEvent);
            this.dicSpaToolPrefabs = new Dictionary<AssetCategoryType, string>();
            this.dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Cleanser, "UIPrefabs/Spa_Tool_Cleanser");
            this.dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Mask, "UIPrefabs/Spa_Tool_Mask");
            this.dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Pimple, "UIPrefabs/Spa_Tool_Pimple");
            this.dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Nosestrip, "UIPrefabs/Spa_Tool_Nosestrip");
            this.dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Steam, "UIPrefabs/Spa_Tool_Steam");
            this.dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Pouch, "UIPrefabs/Spa_Tool_Pouch");
            this.dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Concealer, "UIPrefabs/Spa_Tool_Concealer");
            this.dicSpaToolPrefabs.Add(AssetCategoryType.Spa_Perfume, "UIPrefabs/Spa_Tool_Perfume");
        }

        protected override void OnUnRegister()
        {
            this.showOrHidePlateSignal.RemoveListener(this.ShowOrHidePlateEvent);
            base.OnUnRegister();
        }

        private void ShowOrHidePlateEvent(bool pShow, AssetCategoryType pCategoryType)
        {
            // Hiding a category moves on to the next one; showing loads the given one.
            if (!pShow)
                this.InitToolsByCategoryType(this.GetNextCategoryType(pCategoryType));
            else
                this.InitToolsByCategoryType(pCategoryType);
        }

        private void InitToolsByCategoryType(AssetCategoryType pCategoryType)
        {
            ((LTDescr)LeanTween.moveLocal(base.gameObject, this.hidePos, 0.2f)).setOnComplete((Action)this.ShowPlateAfterHide);
            // The field is read only when the tween finishes, so a second event within 0.2 s
            // decides which tool appears.
            this.targetCategoryType = pCategoryType;
        }

        private void ShowPlateAfterHide()
        {
            if (base.transform.childCount > 0)
            {
                // Copies the children to an array before destroying them; Destroy is deferred, and
                // the coroutine's end-of-frame wait lets the old tool go before the new one is
                // added.
                foreach (var child in base.transform.GetChildren().ToArray())
                    UnityEngine.Object.Destroy(child.gameObject);
            }
            this.StartCoroutine((IEnumerator)this.ShowPlate());
        }

        private IEnumerator ShowPlate()
        {
            yield return (object)new WaitForEndOfFrame();
            var pPrefabName = string.Empty;
            string str;
            if (this.dicSpaToolPrefabs.TryGetValue(this.targetCategoryType, out str))
            {
                pPrefabName = str;
                if (!string.IsNullOrEmpty(pPrefabName))
                {
                    var pToolPrefab = UnityEngine.Object.Instantiate(Resources.Load(pPrefabName, typeof(GameObject))) as GameObject;
                    pToolPrefab.transform.SetParent(base.transform);
                    pToolPrefab.layer = base.gameObject.layer;
                    pToolPrefab.transform.localScale = Vector3.one;
                    pToolPrefab.transform.localPosition = Vector3.zero;
                    LeanTween.moveLocal(base.gameObject, this.showPos, 0.2f);
                }
            }
        }

        /// <summary>
        /// Returns the key after the current one. For example, Spa_Pimple (index 2) gives
        /// Spa_Nosestrip, and the last key, Spa_Perfume, gives None. A category that is not a key
        /// leaves nextIndex at 0 and returns the first key.
        /// </summary>
        private AssetCategoryType GetNextCategoryType(AssetCategoryType pCurCategoryType)
        {
            var pAllCategoryType = new AssetCategoryType[this.dicSpaToolPrefabs.Keys.Count];
            this.dicSpaToolPrefabs.Keys.CopyTo(pAllCategoryType, 0);
            var nextIndex = 0;
            for (var index = 0; index < pAllCategoryType.Length; ++index)
            {
                if (pAllCategoryType[index] == pCurCategoryType)
                {
                    nextIndex = index + 1;
                    break;
                }
            }
            pCurCategoryType = nextIndex >= pAllCategoryType.Length ? AssetCategoryType.None : pAllCategoryType[nextIndex];
            return pCurCategoryType;
        }
    }
}
