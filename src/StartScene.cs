/*
 * On the first launch this records the version and a launch count, then opens Game. Later launches
 * open the hero menu and record the version again when it is new.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{
    void Start()
    {
        int counter = UserSettings.GetAppOpenCounter();
        if (counter == 0)
        {
            UserSettings.SaveNewVersion();
            UserSettings.IncreaseAppOpenCounter();
            SceneManager.LoadScene("Game");
        }
        else
        {
            SceneManager.LoadScene("HeroMenuScene");
            if (UserSettings.IsNewVersion())
            {
                UserSettings.SaveNewVersion();
            }
        }
    }
}
