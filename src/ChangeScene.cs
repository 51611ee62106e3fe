/*
 * Loads the scene named SceneName on Start, and again whenever Change is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScene : MonoBehaviour
{
    public string SceneName;

    void Start()
    {
        Change();
    }

    public void Change()
    {
        SceneManager.LoadScene(SceneName);
    }
}
