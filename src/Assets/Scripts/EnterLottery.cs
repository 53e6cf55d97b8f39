/*
 * Loads a scene by build index asynchronously: one button handler loads index 3, the other index
 * 4.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnterLottery : MonoBehaviour
{
    public void OnClickScene1()
    {
        SceneManager.LoadSceneAsync(3);
    }

    public void OnClickScene4()
    {
        SceneManager.LoadSceneAsync(4);
    }
}
