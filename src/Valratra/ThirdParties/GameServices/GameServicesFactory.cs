/*
 * Picks the GameServicesObject for the running player. iOS and Android get their platform objects,
 * the Unity editor gets the editor object, and any other player gets null, which GameServices
 * handles by doing nothing.
 */
using UnityEngine;

namespace Valratra.ThirdParties.GameServices
{
    public class GameServicesFactory
    {
        /// <summary>
        /// Inits the game services object.
        /// </summary>
        /// <returns>The game services object.</returns>
        public static GameServicesObject InitGameServicesObject()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return new GameServicesObjectIOS();
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                return new GameServicesObjectAndroid();
            }
            else if (Application.isEditor)
            {
                return new GameServicesObjectEditor();
            }

            return null;
        }
    }
}
