/*
 * Stores the player's record and progress values in a GameRecordData held as _data by the
 * StateModel base: counters, first-time flags, app version, rank and star values, and generic
 * string, int and bool dictionaries. Almost every setter writes the field and calls Save at once,
 * so each assignment is stored on its own. setCanRateus saves only when asked, and
 * GetSceneComplteCount can add an entry without saving. Entered scenes and gesture tips are kept
 * as semicolon-joined strings. AppIsNewInstalled compares the stored version with the current
 * bundle version and records the newer one on the same read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace TabTale.Zenmenia
{
    public class GameRecordStateModel : StateModel<GameRecordData>
    {
        public GameRecordStateModel()
        {
        }

        public bool getCanRateus()
        {
            return (this._data.canRateUs);
        }
        /// <summary>
        /// Saves only when pCanSave is true; otherwise the new flag stays in memory until some
        /// later Save.
        /// </summary>
        public void setCanRateus(bool pCanRateus, bool pCanSave)
        {
            this._data.canRateUs = pCanRateus;
            if (pCanSave)
                this.Save();
        }
        /// <summary>
        /// Returns true only on the first read after the stored version falls behind the current
        /// one, because that read stores the current version and saves it. Example: stored "1.2"
        /// and current "1.10" give true once, then false.
        /// </summary>
        public bool AppIsNewInstalled
        {
            get
            {
                bool isNewInstalled = CompareVersion(this._data.appVersion, TallenorCurrentBundleVersion.version) < 0;
                if (isNewInstalled)
                {
                    this._data.appVersion = TallenorCurrentBundleVersion.version;
                    Save();
                }
                return (isNewInstalled);
            }
        }

        /// <summary>
        /// Compares dotted version strings part by part and returns a negative, zero or positive
        /// result. A null string is treated as empty.
        /// </summary>
        private static int CompareVersion(string pLeft, string pRight)
        {
            string[] left = (pLeft ?? string.Empty).Split('.');
            string[] right = (pRight ?? string.Empty).Split('.');
            for (int i = 0; i < Math.Max(left.Length, right.Length); i++)
            {
                // Missing parts count as "0", so "1.2" and "1.2.0" compare equal.
                string a = i < left.Length ? left[i] : "0";
                string b = i < right.Length ? right[i] : "0";
                int na, nb;
                // Parts that both parse as integers compare as numbers, so 2 < 10; otherwise the
                // strings are compared, and an empty part sorts before "1".
                int result = (int.TryParse(a, out na) && int.TryParse(b, out nb)) ? na.CompareTo(nb) : string.Compare(a, b);
                if (result != 0)
                    return result;
            }
            return 0;
        }

        public string AppVersion
        {
            get
            {
                return (this._data.appVersion);
            }
        }

        /// <summary>
        /// Like most setters below, assigning writes _data and saves at once, so a loop that bumps
        /// a counter saves on every step.
        /// </summary>
        public int totalTime
        {
            get
            {
                return _data.totalTime;
            }
            set
            {
                _data.totalTime = (value);
                Save();
            }
        }

        public int totalSessionNum
        {
            get
            {
                return _data.totalSessionNum;
            }
            set
            {
                _data.totalSessionNum = (value);
                Save();
            }
        }

        public int totalPurchaseNum
        {
            get
            {
                return _data.totalPurchaseNum;
            }
            set
            {
                _data.totalPurchaseNum = (value);
                Save();
            }
        }

        public int dressSceneTimes
        {
            get
            {
                return _data.dressSceneTimes;
            }
            set
            {
                _data.dressSceneTimes = (value);
                Save();
            }
        }

        public int showTimes
        {
            get
            {
                return _data.showTimes;
            }
            set
            {
                _data.showTimes = (value);
                Save();
            }
        }



        public int currentStar
        {
            get
            {
                return _data.currentStar;
            }
            set
            {
                _data.currentStar = (value);
                Save();
            }
        }

        public int maxStar
        {
            get
            {
                return _data.maxStar;
            }
            set
            {
                _data.maxStar = (value);
                Save();
            }
        }

        public int fansValue
        {
            get
            {
                return _data.fansValue;
            }
            set
            {
                _data.fansValue = (value);
                Save();
            }
        }


        public int rankValue
        {
            get
            {
                return _data.rankValue;
            }
            set
            {
                _data.rankValue = (value);
                Save();
            }
        }

        public int lastRank
        {
            get
            {
                return _data.lastRank;
            }
            set
            {
                _data.lastRank = (value);
                Save();
            }
        }

        public int EnterSceneCountWithRankPopClose
        {
            get
            {
                return _data.EnterSceneCountWithRankPopClose;
            }
            set
            {
                _data.EnterSceneCountWithRankPopClose = (value);
                Save();
            }
        }

        public int RankPopShowLevel
        {
            get
            {
                return _data.RankPopShowLevel;
            }
            set
            {
                _data.RankPopShowLevel = (value);
                Save();
            }
        }

        public int restaurantSceneTimes
        {
            get
            {
                return _data.restaurantSceneTimes;
            }
            set
            {
                _data.restaurantSceneTimes = (value);
                Save();
            }
        }


        public int makeupSceneTimes
        {
            get
            {
                return _data.makeupSceneTimes;
            }
            set
            {
                _data.makeupSceneTimes = (value);
                Save();
            }
        }

        public int ropeJumpSceneTimes
        {
            get
            {
                return _data.ropeJumpSceneTimes;
            }
            set
            {
                _data.ropeJumpSceneTimes = (value);
                Save();
            }
        }

        public int SpineSceneTimes
        {
            get
            {
                return _data.SpineSceneTimes;
            }
            set
            {
                _data.SpineSceneTimes = (value);
                Save();
            }
        }

        public bool FirstRestaurantClickNextButton
        {
            get
            {
                return _data.firstRestaurantClickNextButton;
            }
            set
            {
                _data.firstRestaurantClickNextButton = (value);
                Save();
            }
        }

        public bool FirstPhotoNextButton
        {
            get
            {
                return _data.firstPhotoNextButton;
            }
            set
            {
                _data.firstPhotoNextButton = (value);
                Save();
            }
        }
        public bool isFirstFlow
        {
            get
            {
                return _data.isFirstFlow;
            }
            set
            {
                _data.isFirstFlow = (value);
                Save();
            }
        }

        public DateTime CloseAppTime
        {
            get
            {
                return _data.CloseAppTime;
            }
            set
            {
                _data.CloseAppTime = DateTime.Now;
                Save();
            }
        }

        public int PermissionRequestFlag
        {
            get
            {
                return _data.permissionRequestFlag;
            }
            set
            {
                _data.permissionRequestFlag = (value);
                Save();
            }
        }

        public bool CanShowAds
        {
            get
            {
                return _data.canShowRv;
            }
            set
            {
                _data.canShowRv = (value);
                Save();
            }
        }
        #region 各类界面的首次使用记录
        /// <summary>
        /// 检查所选择的地图Id是否存在于首次进入地图的集合中,不存在返回true ,存在返回false
        /// </summary>
        public bool firstEnterScene(Enum pSceneId)
        {
            // Keys on the enum member's name, so members with the same name in two enums share one
            // record.
            return !this._data.firstEnterScenes.Contains(pSceneId.ToString());
        }
        public void SetFirstEnteredScene(Enum pSceneId, bool pIsFirst = false)
        {
            // true removes ";Name" and false appends it, each only when it changes the state.
            // Example: "" becomes ";Dress" after SetFirstEnteredScene(Dress), and
            // firstEnterScene(Dress) then returns false.
            if (pIsFirst == true && firstEnterScene(pSceneId) == false)
            {
                this._data.firstEnterScenes = _data.firstEnterScenes.Replace(";" + pSceneId.ToString(), string.Empty);
                Save();
            }
            else if (pIsFirst == false && firstEnterScene(pSceneId) == true)
            {
                this._data.firstEnterScenes = _data.firstEnterScenes + ";" + pSceneId.ToString();
                Save();
            }
        }
        public string EnteredScenesString
        {
            get
            {
                return _data.firstEnterScenes;
            }
        }

        public string GetFinishedPhotoGestureTips()
        {
            return (_data.finishedPhotoGestureTips);
        }

        public void SetFinishedPhotoGestureTips(string pGestureTip)
        {
            // Appends on every call without checking for duplicates. Example: "" becomes ";a",
            // then ";a;b".
            this._data.finishedPhotoGestureTips = _data.finishedPhotoGestureTips + ";" + pGestureTip;
            Save();
        }
        #endregion
        public bool firstMainEndRateUsUsed
        {
            get
            {
                return _data.firstMainEndRateUsUsed;
            }
            set
            {
                _data.firstMainEndRateUsUsed = (value);
                Save();
            }
        }

        public DateTime nextDailyTime
        {
            get
            {
                return _data.dailyTime;
            }
            set
            {
                _data.dailyTime = (value);
                Save();
            }
        }

        public bool firstMsgShowed
        {
            get
            {
                return _data.firstMsgShowed;
            }
            set
            {
                _data.firstMsgShowed = (value);
                Save();
            }
        }

        public bool firstNextTowMsgShowed
        {
            get
            {
                return _data.firstMsgTwoNextShowed;
            }

            set
            {
                _data.firstMsgTwoNextShowed = (value);
                Save();
            }
        }

        public bool dailyInvitationShowed
        {
            get
            {
                return _data.dailyInvitationShoed;
            }
            set
            {
                _data.dailyInvitationShoed = (value);
                Save();
            }
        }


        public bool firstTrainingJumpingTipShowed
        {
            get
            {
                return _data.firstTrainingJumpingTipShowed;
            }
            set
            {
                _data.firstTrainingJumpingTipShowed = (value);
                Save();
            }
        }

        public bool firstTrainingRotateTipShowed
        {
            get
            {
                return _data.firstTrainingRotateTipShowed;
            }
            set
            {
                _data.firstTrainingRotateTipShowed = (value);
                Save();
            }
        }

        public bool firstTrainingRorateBreakTipShowed
        {
            get
            {
                return _data.firstTrainingRorateBreakTipShowed;
            }
            set
            {
                _data.firstTrainingRorateBreakTipShowed = (value);
                Save();
            }
        }



        public int ShowCompleteTimes
        {
            get
            {
                return _data.showCompleteTimes;
            }
            set
            {
                _data.showCompleteTimes = (value);
                Save();
            }
        }

        public int ShowVideoTotalNum
        {
            get
            {
                return _data.showVideoTotalNum;
            }
            set
            {
                _data.showVideoTotalNum = (value);
                Save();
            }
        }

        public int ShowTeachStep
        {
            get
            {
                return _data.showTeachStep;
            }
            set
            {
                _data.showTeachStep = (value);
                Save();
            }
        }

        public TallenorCharacterRecordData GetCharacterRecordData
        {
            get
            {
                // Builds a new instance from the stored string on every read; only
                // SetCharacterRecord writes that string back.
                return new TallenorCharacterRecordData(this._data.characterRecordData);
            }
        }
        public void SetCharacterRecord(Enum pType, List<string> pClothList)
        {
            // Stores the enum member's name with the clothing list as a JSON string.
            TallenorCharacterRecordData data = new TallenorCharacterRecordData(pType.ToString(), pClothList);
            this._data.characterRecordData = data.ToJsonString();
            Save();
        }
        public void SetCharacterRecord(TallenorCharacterRecordData pTargetData)
        {
            this._data.characterRecordData = pTargetData.ToJsonString();
            Save();
        }
        public int IsGodOrReset
        {
            get
            {
                return this._data.isGodOrReset;
            }
            set
            {
                this._data.isGodOrReset = value;
                Save();
            }
        }
        public List<string> ShowRecordList
        {
            get
            {
                // Returns the stored list itself. Changes made through it are saved only by the
                // next Save, such as the one in AddShowRecordData.
                return (this._data.showRecordList);
            }
            set
            {
                this._data.showRecordList = value;
                Save();

            }
        }
        public void AddShowRecordData(string pTargetData)
        {
            this._data.showRecordList.Add(pTargetData);
            Save();
        }
        public void RemoveShowRecordData(int pIndex)
        {
            // An index outside the list throws ArgumentOutOfRangeException before Save runs.
            this._data.showRecordList.RemoveAt(pIndex);
            Save();
        }
        /// <summary>
        /// Counts under the enum name, creating the entry at 0 first. Example: the first call for
        /// Dress stores 1, and the next stores 2.
        /// </summary>
        public void AddSceneComplteCount(GameSceneId id)
        {
            if (!this._data.SceneCompletCount.ContainsKey(id.ToString()))
            {
                this._data.SceneCompletCount.Add(id.ToString(), 0);
            }
            this._data.SceneCompletCount[id.ToString()] += 1;
            Save();
        }

        public int GetSceneComplteCount(GameSceneId id)
        {
            // Inserts a 0 entry for an unseen id without saving; that entry is persisted with the
            // next save.
            if (!this._data.SceneCompletCount.ContainsKey(id.ToString()))
            {
                this._data.SceneCompletCount.Add(id.ToString(), 0);
            }
            return this._data.SceneCompletCount[id.ToString()];
        }

        public void SetString(string pTargetKey, string pTargetValue)
        {
            Dictionary<string, string> stringDic = this._data.stringKeyValueDic;
            // Removing and then adding overwrites any existing value, and each call saves. The int
            // and bool setters below follow the same steps.
            if (stringDic.ContainsKey(pTargetKey))
            {
                stringDic.Remove(pTargetKey);
            }
            stringDic.Add(pTargetKey, pTargetValue);
            Save();
        }
        public string GetString(string pTargetKey)
        {
            Dictionary<string, string> stringDic = this._data.stringKeyValueDic;
            if (stringDic.ContainsKey(pTargetKey))
            {
                return stringDic[pTargetKey];
            }
            // An absent key reads as empty; HasStringKey tells that apart from a stored empty
            // string.
            return string.Empty;
        }
        public bool HasStringKey(string pTargetKey)
        {
            Dictionary<string, string> stringDic = this._data.stringKeyValueDic;
            if (stringDic.ContainsKey(pTargetKey))
            {
                return true;
            }
            return false;
        }
        public void SetInt(string pTargetKey, int pTargetValue)
        {
            Dictionary<string, int> stringDic = this._data.intKeyValueDic;
            if (stringDic.ContainsKey(pTargetKey))
            {
                stringDic.Remove(pTargetKey);
            }
            stringDic.Add(pTargetKey, pTargetValue);
            Save();
        }
        public int GetInt(string pTargetKey)
        {
            Dictionary<string, int> stringDic = this._data.intKeyValueDic;
            if (stringDic.ContainsKey(pTargetKey))
            {
                return stringDic[pTargetKey];
            }
            // An absent key reads as -1, the same as a stored -1; HasIntKey tells the two apart.
            return -1;
        }
        public bool HasIntKey(string pTargetKey)
        {
            Dictionary<string, int> stringDic = this._data.intKeyValueDic;
            if (stringDic.ContainsKey(pTargetKey))
            {
                return true;
            }
            return false;
        }
        public void SetBool(string pTargetKey, bool pTargetValue)
        {
            Dictionary<string, bool> stringDic = this._data.boolKeyValueDic;
            if (stringDic.ContainsKey(pTargetKey))
            {
                stringDic.Remove(pTargetKey);
            }
            stringDic.Add(pTargetKey, pTargetValue);
            Save();
        }

        public bool GetBool(string pTargetKey)
        {
            Dictionary<string, bool> stringDic = this._data.boolKeyValueDic;
            if (stringDic.ContainsKey(pTargetKey))
            {
                return stringDic[pTargetKey];
            }
            // An absent key reads as false; HasBoolKey tells that apart from a stored false.
            return false;
        }
        public bool HasBoolKey(string pTargetKey)
        {
            Dictionary<string, bool> stringDic = this._data.boolKeyValueDic;
            if (stringDic.ContainsKey(pTargetKey))
            {
                return true;
            }
            return false;
        }
    }
}
