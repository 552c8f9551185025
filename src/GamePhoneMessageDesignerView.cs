/*
 * Fills in a phone message's sender portrait, name and header icons. Setting SenderType looks up
 * the DesignerDataMode entry for that type. For Friends it picks the sender whose name matches the
 * current role name, ignoring case. For other types it picks a random sender, and None hides the
 * name and the portrait background. The chosen sprite's name is recorded so that SetTitleSender
 * can fill the two extra header images with random sprites from allSenderHeader that differ from
 * it and from each other.
 */
using TabTale;
using TabTale.Zenmenia;

using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;

/// <summary>
/// 手机消息的绘制器
/// </summary>
public class GamePhoneMessageDesignerView : GameView
{
	[SerializeField]
	public DesignerDataMode[] designer;

	[SerializeField]
	public Image image;

	[SerializeField]
	public Text text;

	[SerializeField]
	public Sprite[] allSenderHeader;

	[SerializeField]
	public Sprite emptySender;
	[SerializeField]
	public Image titleSender0;
	[SerializeField]
	public Image titleSender0bg;
	[SerializeField]
	public Image titleSender1;

	[SerializeField]
	public Image titleSender2;

	private string mCurSenderSpriteName;

	[Inject]
	public GameData gamedata{ set; get; }	//数据类处理,特别注意视图里的接口不应该很多,不然混淆了界面

	private PhoneSenderType _sender;

	public PhoneSenderType SenderType {
		set	{
			_sender = value;

			if(_sender == PhoneSenderType.None)
			{
				// With no sender, the first header shows the placeholder sprite and is recentred,
				// but mCurSenderSpriteName keeps its previous value, so SetTitleSender still
				// avoids that sprite.
				if(titleSender0 != null)
				{
					titleSender0.sprite = emptySender;
					titleSender0.SetNativeSize();
					titleSender0.transform.localPosition = Vector3.zero;

				}
				//背景
				image.transform.parent.gameObject.SetActive(false);
				text.gameObject.SetActive(false);

			}
			else
			{
				for(int i = 0; i < designer.Length; i++)
				{
					if(designer[i].senderType == _sender)
					{
						var allSenders = designer[i].senderInfos;

						if(_sender == PhoneSenderType.Friends)
						{
							// The role name from CurRoleName(false) is lowercased and compared
							// with each lowercased sender name; if none match, the text, image and
							// mCurSenderSpriteName keep their previous values.
							var friendName = gamedata.CurRoleName(false).ToLower();

							for(int j = 0; j < allSenders.Length; j++)
							{
								if(allSenders[j].name.ToLower() == friendName)
								{
									text.text = allSenders[j].name;
									image.sprite = allSenders[j].sprite;
									image.SetNativeSize();
									if(titleSender0 != null)
									{
										titleSender0.sprite = allSenders[j].sprite;
										titleSender0.SetNativeSize();
									}

									mCurSenderSpriteName = allSenders[j].sprite.name;
								}
							}
						}
						else
						{
							var info = allSenders.GetRandomItem();

							text.text = info.name;
							image.sprite = info.sprite;
							image.SetNativeSize();

							if(titleSender0 != null)
							{
								titleSender0.sprite = info.sprite;
								titleSender0.SetNativeSize();
							}

							mCurSenderSpriteName = info.sprite.name;
						}

						// Only the first designer entry with this sender type is used.
						break;
					}
				}
			}
			SetTitleSender (_sender == PhoneSenderType.None);
		}
	}

	protected override void Awake ()
	{
		base.Awake();
	}

	private void SetTitleSender(bool pEmpty)
	{

		if(pEmpty && titleSender0bg != null) {
			titleSender0bg.enabled = false;
		}
		// The retry loops need allSenderHeader to hold three distinct sprite names when one of
		// them equals the current sender's sprite name, and two otherwise, or they cannot finish.
		var pSender1 = allSenderHeader.GetRandomItem ();
		while (pSender1.name == mCurSenderSpriteName) {
			pSender1 = allSenderHeader.GetRandomItem ();
		}
		titleSender1.sprite = pSender1;
		titleSender1.SetNativeSize ();

		var pSender2 = allSenderHeader.GetRandomItem ();
		while (pSender2.name == mCurSenderSpriteName || pSender2.name == pSender1.name) {
			pSender2 = allSenderHeader.GetRandomItem ();
		}
		titleSender2.sprite = pSender2;
		titleSender2.SetNativeSize ();
	}
}

[System.Serializable]
public class DesignerDataMode
{
	[SerializeField]
	public PhoneSenderType senderType;

	[SerializeField]
	public PhoneSenderInfos[] senderInfos;
}

[System.Serializable]
public class PhoneSenderInfos
{
	[SerializeField]
	public string name;

	[SerializeField]
	public Sprite sprite;
}
