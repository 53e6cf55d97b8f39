/*
 * Shows a loading screen with a progress slider while scene 1 loads in the background. It also
 * exposes string setters that copy the token, UID and credit into the shared Global.Player, so
 * later scenes can read them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour
{
    public GameObject loadingScreen;
    public Slider slider;

    public void Start()
    {
        // Keeps the current width and height and switches the window to fullscreen.
        Screen.SetResolution(Screen.width, Screen.height, true);
        StartCoroutine(LoadAsynchronously());
    }

    public void SetToken(string token)
    {
        Debug.Log("SetToken");
        Global.Player.SetToken(token);
        Debug.Log(string.IsNullOrEmpty(Global.Player.GetToken()) ? "Token empty" : "Token set");
    }
    public void SetUid(string uid)
    {
        Debug.Log("SetUid");
        Global.Player.SetUID(uid);
        Debug.Log(Global.Player.GetUID());
    }
    public void SetCredit(string credit)
    {
        Debug.Log("SetCredit");
        // long.Parse throws on text that is not a whole number, so the credit is left unchanged in
        // that case.
        Global.Player.SetCredit(long.Parse(credit));
        Debug.Log(Global.Player.GetCredit());
    }

    IEnumerator LoadAsynchronously()
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(1);
        loadingScreen.SetActive(true);

        while (!operation.isDone)
        {
            // LoadSceneAsync reports at most 0.9 until the scene is activated, so dividing by 0.9
            // stretches loading over the full slider; a progress of 0.45 shows as 0.5.
            float progress = Mathf.Clamp01(operation.progress / .9f);
            slider.value = progress;
            yield return null;
        }
    }
}
