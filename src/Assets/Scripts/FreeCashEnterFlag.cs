/*
 * On start, places one prefab as a child of this object: FreeMenu when player credit is below the
 * configured minimum, otherwise FreeLocked.
 */
using UnityEngine;

public class FreeCashEnterFlag : MonoBehaviour
{
    public GameObject FreeMenu;
    GameObject freeMenu;
    public GameObject FreeLocked;

    // Start is called before the first frame update
    void Start()
    {
        if (Global.Player.GetCredit() < Config.LEAST_CASH_TO_ENTER_FREE_CASH)
        {
            freeMenu = Instantiate(FreeMenu, new Vector3(-200, 130, -5), Quaternion.identity);
            // Passing false makes (-200, 130, -5) the local position under this object instead of
            // a world position.
            freeMenu.transform.SetParent(gameObject.transform, false);
        } else
        {
            freeMenu = Instantiate(FreeLocked, new Vector3(-200, 130, -5), Quaternion.identity);
            freeMenu.transform.SetParent(gameObject.transform, false);
        }
    }
}
