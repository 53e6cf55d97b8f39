/*
 * Turns mouse drags into scratching for game 004 and charges one credit per round. With at least 1
 * credit, holding the left button spawns a mask prefab at the cursor each frame. The cursor's cell
 * in a 6 by 6 grid is recorded in the static checker list, and all 36 cells set toCanvas for
 * Scratch004Canvas. The first recorded cell takes one credit. With less than 1 credit, a press
 * clears checker, grows a NoMoneyPopup over about 100 frames, then disables this script and
 * reloads scene 4 after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scratch004Effect : MonoBehaviour
{
    public GameObject maskPrefab;
    public GameObject NoMoneyPopup;
    private GameObject noMoneyPopup;
    private bool isPressed;
    public static List<int> checker = new List<int>();
    public static bool isFirst = true;
    public static bool isEnded = false;
    public static bool didWin = false;
    public static float scale = 0;
    public static bool toCanvas = false;
    /// <summary>
    /// noMoneyFlag keeps the popup to one instance; noMoneyScale drives its growth; pressFlag
    /// remembers a press so the popup keeps growing after release.
    /// </summary>
    private bool noMoneyFlag;
    private float noMoneyScale;
    private bool pressFlag;

    private void Update()
    {
        Vector3 mouse_position = Input.mousePosition;
        mouse_position.z = 50;
        mouse_position = Camera.main.ScreenToWorldPoint(mouse_position);
        // The same credit check decides whether a press scratches or triggers the popup.
        if (Global.Player.GetCredit() >= 1)
        {
            if (isPressed)
            {
                pressFlag = true;
                GameObject mask_obj = Instantiate(maskPrefab, mouse_position, Quaternion.identity);
                mask_obj.transform.parent = this.gameObject.transform;
            }
        } else
        {
            if (isPressed)
            {
                pressFlag = true;
            }
            if (pressFlag)
            {
                // Clearing checker every frame keeps the card from counting as scratched while
                // credit is short, since at most one cell is added per frame.
                checker = new List<int>();
                if (!noMoneyFlag)
                {
                    noMoneyPopup = Instantiate(NoMoneyPopup, new Vector3(0f, 0f, -16f), Quaternion.identity);
                    // The popup is parented to this object's parent rather than to the scratch
                    // surface.
                    noMoneyPopup.transform.SetParent(this.gameObject.transform.parent, false);
                    noMoneyPopup.transform.localScale = new Vector3(0, 0);
                    noMoneyFlag = true;
                }
                if (noMoneyScale < 1)
                {
                    noMoneyPopup.transform.localScale = new Vector3(77.7778f * noMoneyScale, 77.7778f * noMoneyScale);
                    noMoneyScale += 0.01f;
                } else
                {
                    StartCoroutine(NoMoneyCoroutine());
                    // Disabling stops Update; NoMoneyCoroutine still runs to reload the scene.
                    enabled = false;
                }
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            isPressed = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isPressed = false;
        }
        // Maps world position to grid units with cells 175 wide and 133 tall, so the grid covers
        // world x 0.325 to 1.375 and y -0.5 to 0.298.
        int x = (int)(mouse_position.x * 1000) - 325;
        int y = (int)(mouse_position.y * 1000) + 500;

        if (isPressed)
        {
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (i * 175 < x && x < (i + 1) * 175 && j * 133 < y && y < (j + 1) * 133)
                    {
                        // Index is column times 100 plus row; column 4, row 1 gives 401.
                        int index = i * 100 + j;
                        if (!checker.Contains(index))
                        {
                            checker.Add(index);
                        }
                    }
                }
            }
        }
        // The first recorded cell charges 1 credit, so 3 becomes 2. isFirst keeps it to one charge
        // until BtnManager or Scratch004Canvas resets it. At 0 credit nothing is taken, but
        // isFirst is still cleared.
        if (checker.Count == 1 && isFirst)
        {
            if (Global.Player.GetCredit() > 0)
            {
                Global.Player.SetCredit(Global.Player.GetCredit() - 1);
            }
            isFirst = false;
        }
        // More than 35 means all 36 cells have been scratched.
        if (checker.Count > 35)
        {
            toCanvas = true;
        }
    }

    private IEnumerator NoMoneyCoroutine()
    {
        yield return new WaitForSeconds(5f);
        pressFlag = false;
        noMoneyScale = 0;
        // Reloading scene 4 creates fresh instances of this component, while static fields such as
        // isFirst keep their values.
        SceneManager.LoadSceneAsync(4);
    }
}
