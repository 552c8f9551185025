/*
 * A plain data holder that ties a bone transform to a person type, index, name and starting dress
 * group.
 */
using UnityEngine;

namespace TabTale.Zenmenia {
	public class TallenorCharacterData {
		public Transform targetBoneTrans;
		public DressPersonType targetPersonType;
		public int targetPersonIndex;
		public string targetPersonName;
		public GameDressGroup initDressGroup = GameDressGroup.None;
	}
}
