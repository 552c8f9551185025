/*
 * Carries two public maps: single string values and lists of strings, each keyed by string.
 */
using System.Collections.Generic;

namespace TabTale
{
	public class SyncUpdates
	{
		public Dictionary<string, string> playerData;
		public Dictionary<string, List<string>> listStateData;

		/// <summary>
		/// Both dictionaries stay null until a caller assigns them.
		/// </summary>
		public SyncUpdates ()
		{

		}


	}
}
