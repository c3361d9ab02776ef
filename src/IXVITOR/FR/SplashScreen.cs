/*
 * Initialises the WebInfo singleton when the splash scene starts, then loads the main menu scene
 * after two seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IXVITOR.FR
{
    public class SplashScreen : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            Singleton<WebInfo>.Instance.Init();
            Invoke("ShowMainMenu", 2f);
        }

        void ShowMainMenu()
        {
            SceneManager.LoadScene("SCN_MainMenu");
        }
    }
}
