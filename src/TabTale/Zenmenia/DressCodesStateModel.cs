/*
 * After injection, Init records this model's class name, then loads its saved DressCodesStateData.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class DressCodesStateModel : StateModel<DressCodesStateData>
	{
		public DressCodesStateModel() 
		{
		}

        [PostConstruct]
		public void Init()
		{
			_class = GetType().Name;
			Load();
		}
	}
}
