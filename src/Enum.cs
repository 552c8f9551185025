/*
 * Shared enums for the store platform, the background music track type, and the main and sub
 * categories of dress and makeup items.
 */
using UnityEngine;

public enum TallenorPlatform
{
	/// <summary>
	/// Unknown is 0, the default value of an uninitialised field of this type.
	/// </summary>
	Unknown = 0,
	iOS,
	Amazon,
	GooglePlay,
	WP8
}

public enum GameBgMusicType
{
	Default = 0,
	CoverAndMap,
	Spa,
	DressupAndMakeup,
	Dance_Music,
	Dance_Entrance,
	Dance_Select,
	Dance_Finished,
	PhotoAndRole,
	Wedding_Ceremony
}

public enum GameDressMainCategory
{
	Non = 0,
	Dressup,
	Makeup,
	Skins,
	Spa,
	Role,
}

public enum GameDressSubCategory
{
	Non = 0,
	Longdress,
	Shortdress,
	Dress,
	Skirt,
	Hair,
	Crown,
	Necklace,
	Earrings,
	Gloves,
	Handchain,
	Stockings,
	Shoes,
	Stick,
	Suit,
	Package,
	Scarf,
	Skin,
	Hat,
	Glasses,
	cheek,
	eyeshadow,
	eyeliner,
	eyelash,
	eyebrow,
	lipstick,
	lip_gloss,
	eyecolor,
	painting,
	ball_pen,
	cleanser,
	nosestrip,
	pimple,
	mask,
	steam,
	pouch,
	concealer ,
	perfume,
	/// <summary>
	/// Perfume is already 37 by auto-numbering, so the explicit 38 pins Tops there and every later
	/// member counts up from it.
	/// </summary>
	Tops = 38,
	Pants,
	Wings,
	Accessories,
	Vmask,
	Fur,
	Towel,
	Bottom,
	Coverups,
	Swimwear,
	Bracelet,
	Jewelry,
	Bouquet,
	Veil,
	VeilGloves,
	Ring,
	BridemaidsDress,
	BridemaidsHair,
	RoleEye,
	RoleFace,
	RoleMouth,
	RoleNose,
	RoleChain,
	
}
