/*
 * Ends a round of game 001 once Scratch001Effect sets toCanvas after the card is scratched. On
 * that first frame it either pays the stored winning into credit and spawns a win popup, or spawns
 * a lose popup; isEnded keeps this to a single pass. Each later frame grows the popup by 0.01 of
 * its scale until it passes 1. Then it disables itself and runs EndOfGame, which posts a log with
 * the new credit, waits five seconds, resets the shared static state and loads scene 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class Scratch001Canvas : MonoBehaviour
{
    public Text WinText;
    public GameObject LosePopup;
    public GameObject WinPopup;
    private GameObject winPopup;
    private GameObject losePopup;

    private void Update()
    {
        if (Scratch001Effect.toCanvas)
        {
            // Winning was stored by Scratch001Net from the server reply, so it must be set before
            // the card finishes.
            if (Global.Player.GetWinning() != 0 && !Scratch001Effect.isEnded)
            {
                Global.Player.SetCredit(Global.Player.GetCredit() + Global.Player.GetWinning());
                winPopup = Instantiate(WinPopup, new Vector3(0f, 0f, -15f), Quaternion.identity);
                winPopup.transform.SetParent(this.gameObject.transform, false);
                // The popup starts at zero size and is grown by the branches below.
                winPopup.transform.localScale = new Vector3(0, 0);
                WinText.text = "$" + Global.Player.GetWinning().ToString();
                Scratch001Effect.isEnded = true;
                Scratch001Effect.didWin = true;
            }
            if (Global.Player.GetWinning() == 0 && !Scratch001Effect.isEnded)
            {
                losePopup = Instantiate(LosePopup, new Vector3(0f, 0f, -15f), Quaternion.identity);
                losePopup.transform.parent = this.gameObject.transform;
                losePopup.transform.localScale = new Vector3(0, 0);
                Scratch001Effect.isEnded = true;
                Scratch001Effect.didWin = false;
            }
            // scale climbs by 0.01 per frame from 0, so the growth takes about 100 frames; at
            // scale 1 the popup is 77.778 times its unit scale and the win text reaches full size.
            if (Scratch001Effect.didWin && Scratch001Effect.scale <= 1)
            {
                WinText.transform.localScale = new Vector3(Scratch001Effect.scale, Scratch001Effect.scale, 0);
                winPopup.transform.localScale = new Vector3(77.778f * Scratch001Effect.scale, 77.778f * Scratch001Effect.scale);
                Scratch001Effect.scale += 0.01f;
            }
            else if (Scratch001Effect.scale <= 1)
            {
                losePopup.transform.localScale = new Vector3(77.778f * Scratch001Effect.scale, 77.778f * Scratch001Effect.scale);
                Scratch001Effect.scale += 0.01f;
            }
            else
            {
                // Disabling the component stops Update from starting EndOfGame a second time; the
                // started coroutine keeps running while the component is disabled.
                StartCoroutine(EndOfGame());
                enabled = false;
            }
        }
    }

    private IEnumerator EndOfGame()
    {
        // The log carries the credit after any payout and the action "001" to mark which game
        // ended.
        string json = JsonUtility.ToJson(new LogData { uid = Global.Player.GetUID(), credit = Global.Player.GetCredit().ToString(), action = "001" });
        var request = new UnityWebRequest("https://www.game-server.example/api/log/", "POST");
        byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(json);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", "JWT " + Global.Player.GetToken());
        request.SendWebRequest();
        Debug.Log("Response: " + request.downloadHandler.text);
        // The five second pause leaves the popup on screen before the scene changes.
        yield return new WaitForSeconds(5f);
        // Clearing the statics here lets the next round of game 001 begin unscratched and unpaid.
        Scratch001Effect.scale = 0;
        Scratch001Effect.isEnded = false;
        Scratch001Effect.isFirst = true;
        Scratch001Effect.didWin = false;
        Scratch001Effect.toCanvas = false;
        Scratch001Effect.checker = new List<int>();
        Global.Player.SetWinning(0);
        WinText.transform.localScale = new Vector3(Scratch001Effect.scale, Scratch001Effect.scale, 0);
        StartCoroutine(realEnd());
    }

    private IEnumerator realEnd()
    {
        // Scene 3 is loaded, and the coroutine polls each frame until the load completes.
        AsyncOperation operation = SceneManager.LoadSceneAsync(3);

        while (!operation.isDone)
        {
            yield return null;
        }
    }
}
