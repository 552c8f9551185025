/*
 * Two language enums share the values 0 to 4, and GameLanguage adds Russia as 5, so the first five
 * map between them by integer value.
 */
using TabTale;
using UnityEngine;

public enum TallenorLanguage
{
	English = 0x0,
	ChineseSimplified = 0x1,
	Japanese = 0x2,
	Korean = 0x3,
	ChineseTraditional = 0x4
}

public enum GameLanguage
{
	English = 0x0,
	ChineseSimplified = 0x1,
	Japanese = 0x2,
	Korean = 0x3,
	ChineseTraditional = 0x4,
	Russia =  0x5,
}
