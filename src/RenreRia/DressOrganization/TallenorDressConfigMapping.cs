/*
 * Asset data holding one dress item's properties, tags, random options, discolor count, category
 * and scene name.
 */
using UnityEngine;

namespace RenreRia.DressOrganization
{
	public class TallenorDressConfigMapping : ScriptableObject 
	{
		public DressProperty[] dressProperty;
		public string dressTags;
		public DressRandomProperty[] randomProperty;
		public int dressDiscolorNumber;
		public TabTale.Zenmenia.AssetCategoryType  category;
		public string dressScene; 
	}
}
