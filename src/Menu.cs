/*
 * Shows the loading label, then loads build scene 1 half a second later so the label is drawn
 * first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {

    public GameObject loadingLabel;

    public void StartGame()
    {
        loadingLabel.SetActive(true);
        Invoke("loadScene", 0.5f);
    }

    void loadScene()
    {
        SceneManager.LoadScene(1);
    }
}
