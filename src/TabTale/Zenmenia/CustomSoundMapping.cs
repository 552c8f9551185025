/*
 * Holds the sound names to play for each game event as lists of strings, which callers pass to
 * SoundManager.PlaySound, as GameSceneLockMaskView does with CommonButtonClick. It is a
 * ScriptableObject asset: the list initializers are only defaults, and the values saved in the
 * asset replace them when Unity loads it. Map loads the asset named CustomSoundMapping from a
 * Resources folder the first time it is needed and caches it in a static field, so every caller
 * shares one instance.
 */
using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;

namespace TabTale.Zenmenia
{
public class CustomSoundMapping : ScriptableObject
{
	/// <summary>
	/// The shared instance that Map fills on first access and returns on every later call.
	/// </summary>
	private static CustomSoundMapping _map;
	
	// 音效Dict
	public List<string> CommonButtonClick = new List<string>() { "1.01"};
	/// <summary>
	/// Each list holds sound names, not audio clips, and several events share a name; for example
	/// CommonButtonClick and CategoryItemButtonClick hold the same entry, as do GoldFly and
	/// ClickStarFlyToMapButton.
	/// </summary>
	public List<string> BuildingButtonClick = new List<string>() { "1.02"};
	public List<string> CategoryButtonClick = new List<string>() { "1.18"};
	public List<string> CategoryItemButtonClick = new List<string>() { "1.01"};
	public List<string> EffectToComplete = new List<string>() { "1.03"};
	public List<string> SingleEffectToComplete = new List<string>() { "1.04"};
	public List<string> GoldDown = new List<string>() { "1.05"};
	public List<string> GoldFly = new List<string>() { "1.06"};
	public List<string> GoldFlyToTarget = new List<string>() { "1.07"};
	public List<string> GiftDown = new List<string>() { "1.09"};
	public List<string> OpenGift = new List<string>() { "1.10"};
	public List<string> ClickStarFlyToMapButton = new List<string>() { "1.06"};
	public List<string> StarFlyToMapButton = new List<string>() { "1.07"};
	public List<string> OpenBubble = new List<string>() { "1.13"};
	public List<string> BubbleClick = new List<string>() { "1.14"};
	public List<string> CompleteStarParticle = new List<string>() { "1.15"};
	public List<string> OpenNextButton = new List<string>() { "1.16"};
	
	/// <summary>
	/// Background music entries; whether a track loops is decided by the loop argument the caller
	/// passes to PlaySound, not by this mapping.
	/// </summary>
	public List<string> CoverBgMusic = new List<string>() { "BGM_Cover" };
	public List<string> MapBgMusic = new List<string>() { "BGM_Map" };
	public List<string> RoomBgMusic = new List<string>() { "BGM_Scene" };
	
	public List<string> CommonScreenShot = new List<string>() { "1.19" };

	public List<string> CommonDressEffect = new List<string>() { "1.15" };
	public List<string> SpaBrushEffect = new List<string>() { "3.03" };
	public List<string> SpaPimpleEffect = new List<string>() { "3.09" };
	public List<string> SpaPimpleSwabEffect = new List<string>() { "3.08" };
	public List<string> NosestripOnEffect = new List<string>() { "3.05" };
	public List<string> NosestripOffEffect = new List<string>() { "3.06" };
	public List<string> SpaConclearEffect = new List<string>() { "3.07" };

	public List<string> CoverShootSelectCover = new List<string>() { "" };
	public List<string> CoverShootParticle = new List<string>() { "1.15" };

	public List<string> SalonShampo = new List<string>() { "3.01" };
	public List<string> Bacteria01 = new List<string>() { "3.06" };
	public List<string> Bacteria02 = new List<string>() { "3.07" };
	public List<string> Bacteria03 = new List<string>() { "3.08" };
	public List<string> Bacteria04 = new List<string>() { "3.09" };

	public List<string> EatHamburg = new List<string>() { "" };
	public List<string> EatCake = new List<string>() { "" };
	public List<string> EatSalad = new List<string>() { "" };
	public List<string> EatJuice = new List<string>() { "" };
	public List<string> EatCoffee = new List<string>() { "" };
	
	public List<string> Jumping = new List<string>() { "6.01" };
	public List<string> Rotate = new List<string>() { "6.02" };
	public List<string> Timing = new List<string>() { "6.03" };

	public List<string> Injection = new List<string>() { "5.01" };
	public List<string> Thermometer = new List<string>() { "5.02" };
	public List<string> HeatFly = new List<string>() { "5.03" };
	public List<string> XMeachinWaining = new List<string>() { "5.07" };
	public List<string> Bone01 = new List<string>() { "5.13" };
	public List<string> Bone02 = new List<string>() { "5.14" };
	public List<string> Bone03 = new List<string>() { "5.15" };
	
	/// <summary>
	/// These two reuse names that are also listed under GoldFlyToTarget and EffectToComplete
	/// respectively.
	/// </summary>
	public List<string> EffectComplete = new List<string>() { "1.07" };
	public List<string> SingleComplete = new List<string>() { "1.03" };
	
	public List<string> ShowEndEffect = new List<string>() { "7.07" };
	public List<string> ShowScoreEffect = new List<string>() { "7.09" };
	public List<string> ShowStarEffect = new List<string>() { "7.10" };
	public List<string> ShowDesignStage = new List<string>() { "7.11" };
	public List<string> ShowCurtainOpen = new List<string>() { "7.12" };
	public List<string> ShowBeforeCurtainOpen = new List<string>() { "7.13" };
	public List<string> ShowCurtainClose = new List<string>() { "7.14" };
	
	public List<string> PimpleNeedle = new List<string>() { "8.03" };
	public List<string> PimpleSwab = new List<string>() { "8.04" };
	public List<string> Nosestripup = new List<string>() { "8.05" };
	public List<string> Nosestripdown = new List<string>() { "8.06" };
	public List<string> Cucumber = new List<string>() { "8.11" };

	/// <summary>
	/// Resources.Load returns null when no asset has that name, and the as-cast returns null if the
	/// asset is another ScriptableObject type. In either case _map stays null, the load is tried
	/// again on the next access, and the caller receives null. The lists are public and mutable on
	/// a shared instance, so changing one at runtime affects every later caller.
	/// </summary>
	public static CustomSoundMapping Map
	{
		get
		{
			if (_map == null)
			{
				_map = Resources.Load<ScriptableObject>("CustomSoundMapping") as CustomSoundMapping;
			}
			
			return _map;
		}
	}
}
}
