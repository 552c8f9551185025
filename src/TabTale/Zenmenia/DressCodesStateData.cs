/*
 * Holds the saved list of dress-code property entries under the state name "DressCodesState". The
 * constructor guarantees a non-null list, and Clone wraps dressCodes.Clone() in a new list.
 */
using System.Collections.Generic;


namespace TabTale.Zenmenia
{
	public  class DressCodesStateData : IStateData
	{
		public List<GenericPropertyData> dressCodes;

		public DressCodesStateData()
		{
			dressCodes = new List<GenericPropertyData>();
		}

		public string GetStateName()
		{
			return "DressCodesState";
		}

		public string ToLogString()
		{
			return string.Format("DressCodesStateData: dresscodes:{0}", dressCodes.ArrayString());
		}

        public IStateData Clone()
        {
			var data =  new DressCodesStateData{
				dressCodes = new List<GenericPropertyData>(dressCodes.Clone())
			};
			return data;
        }

    }
}
