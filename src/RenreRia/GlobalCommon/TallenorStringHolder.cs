/*
 * Asset type that stores a list of text strings.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	public class TallenorStringHolder : ScriptableObject {
		/// <summary>
		/// The text strings.
		/// </summary>
		public string[] content;
	}

}
