/*
 * Starts a new round by clearing the static round state of both scratch games, 001 and 004, and
 * the player's pending winning, then loading scene 1; the credit button loads scene 2 instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

public class BtnManager : MonoBehaviour
{
    public void OnClick()
    {
        Scratch001Effect.scale = 0;
        Scratch001Effect.isEnded = false;
        Scratch001Effect.isFirst = true;
        Scratch001Effect.didWin = false;
        Scratch001Effect.toCanvas = false;
        Scratch001Effect.checker = new List<int>();
        // Winning goes back to 0 so an amount left from the last round is not paid out again by a
        // canvas script.
        Global.Player.SetWinning(0);
        Scratch004Effect.scale = 0;
        Scratch004Effect.isEnded = false;
        Scratch004Effect.isFirst = true;
        Scratch004Effect.didWin = false;
        Scratch004Effect.toCanvas = false;
        Scratch004Effect.checker = new List<int>();

        SceneManager.LoadSceneAsync(1);
    }

    public void OnClickCreditBtn()
    {
        SceneManager.LoadSceneAsync(2);
    }
}
