/*
 * Resets stored level, score and music setting when its scene starts, and loads NextScene on Space
 * or a click, except in the scene named Menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public string NextScene;
    // Use this for initialization
    public void Start()
    {
        PlayerPrefs.SetInt("CurrentLevel", 0);
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetString("Music", "On");
    }

    // Update is called once per frame
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
        {
            if (SceneManager.GetActiveScene().name != "Menu")
            {
                GoToNextScene();
            }
        }
    }



    public void GoToNextScene()
    {
        // Input is ignored during the first second after the GameOver scene loads.
        if (SceneManager.GetActiveScene().name == "GameOver" && Time.timeSinceLevelLoad < 1)
        {
            return;
        }
        SceneManager.LoadScene(NextScene);
    }

    public void LoadLevel(string level)
    {
        SceneManager.LoadScene(level);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
