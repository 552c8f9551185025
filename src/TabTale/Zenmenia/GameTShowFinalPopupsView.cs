/*
 * Runs the end-of-show score popup as one coroutine started from Start. The coroutine reveals the
 * four stage scores, then adds outfit bonuses by rewriting the dress-up score text through
 * CheckProperty, and reads that text back into gameData. It then counts the total up on screen,
 * picks a star tier, pops the stars in one by one, logs analytics, and slides the talk panels in.
 * It reads characterController, which OnRegister creates, so registration must happen before the
 * coroutine's first step.
 */
using UnityEngine;
using System.Collections;

using strange.extensions.context.impl;
using UnityEngine.UI;
using TabTale.ASM.AssetReference;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
	//TShow FinalPopups
	public class GameTShowFinalPopupsView : GameView {	

		private GameCharacterController characterController;

		#region component

		public Text mDressUpScore;
		public Text mSPAScore;
		public Text mMakeupScore;
		public Text mTShowScore;
		public Text mTotalScore;

		public GameObject mCloseBtnObj;
		public GameObject mOKBtnObj;

		/// <summary>
		/// Needs at least five entries, since a 5-star result indexes mStars up to 4.
		/// </summary>
		public GameObject[] mStars;
		public GameObject shang_Obj;
		public GameObject xia_Obj;
		public GameObject xie_Obj;
		public GameObject dress_Obj;

		public GameObject mPopup;
		public GameObject mTalk;
		public GameObject mPeopleTalk;
		/// <summary>
		/// Needs at least four entries; the 2-star and 1-star results both use index 3.
		/// </summary>
		public GameObject[] totalTitle;
		public Sprite mErrorSign;



		#endregion

		#region inject

		[Inject]
		public GameData gameData{get;set;}

		[Inject]
		public IModalityManager modalityManager{get;set;}
		

		#endregion


		
		[Inject]
		public GamePlayerDressController playCon {get;set;}

		[Inject]
		public SoundManager soundManager {get;set;}

		[Inject]
		public GamePluginManager pluginManager {get;set;}

		[Inject]
		public GamePlayerDressController dressController {  get;  set;  }

		// Use this for initialization
		protected override void Start () 
		{
			base.Start ();

			StartCoroutine (showFinalPopup ());
		}

		protected override void OnRegister()
		{
			base.OnRegister ();
			this.characterController = this.dressController.CreateMainCharacter(true);

		}

		protected override void OnUnRegister ()
		{
			base.OnUnRegister ();
		}

		private IEnumerator showFinalPopup()
		{
			//reset
			mCloseBtnObj.SetActive(false);
			mOKBtnObj.SetActive(false);
			mDressUpScore.enabled = false;
			mSPAScore.enabled = false;
			mMakeupScore.enabled = false;
			mTShowScore.enabled = false;
			for (int i = 0; i < mStars.Length; i++) 
			{
				mStars[i].SetActive(false);
				// Scale starts at zero so the later LeanTween.scale visibly grows each star to
				// full size.
				mStars[i].transform.localScale = Vector3.zero;
			}

			// The dress-up score is taken fresh from the character here; its text then serves as
			// the running total that CheckProperty adds bonuses to.
			gameData.DressUpScore = characterController.GetDressScore();
			mDressUpScore.text = gameData.DressUpScore.ToString();
			mSPAScore.text = gameData.SPAScore.ToString();
			mMakeupScore.text = gameData.MakeUpScore.ToString();
			mTShowScore.text = gameData.TShowScore.ToString();
			mTotalScore.text = "0";

			// The popup slide takes 0.2 s, and the wait that follows matches it so the scores
			// appear only once it has arrived.
			LeanTween.moveLocalX(mPopup, -400, 0.2f);

			yield return new WaitForSeconds(0.2f);
			
			mSPAScore.enabled = true;
			yield return new WaitForSeconds(0.3f);
			mMakeupScore.enabled = true;
			yield return new WaitForSeconds(0.3f);
			mTShowScore.enabled = true;
			
		
			yield return new WaitForSeconds(0.3f);
			mDressUpScore.enabled = true;
			// Each category runs in turn and finishes before the next starts; a category with no
			// tags returns at once, without the 0.5 s pause.
			yield return StartCoroutine (CheckProperty (shang_Obj, AssetCategoryType.Dressup_Leotards));
			yield return StartCoroutine (CheckProperty (xia_Obj, AssetCategoryType.Dressup_Skirts));
			yield return StartCoroutine (CheckProperty (xie_Obj, AssetCategoryType.Dressup_Shoes));
			yield return StartCoroutine (CheckProperty (dress_Obj, AssetCategoryType.Dressup_Dress));
			// Parsing the text back is how the +800 bonuses reach gameData, so the dress-up text
			// must hold only digits at this point.
			gameData.DressUpScore = int.Parse (mDressUpScore.text);
			pluginManager.LogEvent ("Fashion_Show_Scores", "DressUp", gameData.DressUpScore.ToString());
			pluginManager.LogEvent ("Fashion_Show_Scores", "MakeUp", gameData.MakeUpScore.ToString());
			pluginManager.LogEvent ("Fashion_Show_Scores", "Spa", gameData.SPAScore.ToString());
			pluginManager.LogEvent ("Fashion_Show_Scores", "Catwalk", gameData.TShowScore.ToString());



			mTotalScore.enabled = true;
			float TShowBridgeExist = gameData.TotalScore;
			float TShowBridgeCount = 0f;
			// Steps by total/1.8 per second, so any total takes about 1.8 s to count up; for
			// example, 9000 rises by 5000 a second. A total of zero or less skips the loop and
			// leaves "0".
			while(TShowBridgeCount < TShowBridgeExist)
			{
				TShowBridgeCount += Time.deltaTime * TShowBridgeExist / 1.8f;
				
				// Clamping makes the last frame show the exact total rather than overshooting.
				if(TShowBridgeCount > TShowBridgeExist)
				{
					TShowBridgeCount = TShowBridgeExist;
				}
				
				mTotalScore.text = ((int)(TShowBridgeCount)).ToString();
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForSeconds (0.3f);

			int starCount = 0;
			string FashionScoreStarFlurryName;
			// Example: a total of 7500 fails the 10000 check and passes the 7000 check, giving 4
			// stars, the second title and the WinMain phone message.
			if(gameData.TotalScore >= 10000)
			{
				starCount = 5;
				FashionScoreStarFlurryName = "Stars_5";
				totalTitle[0].SetActive(true);
			}
			else if(gameData.TotalScore >= 7000)
			{
				starCount = 4;
				FashionScoreStarFlurryName = "Stars_4";
				totalTitle[1].SetActive(true);
				gameData.curMsg = PhoneMsgType.WinMain;

			}
			else if(gameData.TotalScore >= 5000)
			{
				starCount = 3;
				FashionScoreStarFlurryName = "Stars_3";
				totalTitle[2].SetActive(true);
			}
			else if(gameData.TotalScore >= 3000)
			{
				starCount = 2;
				FashionScoreStarFlurryName = "Stars_2";
				totalTitle[3].SetActive(true);
			}
			else
			{
				starCount = 1;
				FashionScoreStarFlurryName = "Stars_1";
				totalTitle[3].SetActive(true);
			}

			int tShowStarNum = 0;
			// Shows stars from index 0 upward, one every 0.2 s, matching each star's scale tween.
			while(starCount > tShowStarNum)
			{
				mStars[tShowStarNum].SetActive(true);
				LeanTween.scale(mStars[tShowStarNum], Vector3.one, 0.2f);
				tShowStarNum ++;
				yield return new WaitForSeconds(0.2f);

			}
			yield return new WaitForSeconds(1.5f);
			// Four or more stars count as a win for the logged event.
			if (starCount >= 4)
				pluginManager.LogEvent ("Fashion_Show_Winning_Animation", "Win", "Win");
			else
				pluginManager.LogEvent ("Fashion_Show_Lose_Animation", "Lose", "Lose");

			LeanTween.moveLocalX (mTalk, -512f,0.2f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeInBack);

			yield return new WaitForSeconds(0.2f);
			// Starts 0.2 s after the mTalk tween, which is the length of that tween.
			LeanTween.moveLocalX (mPeopleTalk, 340f,0.2f);
			LeanTween.scale(mPeopleTalk, Vector3.one*0.8f,0.2f);
		}


		/// <summary>
		/// Marks pGo active and writes into its child Text each time a check matches, adding 800 to
		/// the dress-up text per match. If neither check matches, it shows the master property with
		/// mErrorSign on the "duihao" child.
		/// </summary>
		private IEnumerator CheckProperty(GameObject pGo, AssetCategoryType pType)
		{
			

			// Bonuses are added to the displayed dress-up text rather than to gameData directly.
			Text tScoreText = mDressUpScore;

			string tCurMasterProperty = gameData.CurMasterProperty;
			string tCurDeputyProperty = gameData.CurDeputyProperty;

			List<string> tCurLiseProperty = playCon.mCharacterController.GetDressTagsByCategory (pType);
			int tCount = 0;
			if (tCurLiseProperty.Count != 0)
			{
				if(tCurLiseProperty.Contains(tCurMasterProperty))
				{   
					pGo.SetActive(true);
					Text tPropertyText = pGo.GetComponentInChildren<Text>();
					tScoreText.text = (int.Parse(tScoreText.text)+800).ToString();
					tPropertyText.text = gameData.CurMasterProperty; 
					tCount++;
				}

				if(tCurLiseProperty.Contains(tCurDeputyProperty))
				{
					pGo.SetActive(true);
					Text tPropertyText = pGo.GetComponentInChildren<Text>();
					tScoreText.text = (int.Parse(tScoreText.text)+800).ToString();
					if (tCount == 0)
					{
						tPropertyText.text = gameData.CurDeputyProperty; 
					}
					else
					{
						// With both matches, the label joins the two properties with " & ".
						tPropertyText.text += " & "+gameData.CurDeputyProperty;
					}
					tCount++;
				}
				if(tCount <= 0)
				{
					pGo.SetActive(true);
					Text tPropertyText = pGo.GetComponentInChildren<Text>();
					tPropertyText.text = gameData.CurMasterProperty; 
					// Assumes pGo has a child named "duihao" with an Image.
					Transform tSignTrans = pGo.transform.Find("duihao");
					tSignTrans.GetComponent<Image>().sprite = mErrorSign;
				}

				// The pause applies only when the category had tags.
				yield return new WaitForSeconds(0.5f);
			}

		}
	}
}
