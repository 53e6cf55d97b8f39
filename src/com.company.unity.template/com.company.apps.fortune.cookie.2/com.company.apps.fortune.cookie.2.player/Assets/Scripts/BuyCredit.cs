using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class BuyCredit : MonoBehaviour
{
    /// <summary>
    /// Credits what the app's own store charged: args is {"credit": "<credits bought>"}.
    /// As with InAppPurchaser, a server log is also created.
    /// </summary>
    public void OnPurchase(string args)
    {
        // A missing "credit" key or a non-numeric value throws here, before any credit is added.
        string credit = JObject.Parse(args).GetValue("credit").ToString();
        Global.Player.SetCredit(Global.Player.GetCredit() + long.Parse(credit));

        // The log carries the purchased amount, not the new balance. The request is not awaited
        // and its result is not read.
        string json = JsonUtility.ToJson(new LogData() { uid = Global.Player.GetUID(), credit = credit, action = "buy" });
        UnityWebRequest request = new UnityWebRequest("https://www.api-server.example/api/log/", "POST");
        byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(json);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", "JWT " + Global.Player.GetToken());
        request.SendWebRequest();
    }
}
