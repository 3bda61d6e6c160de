/*
 * Configuration asset that gathers a game's content, lighting, UI, build and service settings for
 * the Inspector, grouping related values in nested serializable classes. New instances come from
 * the Create menu entry declared on the class.
 */
using static Valratra.Games.ZigZag.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Valratra.Games.ZigZag
{
	[CreateAssetMenu (menuName = "Valratra/AvoidGameDef", fileName = "New Avoid Game")]
	public class AvoidGameDef : ScriptableObject
	{
		public List <CharacterDef> Characters;
		public PathDef Path;
		public List <ObstacleDef> Obstacles;
		public SidePropsDef SideProps;
		public GameObject LightPrefab;
		public LightingDef Lighting;
		public UIDef UI;
		public PlayerSettingsDef PlayerSettings;
		public AdsDef Ads;
		public GameServicesDef GameServices;
		public InAppsDef InApps;
		public string PrivacyPolicyURL;
        
		[System.Serializable]
		public class CharacterDef
		{
			public GameObject Prefab;
			public CharacterShopDataDef ShopData;
		}

		[System.Serializable]
		public class LightingDef
		{
			public Material SkyboxMaterial;
			/// <summary>
			/// The colour picker hides alpha and allows HDR values above 1.
			/// </summary>
			[ColorUsage (false, true)]
			public Color AmbientSkyColor;

			public bool Fog;
			public Color FogColor;
			public FogMode FogMode;
			public float FogStart;
			public float FogEnd;
		}

		[System.Serializable]
		public class UIDef
		{
			public Sprite Splash;
			public Sprite Logo;
			public Sprite ShopIcon;
		}

		[System.Serializable]
		public class PlayerSettingsDef
		{
			public string ProductName;
			public string PackageName;
			public string Version;
			public int BundleVersion;
		}
	}
}
