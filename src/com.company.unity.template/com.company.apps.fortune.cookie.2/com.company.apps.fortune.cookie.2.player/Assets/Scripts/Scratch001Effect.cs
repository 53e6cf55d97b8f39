/*
 * Turns mouse drags into scratching for game 001. While the left button is held, each frame spawns
 * a mask prefab at the cursor's world point and records which cell of a 6 by 6 grid the cursor is
 * in. The recorded cells live in the static checker list. Once all 36 cells are recorded, it sets
 * the static toCanvas flag that Scratch001Canvas watches. BtnManager and Scratch001Canvas reset
 * these statics between rounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scratch001Effect : MonoBehaviour
{
    public GameObject maskPrefab;
    private bool isPressed;
    public static List<int> checker = new List<int>();
    public static bool isFirst = true;
    public static bool isEnded = false;
    public static bool didWin = false;
    public static float scale = 0;
    public static bool toCanvas = false;

    private void Update()
    {
        Vector3 mouse_position = Input.mousePosition;
        // The screen point is projected 50 units in front of the camera to get the world position.
        mouse_position.z = 50;
        mouse_position = Camera.main.ScreenToWorldPoint(mouse_position);
        // Spawning runs before this frame's button check, so masks start one frame after the
        // press.
        if (isPressed)
        {
            GameObject mask_obj = Instantiate(maskPrefab, mouse_position, Quaternion.identity);
            mask_obj.transform.parent = this.gameObject.transform;
        }
        if (Input.GetMouseButtonDown(0))
        {
            isPressed = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isPressed = false;
        }
        // Maps world position to grid units with 200 per cell, so the grid covers world x 0.35 to
        // 1.55 and y -0.6 to 0.6; a world x of 0.55 gives 200, the border between columns 0 and 1.
        int x = (int)(mouse_position.x * 1000) - 350;
        int y = (int)(mouse_position.y * 1000) + 600;

        if (isPressed)
        {
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (i * 200 < x && x < (i + 1) * 200 && j * 200 < y && y < (j + 1) * 200)
                    {
                        // Index is column times 100 plus row, so each cell gets its own number;
                        // column 2, row 3 gives 203. A point exactly on a border falls in no cell.
                        int index = i * 100 + j;
                        if (!checker.Contains(index))
                        {
                            checker.Add(index);
                        }
                    }
                }
            }
        }
        // Clears isFirst once the first cell has been scratched.
        if (checker.Count == 1 && isFirst)
        {
            isFirst = false;
        }
        // More than 35 means all 36 cells have been scratched.
        if (checker.Count > 35)
        {
            toCanvas = true;
        }
    }
}
