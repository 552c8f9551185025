/*
 * One panel in a row of photo-studio backgrounds spaced one imageWidth apart and dragged together
 * through PhotoStudioBgImageMoveSignal. A drag moves the panel directly; on release it snaps one
 * slot in the drag direction if dragged past 30% of the screen width, otherwise back, easing there
 * in Update. A panel pushed 0.3 screen widths beyond an outer slot jumps three widths to the other
 * end and loads the image three list entries away, so the panels scroll endlessly through
 * gameData.listPhotoImageData. Textures arrive by name through the asset icon signals and are
 * cropped to cover the panel, and the panel resting at x = 0 stores its index in
 * gameData.PhotoStudioCenterImageIndex.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class GamePhotoBgImageView : GameView
    {
        /// <summary>
        /// Before sizing, it is the slot that decides the panel's x; afterwards it is the index
        /// into gameData.listPhotoImageData being shown.
        /// </summary>
        public int selfBgIndex = 0;//1 -> []<- 2

        private PhotoBgType selfBgType = PhotoBgType.PRODUCT;

        private Vector3 targetMovePos;
        private Vector3 recordPos;

        private RawImage selfImage;

        private bool initImageScale = false;
        private bool isSelfType = false;

        /// <summary>
        /// True while Update eases the panel toward targetMovePos after a drag ends.
        /// </summary>
        private bool isAdapting = false;

        /// <summary>
        /// Set by CorrectPos to +1 or -1 for a single ChangeImageBgByIndex call, which shifts
        /// selfBgIndex by -3 times this value, and then reset to 0.
        /// </summary>
        private int isChangeTex = 0;
        private float imageWidth = 1366;
        private float imageHeight = 768;
        private bool IsChangingTexture = false;
        private bool hasCorrectPos = false;
        /// <summary>
        /// Lets OnPosMoveEvent handle only the first end event after each drag.
        /// </summary>
        private bool isProcessEnd = false;
        /// <summary>
        /// Direction of the last snapping release (+1 right, -1 left); Update uses it to wrap a
        /// panel that overshoots while easing, and CorrectPos clears it.
        /// </summary>
        private int moveDir = 0;

        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public PhotoStudioBgImageMoveSignal bgImageMoveSignal { get; set; }
        [Inject]
        public RequestAssetIconSignal requestAssetIconSignal { get; set; }
        [Inject]
        public ResultAssetIconSignal resultIAssetIconSignal { get; set; }
        [Inject]
        public PhotoInitBgImageByTypeSignal initBgImageSignal { get; set; }
        [Inject]
        public TallenorAssetData tallenorAssetData { get; set; }

        /// <summary>
        /// Only PRODUCT panels follow drags.
        /// </summary>
        protected override void OnRegister()
        {
            base.OnRegister();
            selfImage = GetComponent<RawImage>();
            selfImage.color = Color.white;

            initBgImageSignal.AddListener(InitBgImageEvent);
            resultIAssetIconSignal.AddListener(ResultDownloadImage);

            if (selfBgType == PhotoBgType.PRODUCT)
            {
                bgImageMoveSignal.AddListener(OnPosMoveEvent);
            }
        }

        protected override void OnUnRegister()
        {
            if (selfBgType == PhotoBgType.PRODUCT)
            {
                bgImageMoveSignal.RemoveListener(OnPosMoveEvent);
            }
            resultIAssetIconSignal.RemoveListener(ResultDownloadImage);
            initBgImageSignal.RemoveListener(InitBgImageEvent);

            base.OnUnRegister();
        }

        /// <summary>
        /// Panels of the requested type move to y = 0 and the rest to y = 1000, out of view. With
        /// pNeedOrder, x is clamped to -1, 0 or 1 as the offset from the centre slot; for example,
        /// centre index 0 and x = -1366 give -1, which wraps to the last list index.
        /// </summary>
        void InitBgImageEvent(PhotoBgType pType, bool pNeedOrder)
        {
            isSelfType = pType == selfBgType;
            Vector3 tPos = transform.localPosition;
            tPos.y = isSelfType ? 0 : 1000;
            transform.localPosition = tPos;
            if (isSelfType)
            {
                if (pNeedOrder)
                {
                    int i;
                    i = Mathf.Clamp((int)transform.localPosition.x, -1, 1);
                    Debug.LogWarning("order " + i);
                    selfBgIndex = gameData.PhotoStudioCenterImageIndex + i;
                    if (selfBgIndex < 0)
                    {
                        selfBgIndex = gameData.listPhotoImageData.Count - 1;
                    }
                    else if (selfBgIndex == gameData.listPhotoImageData.Count)
                    {
                        selfBgIndex = 0;
                    }
                }
                ChangeImageBgByIndex();
            }
        }

        /// <summary>
        /// Retried every frame from Update until the canvas's height/width ratio matches the
        /// screen's within 0.001, so sizing waits for the canvas to take the screen's shape; after
        /// one success it does nothing.
        /// </summary>
        void InitImageScale()
        {
            if (initImageScale)
                return;

            RectTransform tParent = GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>();
            imageWidth = tParent.GetWidth();
            float tParentMinusHeight = tParent.GetHeight();
            imageHeight = GetComponent<RectTransform>().GetHeight();


            {
                float tScreenScale = tParentMinusHeight / imageWidth;
                float tDeviceScale = (float)Screen.height / (float)Screen.width;
                if (Mathf.Abs(tScreenScale - tDeviceScale) > 0.001f)
                    return;
            }
            initImageScale = true;

            // Gives the panel the canvas's width and height around its anchors.
            GetComponent<RectTransform>().offsetMin = new Vector2(-imageWidth / 2, -tParentMinusHeight / 2);
            GetComponent<RectTransform>().offsetMax = new Vector2(imageWidth / 2, tParentMinusHeight / 2);

            //调整初始化位置为 扩张后的尺寸
            Vector3 tPos = new Vector3(imageWidth * (selfBgIndex - 1), transform.localPosition.y, 0);
            // Example: imageWidth 1366 and index 2 put the panel at x = 1366, and index 0 at
            // -1366.
            transform.localPosition = tPos;

            Vector3 ttPos = transform.localPosition;
            ttPos.y = isSelfType ? 0 : 1000;
            transform.localPosition = ttPos;

            recordPos = transform.localPosition;
            targetMovePos = transform.localPosition;

            if (transform.localPosition.x == 0)
            {
                gameData.PhotoStudioCenterImageIndex = selfBgIndex;
            }

            InitShowTexUv();
        }

        void InitShowTexUv()
        {
            if (selfImage.texture == null)
                return;
            //保持比例的情况下又实现铺满屏幕 ，会取丢弃texture的一部分
            bool isTexOutOfScreen = ((float)selfImage.texture.height / (float)selfImage.texture.width) > (imageHeight / imageWidth);
            Rect tRect = selfImage.uvRect;
            // Example with a 1366 by 768 panel: a 1000 by 1000 texture is drawn 1366 high, so the
            // uv height is 768/1366, about 0.56, with y about 0.22 to centre it. A 2000 by 1000
            // texture is drawn 1536 wide, giving a uv width of about 0.89 and x about 0.06.
            if (isTexOutOfScreen)
            {
                float tTexScale = imageWidth / (float)selfImage.texture.width * (float)selfImage.texture.height;
                tRect.height = imageHeight / tTexScale;
                tRect.y = Mathf.Abs(1 - tRect.height) / 2;
            }
            else
            {
                float tTexScale = imageHeight / (float)selfImage.texture.height * (float)selfImage.texture.width;
                tRect.width = imageWidth / tTexScale;
                tRect.x = Mathf.Abs(1 - tRect.width) / 2;
            }
            selfImage.uvRect = tRect;
        }

        //change bg image and set texture
        void ChangeImageBgByIndex()
        {
            // The wrap adds or subtracts the list count once; with 5 images, index 4 shifted by -3
            // becomes 1, and index 3 shifted by +3 becomes 6 - 5 = 1.
            selfBgIndex -= isChangeTex * 3;
            if (selfBgIndex < 0)
            {
                selfBgIndex += gameData.listPhotoImageData.Count;
            }
            else if (selfBgIndex >= gameData.listPhotoImageData.Count)
            {
                selfBgIndex -= gameData.listPhotoImageData.Count;
            }
            tallenorAssetData = gameData.listPhotoImageData[selfBgIndex];
            // Tags the request with this object's name so ResultDownloadImage can pick its own
            // result out of the broadcast.
            tallenorAssetData.targetCharacterName = transform.name;
            IsChangingTexture = true;
            requestAssetIconSignal.Dispatch(tallenorAssetData);
        }

        void Update()
        {
            InitImageScale();
            if (isAdapting)
            {
                // Snaps when |x| is within 1 unit of |target x|; otherwise it covers 10 times
                // deltaTime of the remaining distance per frame, still checking for wrap-around on
                // the way.
                if (Mathf.Abs(Mathf.Abs(transform.localPosition.x) - Mathf.Abs(targetMovePos.x)) < 1)
                {
                    isAdapting = false;
                    transform.localPosition = targetMovePos;
                    recordPos = transform.localPosition;
                    if (targetMovePos.x == 0)
                    {
                        gameData.PhotoStudioCenterImageIndex = selfBgIndex;
                    }
                }
                else
                {
                    if (moveDir > 0)
                    {
                        if (transform.localPosition.x > imageWidth + Screen.width * 0.3f)
                        {
                            CorrectPos(false);
                        }
                    }
                    else if (moveDir < 0)
                    {
                        if (transform.localPosition.x < -imageWidth - Screen.width * 0.3f)
                        {
                            CorrectPos(true);
                        }
                    }
                    transform.localPosition = Vector3.Lerp(transform.localPosition, targetMovePos, Time.deltaTime * 10);
                }
            }
        }

        /// <summary>
        /// While dragging, pDeltaPos.x is added to the current x. On release it is compared with
        /// 30% of the screen width: on a 1000-pixel screen, a 400 drag to the right targets one
        /// imageWidth right of recordPos, and a 200 drag returns to recordPos.
        /// </summary>
        void OnPosMoveEvent(Vector3 pDeltaPos, bool isEnd)
        {
            if (isEnd)
            {
                // Runs on every end event, including repeated ones that isProcessEnd then ignores.
                Resources.UnloadUnusedAssets();
                if (isProcessEnd)
                    return;
                isProcessEnd = true;
                isAdapting = true;
                if (Mathf.Abs(pDeltaPos.x) > Screen.width * 0.3f)
                {
                    int i = pDeltaPos.x > 0 ? 1 : -1;
                    moveDir = i;
                    targetMovePos = recordPos;
                    targetMovePos.x += imageWidth * i;
                    recordPos = targetMovePos;
                }
                else
                {
                    targetMovePos = recordPos;
                }
            }
            else
            {
                isProcessEnd = false;
                targetMovePos = transform.localPosition;
                targetMovePos.x += pDeltaPos.x * 1;
                transform.localPosition = targetMovePos;
                if (pDeltaPos.x > 0)
                {
                    // More than 0.3 screen widths past the right slot, the panel wraps to the left
                    // end; the left side mirrors this.
                    if (transform.localPosition.x > imageWidth + Screen.width * 0.3f)
                    {
                        CorrectPos(false);
                    }
                }
                else if (pDeltaPos.x < 0)
                {
                    if (transform.localPosition.x < -imageWidth - Screen.width * 0.3f)
                    {
                        CorrectPos(true);
                    }
                }

                isAdapting = false;
            }
        }

        /// <summary>
        /// Moves the position, target and recorded slot together by three widths so an ease in
        /// progress continues from the new end. Clearing moveDir stops Update from wrapping again.
        /// A right overshoot steps the index by -3 and a left one by +3.
        /// </summary>
        void CorrectPos(bool pIsMoveLeft)
        {
            int i = pIsMoveLeft ? 1 : -1;
            moveDir = 0;
            transform.localPosition += imageWidth * 3 * Vector3.right * i;
            targetMovePos += imageWidth * 3 * Vector3.right * i;
            recordPos += imageWidth * 3 * Vector3.right * i;
            isChangeTex = -i;
            ChangeBgUIImage();
        }

        void ChangeBgUIImage()
        {
            if (isChangeTex == 0)
                return;
            ChangeImageBgByIndex();
            isChangeTex = 0;
        }

        /// <summary>
        /// Ignores results tagged for other panels; a null first icon leaves the current texture in
        /// place.
        /// </summary>
        void ResultDownloadImage(TallenorAssetData pData)
        {
            if (pData.targetCharacterName != transform.name)
            {
                return;
            }
            if (pData.targetIcons[0] != null && selfImage != null)
            {
                selfImage.texture = pData.targetIcons[0];
                InitShowTexUv();
            }
            IsChangingTexture = false;
        }
    }
}
