/*
 * Displays one recorded show as a list item and handles playing or deleting it. A signal hands the
 * item its index; InitUI reads that entry's JSON record from the record model and fills the title,
 * fan count and new tag. It then starts a coroutine that loads the preview thumbnail from a file
 * URL and crops it to fit. Deleting finds the record by show name, removes it, shrinks the parent
 * grid's width and destroys the item. OnUnRegister frees the loaded texture and drops the
 * listener.
 */
namespace TabTale.Zenmenia
{
    using LitJson;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class ShowRecordVideoItemView : GameView
    {
        #region Injects
        [Inject] public GameData gameData{ get; set; }
        [Inject] public GameRecordStateModel recordStateModel { get; set; }
        [Inject] public GamePluginManager pluginManager { get; set; }
        #endregion Injects

        #region Public Attributes
        public RawImage targetPreviwImage;
        public Text titleContentText;
        public Text fansNumText;
        public GameObject newTagObj;
        public int targetIndex;
        public int showTimesIndex;
        #endregion Public Attributes

        #region Private Attributes
        private String previewTexturePath = String.Empty;
        private String targetShowName = String.Empty;
        private Texture2D loadedPreviewTexture = null;
        #endregion Private Attributes

        #region Side Effects
        override protected void OnRegister()
        {
            base.OnRegister();
            // The first dispatch after registration assigns this item its record index through
            // InitUI.
            gameData.initRecordVideoItemSignal.AddListener (InitUI);
        }

        protected override void OnUnRegister()
        {
            // The texture is created at runtime by the loader, so it must be destroyed here
            // explicitly.
            if (loadedPreviewTexture != null) {
                Destroy (loadedPreviewTexture);
                loadedPreviewTexture = null;
            }
            targetPreviwImage = null;
            titleContentText = null;
            fansNumText = null;
            newTagObj = null;
            gameData.initRecordVideoItemSignal.RemoveListener (InitUI);
            base.OnUnRegister();
        }
        #endregion Side Effects

        #region Behavior
        private void InitUI (int pIndex)
        {
            targetIndex = pIndex;
            // Unsubscribing on the first call keeps later dispatches from reassigning this item's
            // index.
            gameData.initRecordVideoItemSignal.RemoveListener (InitUI);
            String pRecordData = recordStateModel.ShowRecordList [targetIndex];
            JsonData pJsonData = JsonMapper.ToObject (pRecordData);
            // Each field falls back to a default when its key is absent. An empty show name or
            // preview path is kept as the empty string, and an empty path skips the thumbnail
            // load.
            showTimesIndex = ((IDictionary)pJsonData).Contains ("showTimesIndex") ? (int)pJsonData ["showTimesIndex"] : 0;
            targetShowName = ((IDictionary)pJsonData).Contains ("showName") ? pJsonData ["showName"].ToString () : String.Empty;
            previewTexturePath = ((IDictionary)pJsonData).Contains ("preViewTexturePath") ? pJsonData ["preViewTexturePath"].ToString () : String.Empty;
            String pFansNumText = ((IDictionary)pJsonData).Contains ("fansNum") ? pJsonData ["fansNum"].ToString () : "0";
            bool pIsNew = ((IDictionary)pJsonData).Contains ("isNew") ? ((bool)pJsonData ["isNew"]) : false;
            newTagObj.SetActive (pIsNew);
            fansNumText.text = pFansNumText;
            String pContentText = GameLocalization.Get ("txt_map_performance");
            // The "XX" placeholder in the localized text is replaced by showTimesIndex, so a value
            // of 3 puts "3" in its place.
            pContentText = pContentText.Replace ("XX", showTimesIndex.ToString());
            titleContentText.text = pContentText;
            StartCoroutine (InitPreviewTexture ());
        }

        private IEnumerator InitPreviewTexture ()
        {
            // With no path, nothing is loaded and the image keeps its current texture.
            if (String.IsNullOrEmpty (previewTexturePath))
                yield break;

            String pTexturePath = pluginManager.GetTexturePersistentDataPath (previewTexturePath);
            String pHeaderPath = Application.platform == RuntimePlatform.Android ? "file://" : "file://";
            pTexturePath = pHeaderPath + pTexturePath;
            Texture2D pPreViewTexture = null;
            using (WWW www = new WWW (pTexturePath)) {
                yield return www;
                // On a load error the coroutine logs and stops, and loadedPreviewTexture stays
                // null.
                if (!String.IsNullOrEmpty (www.error)) {
                    Debug.LogError(www.error);
                    yield break;
                }
                pPreViewTexture = www.texture;
                loadedPreviewTexture = pPreViewTexture;
            }
            RawImage pTargetImage = targetPreviwImage.GetComponent<RawImage> ();
            if(pTargetImage == null)
                yield break;
            RectTransform pRect = pTargetImage.GetComponent<RectTransform> ();
            pTargetImage.texture = pPreViewTexture;
            // The UV rect is cropped so the texture fills the rect without stretching. Take a
            // 100x200 texture in a 100x100 rect: the ratio 2 exceeds 1, so realHeight =
            // 100/100*200 = 200. The UV height becomes 100/200 = 0.5 and y becomes 0.25, showing
            // the middle half. The else branch crops the width the same way.
            bool pBaseWeightOrHeight = ((float)pPreViewTexture.height / (float)pPreViewTexture.width > pRect.GetHeight () / pRect.GetWidth ());
            Rect pRealRect = pTargetImage.uvRect;
            if (pBaseWeightOrHeight) {
                float pRealHeight = pRect.GetWidth () / pPreViewTexture.width * pPreViewTexture.height;
                pRealRect.height = pRect.GetHeight () / pRealHeight;
                pRealRect.y = Mathf.Abs (1 - pRealRect.height) / 2f;
            } else {
                float pRealWight = pRect.GetHeight () / pPreViewTexture.height * pPreViewTexture.width;
                pRealRect.width = pRect.GetWidth () / pRealWight;
                pRealRect.x = Mathf.Abs (1 - pRealRect.width) / 2f;
            }
            pTargetImage.uvRect = pRealRect;
        }
        #endregion Behavior

        #region Event Response Methods
        public void PlayTargetVideo ()
        {
            gameData.playRecordVideoSignal.Dispatch (targetShowName, false);
            String pRecordData = recordStateModel.ShowRecordList [targetIndex];
            JsonData pJsonData = JsonMapper.ToObject (pRecordData);
            // The record is re-read after dispatching, so the tag follows the isNew value stored
            // at that moment.
            bool pIsNew = ((IDictionary)pJsonData).Contains ("isNew") ? ((bool)pJsonData ["isNew"]) : false;
            newTagObj.SetActive (pIsNew);
        }

        public void DeleteTargetVideo ()
        {
            for (int i = 0; i < recordStateModel.ShowRecordList.Count; i++) {
                String pRecordData = recordStateModel.ShowRecordList [i];
                JsonData pJsonData = JsonMapper.ToObject (pRecordData);
                // Records lacking showName compare as "-1". The break means only the first
                // matching record is removed.
                String pShowName = ((IDictionary)pJsonData).Contains ("showName") ? pJsonData ["showName"].ToString () : "-1";
                if(pShowName == targetShowName){
                    recordStateModel.RemoveShowRecordData (i);
                    // The count reported is taken after the removal.
                    pluginManager.ShowVideoDeleteFlurry(recordStateModel.ShowRecordList.Count.ToString ());
                    break;
                }
            }
            GridLayoutGroup pLayout = GetComponentInParent<GridLayoutGroup> ();
            if (pLayout != null) {
                // This item is still a child here, so the width covers one fewer cell and one
                // fewer gap than now exist. For example, 4 children with 200 cells and 10 spacing
                // give 600 + 20 = 620.
                float pWeight = pLayout.cellSize.x * (pLayout.transform.childCount - 1) + pLayout.spacing.x * (pLayout.transform.childCount - 2);
                pLayout.GetComponent<RectTransform> ().SetWidth (pWeight);
            }
            GameObject.Destroy (gameObject);
        }
        #endregion Event Response Methods
    }
}
