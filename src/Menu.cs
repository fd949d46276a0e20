/*
 * Main menu behaviour: shows the saved "HighScore" value every frame (0 if none is saved), plays
 * the button sound and loads the "Game" scene on start, and quits the application when asked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{

    public Text text;
    AudioSource Buttonpress;

    void Start()
    {
        Buttonpress = GetComponent<AudioSource>();
    }
    void Update()
    {
        text.text = PlayerPrefs.GetInt("HighScore") + "";
    }
    public void startGame()
    {
        Buttonpress.Play();
        SceneManager.LoadScene("Game");
    }
    public void QuitGame()
    {
        Application.Quit();
    }
}
