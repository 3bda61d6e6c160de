/*
 * Button handlers for a game services test scene. Start initializes GameServices with a
 * TestGameServices delegate, and each other method forwards one GameServices call or loads the ads
 * scene.
 */
using Valratra.ThirdParties.GameServices;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelTestGameServices : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        TestGameServices testGameServices = new TestGameServices();
        // Buttons pressed before this runs do nothing, because GameServices ignores calls until it
        // is initialized.
        GameServices.InitGameServices(testGameServices);
    }

    public void Authenticate(){
        GameServices.Authenticate();
    }

    public void SignOut(){
        GameServices.SignOut();
    }

    public void ShowAchievementsUI(){
        GameServices.ShowAchievementsUI();
    }

    public void ShowLeaderboardUI(){
        GameServices.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    public void GoToAdsScene()
    {
        SceneManager.LoadScene("TestAds");
    }
}
