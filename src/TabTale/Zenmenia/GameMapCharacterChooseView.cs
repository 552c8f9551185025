/*
 * On start, the head image takes the sprite of the roleDatas entry whose roleType equals
 * gameData.curRole; with several matches the last wins, and with none the sprite is kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class GameMapCharacterChooseView : GameView
    {
		public RoleHeadData[] roleDatas;
		private Image roleImage;

		[Inject]
		public GameData gameData { get; set; }
		
		protected override void Start ()
		{
			base.Start ();
			roleImage = gameObject.GetComponent<Image>();
			if(roleImage != null)
			{
				for(int i = 0;i < roleDatas.Length;i++)
				{
					if(roleDatas[i].roleType == gameData.curRole)
					{
						roleImage.overrideSprite = roleDatas[i].sprite;
					}
				}
			}
		}
    }

	[System.Serializable]
	public class RoleHeadData
	{
		public GameCharacterTypes roleType;
		public Sprite sprite;
	}
}
