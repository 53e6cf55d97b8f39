using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class BuyCredit : MonoBehaviour
{
    public void OnPurchase(string args)
    {

    }
}
