/*
 * Holds the scene's game configuration as inspector-edited data and exposes it through static
 * properties. Each static accessor goes through Instance. On first use, Instance finds the single
 * Game component in the scene, caches it and, while playing, keeps it across scene loads. The
 * nested serializable classes group settings for the path, obstacles, side props, shop characters,
 * ads, game services and in-app purchases. The ads and game-services groups store one value per
 * platform and pick one at read time through ByPlatform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Valratra.Utils;
using Valratra.Games.ZigZag;

namespace Valratra.Games.ZigZag
{
    public class Game : MonoBehaviour
    {
        public PathDef path;
        /// <summary>
        /// Each entry's Probability is a relative weight, not a fraction. ObstaclePool sums the
        /// weights and draws against the total, and its pool indices follow this list's order.
        /// </summary>
        public List<ObstacleDef> obstacles;
        public SidePropsDef sideProps;

        public List<CharacterShopDataDef> charactersShopData;

        public AdsDef ads;

        public GameServicesDef gameServices;

        public InAppsDef inApps;

        public string privacyPolicyURL;

        private static Game _instance;

        /// <summary>
        /// Every static accessor resolves Instance, so the first read anywhere triggers the scene
        /// search. If no Game exists, Instance logs an error and returns null, and the member
        /// access then throws a NullReferenceException.
        /// </summary>
        public static PathDef Path { get { return Instance.path; } }
        public static List<ObstacleDef> Obstacles { get { return Instance.obstacles; } }
        public static SidePropsDef SideProps { get { return Instance.sideProps; } }
        public static List<CharacterShopDataDef> CharactersShopData { get { return Instance.charactersShopData; } }
        public static AdsDef Ads { get { return Instance.ads; } }
        public static GameServicesDef GameServices { get { return Instance.gameServices; } }
        public static InAppsDef InApps { get { return Instance.inApps; } }
        public static string PrivacyPolicyURL { get { return Instance.privacyPolicyURL; } }

        /// <summary>
        /// The iOS value on iOS, the Android one on Android and the default one anywhere else.
        /// </summary>
        private static T ByPlatform<T>(T android, T ios, T other)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer) return ios;
            if (Application.platform == RuntimePlatform.Android) return android;
            return other;
        }

        public static Game Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed component as null, so a
                // destroyed instance is looked up again.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<Game>();
                    if (_instance == null)
                    {
                        Debug.LogError("No hay GameDef en la escena!");
                    }
                    // DontDestroyOnLoad is only valid in play mode, so reads outside play mode
                    // just find and cache the instance.
                    if (_instance != null && Application.isPlaying)
                    {
                        DontDestroyOnLoad(_instance.gameObject);
                    }
                }
                return _instance;
            }
        }

        [Serializable]
        public class PathDef
        {
            public List<PathElement> Prefabs;
            public float RadiusVariation;
            public float ChangeLaneMaxAngle;
        }

        [Serializable]
        public class ObstacleDef
        {
            public Obstacle Prefab;
            public float Probability;
            public int[] RandomRotations;
        }

        [Serializable]
        public class SidePropsDef
        {
            public Transform Prefab;
            public float Probability;
            public int Separation;
            public Vector2 PosYRange;
            public Vector2 ScaleRange;
        }

        [Serializable]
        public class CharacterShopDataDef
        {
            public string Name;
            public int Price;
        }

        [Serializable]
        public class AdsDef
        {
            [SerializeField]
            private AdmobDef AdmobAndroid;
            [SerializeField]
            private AdmobDef AdmobIOS;
            [SerializeField]
            private AdmobDef AdmobDefault;

            /// <summary>
            /// Inspector values replace these field defaults of 3 and 50. PanelGameOver adds
            /// GemsPerAd after a successful rewarded ad and shows it on the reward button.
            /// </summary>
            public int GamesPerInterstitial = 3;
            public int GemsPerAd = 50;

            /// <summary>
            /// The platform is resolved on every read, so the choice follows Application.platform
            /// at the moment of access. In the editor this yields AdmobDefault.
            /// </summary>
            public AdmobDef Admob { get { return ByPlatform(AdmobAndroid, AdmobIOS, AdmobDefault); } }

            [Serializable]
            public class AdmobDef
            {
                public string AdsHash;
                public string InterstitialBaseHash;
                public string BannerBaseHash;
                public string RewardedBaseHash;
            }
        }

        [Serializable]
        public class GameServicesDef
        {
            [SerializeField]
            private string AndroidLeaderboardHash;
            [SerializeField]
            private string IOSLeaderboardHash;
            [SerializeField]
            private string DefaultLeaderboardHash;

            [SerializeField]
            private List<string> AndroidAchievementsHashes;
            [SerializeField]
            private List<string> IOSAchievementsHashes;
            [SerializeField]
            private List<string> DefaultAchievementsHashes;

            public string LeaderboardHash { get { return ByPlatform(AndroidLeaderboardHash, IOSLeaderboardHash, DefaultLeaderboardHash); } }
            /// <summary>
            /// Returns the selected list itself, so a caller that modifies it changes the
            /// serialized configuration for that platform.
            /// </summary>
            public List<string> AchievementsHashes { get { return ByPlatform(AndroidAchievementsHashes, IOSAchievementsHashes, DefaultAchievementsHashes); } }
        }

        [Serializable]
        public class InAppsDef
        {
            public string NoAdsId;
        }
    }
}
