/*
 * Runs a phone message popup from its appearance to its teardown. On Start it reads the current
 * message type from GameData, styles text by object name, sets the sender's head image and picks a
 * random content variant for that type. It keeps only that variant's layout, fills in its
 * localized text and building sprite, logs an analytics event and scales the popup in. Button
 * views dispatch the close signal; OnCloseBtnClicked unsubscribes, plays a sound and starts
 * EndMessageEvent, which dispatches the destroy signal with the target scene or None, scales the
 * popup out and destroys it. Registration and unregistration toggle drag, the popup status value,
 * the has-message signal and a timed analytics event.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using System.Collections;
using TabTale.Zenmenia;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
    public class GamePhoneMessageAutoCountoller : GameView
    {
        [Inject]
        public GamePhoneMessageCloseSignal closeSignal { get; set; }

        [Inject]
        public GamePhoneMessageDestorySignal destorySignal { get; set; }

        /// <summary>
        /// Root that Start scales from zero to one and that EndMessageEvent shrinks back to zero
        /// before the popup destroys itself.
        /// </summary>
        public GameObject messageParent;
        [Inject]
        public GameMainController mainCtrl { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; }
        [Inject]
        public GamePluginManager pluginMgr { get; set; }
        [Inject]
        public HaveMessageNowSignal haveMessageNowSignal { get; set; }
        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        #region Monobehavior Properties
        /// <summary>
        /// Every candidate layout root. Start destroys all of them except the one chosen for the
        /// message, so the chosen item's transform must be in this array to be kept and activated.
        /// </summary>
        public Transform[] contentTransform;
        #endregion

        #region Public

        /// <summary>
        /// Variants grouped by message type. Start uses only the first entry whose type equals
        /// gameData.useCurMsg and ignores any later entries of the same type.
        /// </summary>
        public PhoneMsgContent[] content;
        #endregion

        #region Private
        [SerializeField]
        private Image[] m_head;

        [SerializeField]
        private PhoneSenderSpriteMap[] SenderSprite;

        /// <summary>
        /// Looked up by the chosen item's btnSceneId to set the building images.
        /// </summary>
        [SerializeField]
        private MapBulidSpriteMap[] BuildSprites;

        [SerializeField]
        private Image m_BuildSprite;

        [SerializeField]
        private Image m_BuildSprite1;

        /// <summary>
        /// Copied from gameData.useCurMsg in Start. It decides the content, the head sprite, the
        /// rank text and whether drag is turned back on when the popup closes.
        /// </summary>
        private PhoneMsgType _CurPopupMsgType;
        /// <summary>
        /// Scene of the chosen item. It keeps the enum default when no item is chosen, and it is
        /// sent with the destroy signal only when the player picks Go.
        /// </summary>
        private GameSceneId _GameSceneId;
        #endregion

        #region Fields
        /// <summary>
        /// Analytics key. It stays "empty" when no item is chosen; that value matches no case in
        /// PhoneFlurryWhichMessage, so no message event is logged.
        /// </summary>
        private string mFlurryKey = "empty";
        #endregion

        protected override void OnRegister()
        {
            base.OnRegister();
            // Blocks map dragging while the popup is registered. Start sets it again, and only the
            // close paths turn it back on.
            mainCtrl.isCanDrag = false;
            closeSignal.AddListener(OnCloseBtnClicked);
            // Set to 3 while the popup is registered and reset to 0 in OnUnRegister.
            gameData.curMapPopupStatus = 3;

            // Paired with LogEndEvent on the same key in OnUnRegister, so the logged duration
            // covers the time the popup was registered.
            pluginMgr.LogStartEvent("PhoneMessagePopUp_duration_unlocked");
            // Tells listeners a message is showing; OnUnRegister dispatches false.
            haveMessageNowSignal.Dispatch(true);
        }

        protected override void OnUnRegister()
        {
            gameData.curMapPopupStatus = 0;
            closeSignal.RemoveListener(OnCloseBtnClicked);
            haveMessageNowSignal.Dispatch(false);
            pluginMgr.LogEndEvent("PhoneMessagePopUp_duration_unlocked");
            // Releases assets that are no longer referenced once the popup is torn down.
            Resources.UnloadUnusedAssets();
            base.OnUnRegister();
        }

        #region Monobehavior Methods
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            
            mainCtrl.isCanDrag = false;
            _CurPopupMsgType = gameData.useCurMsg;
            // Styling runs over the Text children found at this point, before the unchosen layout
            // roots are destroyed below.
            SetStyle();

            // Needs _CurPopupMsgType, which is set on the line above.
            SetHead();
            for (int j = 0; j < content.Length; j++)
            {
                if (content[j].type == _CurPopupMsgType)
                {
                    // An empty variant list still reaches the break below, so the layout, sprites
                    // and analytics key stay untouched.
                    if (content[j].content.Length > 0)
                    {
                        // The integer Range excludes its upper bound, so with 3 variants the index
                        // is 0, 1 or 2.
                        int tRandomIndex = UnityEngine.Random.Range(0, content[j].content.Length);
                        PhoneContentItem tPhoneContentItem = content[j].content[tRandomIndex];
                        Transform tTrans = content[j].trans;
                        // An item's own transform takes precedence over the transform shared by
                        // its type entry.
                        if (tPhoneContentItem.trans != null)
                        {
                            tTrans = tPhoneContentItem.trans;
                        }
                        // Keeps exactly one root: each other entry is destroyed and the match is
                        // activated. If tTrans is not in the array, every entry is destroyed and
                        // this loop does not activate tTrans.
                        for (int i = 0; i < this.contentTransform.Length; i++)
                        {
                            Transform tT = this.contentTransform[i];
                            if (tT != tTrans)
                            {
                                Destroy(tT.gameObject);
                            }
                            else
                            {
                                tT.gameObject.SetActive(true);
                            }
                        }
                        //根据不同btnSceneId显示不同楼房图片
                        this._GameSceneId = tPhoneContentItem.btnSceneId;

                        // There is no break, so when several maps share the id the last one wins.
                        // Both building images receive the same sprite, and any image left null is
                        // skipped.
                        foreach (MapBulidSpriteMap tMap in this.BuildSprites)
                        {
                            if (tMap.id == this._GameSceneId)
                            {
                                if (m_BuildSprite1 != null)
                                {
                                    m_BuildSprite1.sprite = tMap.sprite;
                                }
                                if (this.m_BuildSprite != null)
                                {
                                    m_BuildSprite.sprite = tMap.sprite;
                                }
                            }
                        }

                        SetContent(tTrans, tPhoneContentItem);
                        // Used later as the analytics key, both here in Start and when the popup
                        // closes.
                        this.mFlurryKey = tPhoneContentItem.contentLocalization;
                    }
                    break;
                }
            }
            Debug.Log(mFlurryKey);
            PhoneFlurryWhichMessage("Phone_Invitation_Message", mFlurryKey);

            // Rank messages write rankValue into a Text found by name. ShowRankFirst uses
            // PhoneRankTextOne, while ShowRank and ShowRankDrop both use PhoneRankText.
            // GameObject.Find searches the whole scene and returns only active objects.
            if (this._CurPopupMsgType == PhoneMsgType.ShowRankFirst)
            {
                GameObject text = GameObject.Find("PhoneRankTextOne");
                text.GetComponent<Text>().text = recordStateModel.rankValue.ToString();
            }

            if (this._CurPopupMsgType == PhoneMsgType.ShowRank)
            {
                GameObject text = GameObject.Find("PhoneRankText");
                text.GetComponent<Text>().text = recordStateModel.rankValue.ToString();
            }
            if (this._CurPopupMsgType == PhoneMsgType.ShowRankDrop)
            {
                GameObject text = GameObject.Find("PhoneRankText");
                text.GetComponent<Text>().text = recordStateModel.rankValue.ToString();
            }

            // Starting from zero scale lets the easeOutBack tween grow the popup over 0.5 s,
            // overshooting a little before it settles at full size.
            messageParent.transform.localScale = Vector3.zero;
            LeanTween.scale(messageParent, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        }
        #endregion
        /// <summary>
        /// Handles the status sent by a popup button. Only Go asks for a scene switch; every other
        /// status closes the popup and turns drag back on unless the message is FirstPlay.
        /// </summary>
        public void OnCloseBtnClicked(PhoneMessageCloseStatus pStatus)
        {
            // Unsubscribing first means only the first close signal is handled, so a second button
            // press cannot start a second close.
            closeSignal.RemoveListener(OnCloseBtnClicked);
            switch (pStatus)
            {
                case PhoneMessageCloseStatus.Close:
                    PupupClose(false);
                    if (_CurPopupMsgType != PhoneMsgType.FirstPlay)
                    {
                        mainCtrl.isCanDrag = true;
                    }
                    break;
                // Go leaves drag off here. EndMessageEvent turns it back on only for Home, Video
                // or Rank targets, and only when the message is not a first-play type.
                case PhoneMessageCloseStatus.Go:
                    PupupClose(true);
                    break;
                case PhoneMessageCloseStatus.Later:
                    PupupClose(false);
                    if (_CurPopupMsgType != PhoneMsgType.FirstPlay)
                    {
                        mainCtrl.isCanDrag = true;
                    }
                    break;
                default:
                    PupupClose(false);
                    if (_CurPopupMsgType != PhoneMsgType.FirstPlay)
                    {
                        mainCtrl.isCanDrag = true;
                    }
                    break;
            }
        }


        #region Functions

        //弹窗关闭按钮逻辑
        void PupupClose(bool pSwitchScene = false)
        {
            // Plays the close sound id on the main layer.
            List<string> soundIds = new List<string>();
            soundIds.Add("1.01");
            soundManager.PlaySound(soundIds, SoundLayer.Main);

            // StartCoroutine runs EndMessageEvent up to its first yield right away, so the destroy
            // signal is dispatched before the analytics event below is logged.
            StartCoroutine(EndMessageEvent(pSwitchScene));

            if (pSwitchScene)
            {
                this.PhoneFlurryWhichMessage("Phone_Invitation_Accepted", mFlurryKey);
            }
            else
            {
                this.PhoneFlurryWhichMessage("Phone_Clicked_Close", mFlurryKey);
            }
        }

        /// <summary>
        /// Sends the destroy signal, shrinks the popup and then destroys its GameObject. Example: a
        /// ShowRank message whose item targets Rank turns drag back on, while one that targets
        /// Dress does not.
        /// </summary>
        private IEnumerator EndMessageEvent(bool pSwitchScene)
        {
            if (_CurPopupMsgType != PhoneMsgType.FirstPlayNext && _CurPopupMsgType != PhoneMsgType.FirstPlay && _CurPopupMsgType != PhoneMsgType.FirstPlayNextTwo)
            {
                if (this._GameSceneId == GameSceneId.Home || _GameSceneId == GameSceneId.Video || _GameSceneId == GameSceneId.Rank)
                {
                    mainCtrl.isCanDrag = true;
                }
            }
            //进入场景或关闭
            if (pSwitchScene)
            {
                // Go passes the chosen scene so listeners can switch to it and logs the scene
                // choice; every other status sends None.
                destorySignal.Dispatch(_GameSceneId, _CurPopupMsgType);
                this.PhoneFlurryEnterWitchScene(this._GameSceneId);
            }
            else
            {
                destorySignal.Dispatch(GameSceneId.None, _CurPopupMsgType);
            }
            // Shrinks the popup over 0.2 s and waits the same time, so the tween ends before the
            // object is destroyed.
            LeanTween.scale(messageParent, Vector3.zero, 0.2f);
            yield return new WaitForSeconds(0.2f);
            Destroy(gameObject);
            yield return null;
        }

        /// <summary>
        /// Fills in the chosen layout by walking its Text children in hierarchy order and matching
        /// them by exact object name.
        /// </summary>
        void SetContent(Transform pTrans, PhoneContentItem pItem)
        {
            // Example: contentLocalization "2.1" gives the lookup key "txt_message_2.1".
            string tContentLocalization = "txt_message_" + pItem.contentLocalization;
            Text[] tTextComps = pTrans.GetComponentsInChildren<Text>();
            int tBtnCount = 0;
            for (int j = 0; j < tTextComps.Length; j++)
            {
                if (tTextComps[j].name == "classcontenttext")
                {
                    string tContentString = GameLocalization.Get(tContentLocalization);
                    tTextComps[j].text = tContentString;
                }
                if (tTextComps[j].name == "classbtntext")
                {
                    // Button labels are handed out in order. With two entries in btnLocalization
                    // and three button texts, the third text's grandparent is hidden; with no
                    // entries, every button's grandparent is hidden.
                    if (pItem.btnLocalization.Length > tBtnCount)
                    {
                        tTextComps[j].text = GameLocalization.Get("invitation_txt_" + pItem.btnLocalization[tBtnCount]);
                        tBtnCount++;
                    }
                    else
                    {
                        tTextComps[j].transform.parent.parent.gameObject.SetActive(false);
                    }
                }

                

            }
        }

        /// <summary>
        /// Lowercases each object name before matching, so "ClassBtnText" still gets the
        /// classbtntext style. Texts whose names match no case are left unchanged.
        /// </summary>
        void SetStyle()
        {
            Text[] tTextComps = transform.GetComponentsInChildren<Text>();

            for (int j = 0; j < tTextComps.Length; j++)
            {
                SetTransStyle(tTextComps[j].transform.name.ToLower(), tTextComps[j]);
            }
        }

        void SetTransStyle(string pStyleName, Text ptext)
        {
            switch (pStyleName)
            {
                case "classemptytitle":
                    ptext.fontStyle = FontStyle.Bold;
                    // Each channel is divided by 255 because Color takes floats from 0 to 1.
                    ptext.color = new Color(163.0f / 255.0f, 130.0f / 255.0f, 152.0f / 255.0f);
                    ptext.fontSize = 60;
                    break;
                case "classemptycontent":
                    ptext.fontStyle = FontStyle.Bold;
                    ptext.color = new Color(163.0f / 255.0f, 130.0f / 255.0f, 152.0f / 255.0f);
                    ptext.fontSize = 40;
                    break;
                case "classcontenttext":
                    ptext.color = new Color(52.0f / 255.0f, 47.0f / 255.0f, 51.0f / 255.0f);
                    ptext.fontSize = 20;
                    break;
                case "classbtntext":
                    ptext.color = Color.white;
                    ptext.fontSize = 22;
                    break;
                case "designername":
                    ptext.color = new Color(52.0f / 255.0f, 47.0f / 255.0f, 51.0f / 255.0f);
                    ptext.fontSize = 35;
                    break;
                default:
                    break;
            }
        }


        #region Flurry

        void PhoneFlurryEnterWitchScene(GameSceneId pSceneId)
        {
            string name = string.Empty;
            switch (pSceneId)
            {
                case GameSceneId.HairSalon:
                    name = "HairSalon";
                    break;
                case GameSceneId.Dress:
                    name = "Boutique";
                    break;
                case GameSceneId.Clinic:
                    name = "Clinic";
                    break;
                case GameSceneId.Home:
                    name = "Character_Selection";
                    break;
                case GameSceneId.MakeUp:
                    name = "Makeup";
                    break;
                case GameSceneId.Restaurant:
                    name = "Restaurant";
                    break;
                case GameSceneId.PhotoStudio:
                    name = "Photo_Booth";
                    break;
                case GameSceneId.Spa:
                    name = "SPA";
                    break;
                case GameSceneId.Store:
                    name = "Store";
                    break;
                case GameSceneId.Show:
                    name = "Fashion_Show";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps a message key to an analytics label. Keys with only a break, and any key not
        /// listed, leave the label empty, so nothing is logged. Example: "3.1" logs
        /// You_Can_Do_Better_Go_To_Boutique under the "Message" parameter, while "0.4" and "empty"
        /// log nothing.
        /// </summary>
        void PhoneFlurryWhichMessage(string pEvent, string pValKey)
        {
            string eventName = pEvent;
            string eventValue = string.Empty;
            switch (pValKey)
            {
                case "0.1":
                    eventValue = "First_Time_Flow";
                    break;
                case "0.2":
                    eventValue = "First_Time_Flow_Go_To_Boutique";
                    break;
                case "0.3":
                    eventValue = "First_Time_Flow_Go_To_Show";
                    break;
                case "0.4":
                    break;
                case "1.1":
                case "1.2":
                    eventValue = "Invitation_Go_To_show";
                    break;
                case "1.3":
                case "1.4":
                    break;
                case "2.1":
                case "2.2":
                case "2.3":
                    eventValue = "Show_Win_Thank_You_for_Attending";
                    break;
                case "2.6":
                case "2.7":
                case "2.8":
                    break;
                case "2.9":
                    eventValue = "Show_Win_Go_To_Spa";
                    break;
                case "3.1":
                    //评委邀请去服装店
                    eventValue = "You_Can_Do_Better_Go_To_Boutique";
                    break;
                case "3.2":
                    eventValue = "You_Can_Do_Better_Go_To_Make_up";
                    break;
                case "3.3":
                case "3.4":
                case "3.5":
                case "3.6":
                case "3.7":
                    break;
                case "4.1":
                case "4.2":
                case "4.3":
                case "4.5":
                    eventValue = "Thank_You_for_Attending";
                    break;
                case "4.4":
                    eventValue = "Invitation_Go_To_Make_up";
                    break;
                case "4.6":
                case "4.9":
                    break;
                case "4.7":
                    eventValue = "Invitation_Go_To_Spa";
                    break;
                case "4.8":
                    eventValue = "Invitation_Go_To_Cover_Shoot";
                    break;
                case "5.1":
                case "5.2":
                case "5.3":
                    eventValue = "Thank_You_for_Attending";
                    break;
                case "5.4":
                    eventValue = "Invitation_Go_To_Photo_Booth";
                    break;
                case "5.5":
                    break;
                case "6.1":
                case "6.2":
                case "6.3":
                    eventValue = "Thank_You_for_Attending";
                    break;
                case "6.4":
                case "6.5":
                    break;
                case "7.1":
                case "7.2":
                    eventValue = "Invitation_Go_To_Boutique";
                    break;
                case "7.3":
                    eventValue = "Invitation_Go_To_Make_up";
                    break;
                case "7.5":
                    eventValue = "Invitation_Go_To_Spa";
                    break;
                case "7.4":
                    eventValue = "Invitation_Go_To_show";
                    break;
                case "7.6":
                    break;
                case "8.1":
                    eventValue = "Empty";
                    break;
            }
            if (!string.IsNullOrEmpty(eventValue))
            {
                pluginMgr.LogEvent(eventName, "Message", eventValue);
            }
        }
        #endregion

        /// <summary>
        /// Looks up the current sender for the message type and puts that sender's sprite on every
        /// head image.
        /// </summary>
        void SetHead()
        {
            PhoneSenderName tSenderName = gameData.GetCurSender(_CurPopupMsgType);
            Sprite tTarget = null;
            foreach (PhoneSenderSpriteMap tMap in this.SenderSprite)
            {
                // The first map with a matching name wins.
                if (tMap.name == tSenderName)
                {
                    tTarget = tMap.sprite;
                    break;
                }
            }
            // Without a matching sprite, the head images keep the sprites they already had.
            if (tTarget == null)
            {
                return;
            }
            foreach (Image tImage in this.m_head)
            {
                tImage.sprite = tTarget;
                // Resizes each image to the new sprite's pixel size.
                tImage.SetNativeSize();
            }
        }
        #endregion
    }
}
