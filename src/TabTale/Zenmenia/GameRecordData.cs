/*
 * Holds one saved record of app-wide progress: play time and session counts, per-scene visit
 * counters, star and ranking values, many one-time prompt and hint flags, and free-form string,
 * int and bool dictionaries for extra statistics. The field initializers define a fresh record's
 * state, since the constructor adds nothing. The record is stored under the state name
 * "GameRecordState".
 */
using System;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
    public class GameRecordData : IStateData
    {
        //应用版本号
        public string appVersion = "0.0.0";
        //应用游玩时间
        public int totalTime = 0;
        //应用游玩次数
        public int totalSessionNum = 0;
        //应用内购次数
        public int totalPurchaseNum = 0;
        //人物造型变化次数
        public int dressSceneTimes = 1;
        //达到的星星数目
        public int currentStar = 0;
        //达到的最大星星数目
        public int maxStar = 1;
        // 软广显示次数
        public int showTimes = 1;
        /// <summary>
        /// rankValue and lastRank both start at 20, the same as RankPopShowLevel.
        /// </summary>
        public int rankValue = 20;
        public int fansValue = 0;
        public int lastRank = 20;
        public bool canRateUs = true;
        //第一次启动
        public bool isFirstFlow = true;
        //ranking推荐图标显示的等级
        public int RankPopShowLevel = 20;
        //关闭游戏时间
        public DateTime CloseAppTime = DateTime.Now;
        public int EnterSceneCountWithRankPopClose = 0;
        //权限请求的标志
        public int permissionRequestFlag = 0;
        public bool canShowRv = true;
        // 记录图像识别提示的字符串
        public string finishedPhotoGestureTips = string.Empty;
        //第一次比心,评价
        public bool firstRateUsByDance = false;
        //主界面结束评价是否已使用
        public bool firstMainEndRateUsUsed = false;
        //每日时间
        public DateTime dailyTime = DateTime.Now;
        //第一次剧情提示
        public bool firstMsgShowed = false;
        public bool firstMsgTwoNextShowed = false;
        //每日好友邀请提示
        public bool dailyInvitationShoed = true;
        //记录此session进入的场景
        public String firstEnterScenes = string.Empty;
        public int restaurantSceneTimes = 1;
        public int makeupSceneTimes = 1;
        public int ropeJumpSceneTimes = 1;
        public int SpineSceneTimes = 1;

        public int showCompleteTimes = 0;
        public int showVideoTotalNum = 0;

        public bool firstTrainingJumpingTipShowed = false;
        public bool firstTrainingRotateTipShowed = false;
        public bool firstTrainingRorateBreakTipShowed = false;
        public bool firstRestaurantClickNextButton = true;
        public bool firstPhotoNextButton = true;
        public String characterRecordData = string.Empty;

        public int showTeachStep = 0;
		public int isGodOrReset = 0;

        //为了方便设计着统计数值,过此添加属性
        //key string value string
        public Dictionary<String, String> stringKeyValueDic = new Dictionary<string, string>();
        public Dictionary<String, int> intKeyValueDic = new Dictionary<string, int>();
        public Dictionary<String, bool> boolKeyValueDic = new Dictionary<string, bool>();

        
        public List<String> showRecordList = new List<string>();
        //记录主界面每个场景的完成进入数量
        public Dictionary<String, int> SceneCompletCount = new Dictionary<string, int>();

        public GameRecordData()
        {
         
        }

        public string GetStateName()
        {
            return "GameRecordState";
        }

        /// <summary>
        /// Uses only appVersion and gives the same text as ToLogString.
        /// </summary>
        public override string ToString()
        {
            return ("GameRecordState: id=" + appVersion).ToString();
        }


        public string ToLogString()
        {
            return ("GameRecordState: id=" + appVersion).ToString();
        }

        /// <summary>
        /// Fields not listed here, such as totalPurchaseNum, canRateUs, canShowRv, the restaurant,
        /// makeup, rope-jump and Spine counters, showTeachStep, showRecordList and
        /// SceneCompletCount, take their initializer values in the copy.
        /// </summary>
        public IStateData Clone()
        {
            return new GameRecordData()
            {
                appVersion = appVersion,
                totalTime = totalTime,
                totalSessionNum = totalSessionNum,
                firstRateUsByDance = firstRateUsByDance,
                dressSceneTimes = dressSceneTimes,
                currentStar = currentStar,
                maxStar = maxStar,
                showTimes = showTimes,
                rankValue = rankValue,
                fansValue = fansValue,
                lastRank = lastRank,
                isFirstFlow = isFirstFlow,
                CloseAppTime = CloseAppTime,
                RankPopShowLevel = RankPopShowLevel,
                EnterSceneCountWithRankPopClose = EnterSceneCountWithRankPopClose,
                finishedPhotoGestureTips = finishedPhotoGestureTips,
                firstMainEndRateUsUsed = firstMainEndRateUsUsed,
                dailyTime = dailyTime,
                firstMsgShowed = firstMsgShowed,
                firstMsgTwoNextShowed = firstMsgTwoNextShowed,
                dailyInvitationShoed = dailyInvitationShoed,
                firstEnterScenes = firstEnterScenes,
                firstTrainingJumpingTipShowed = firstTrainingJumpingTipShowed,
                firstTrainingRotateTipShowed = firstTrainingRotateTipShowed,
                firstTrainingRorateBreakTipShowed = firstTrainingRorateBreakTipShowed,
                characterRecordData = characterRecordData,
                isGodOrReset = isGodOrReset,

                stringKeyValueDic = stringKeyValueDic == null ? null : new Dictionary<string, string>(stringKeyValueDic),
                intKeyValueDic = intKeyValueDic == null ? null : new Dictionary<string, int>(intKeyValueDic),
                boolKeyValueDic = boolKeyValueDic == null ? null : new Dictionary<string, bool>(boolKeyValueDic),
            };
        }
    }
}
