/*
 * Main menu buttons: startGame swaps the menu for a loading panel and loads the scene at build
 * index 1, and quitGame closes the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    public GameObject loadingPanel;
    public GameObject MainMenuPanel;

    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
    public void startGame()
    {
        MainMenuPanel.SetActive(false);
        loadingPanel.SetActive(true);
        SceneManager.LoadScene(1);
    }

    public void quitGame()
    {
        Application.Quit();
    }
}
