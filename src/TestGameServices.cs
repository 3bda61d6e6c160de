/*
 * Game services delegate whose authentication and score callbacks do nothing.
 */
using UnityEngine;
using Valratra.ThirdParties.GameServices;

public class TestGameServices : GameServicesDelegate
{
    public void OnGameServicesAuthenticated(bool success){
        
    }

    public void OnScoreLoaded(string score)
    {
        
    }
}
