/*
 * Requests a game 001 result when the scene starts. It POSTs the player's UID with lottery_type
 * "1" and the JWT token, then builds the card from the reply. The reply holds row1 to row5, each
 * with a data array of symbol indexes and a revenue amount, plus a winning total. MakeResult
 * stores that total in Global.Player for Scratch001Canvas to pay out, and places two symbols and
 * one revenue tag on each row under this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class Scratch001Net : MonoBehaviour
{
    /// <summary>
    /// rev1 to rev20 are revenue tag prefabs in the order 1, 2, 5, 10, 20 that MakeResult's mapping
    /// expects. obj1 to obj11 are symbol prefabs picked by the row data values 0 to 10.
    /// </summary>
    public GameObject rev1, rev2, rev5, rev10, rev20, obj1, obj2, obj3, obj4, obj5, obj6, obj7, obj8, obj9, obj10, obj11;
    /// <summary>
    /// Holds the raw response text of the last request.
    /// </summary>
    public string result;
    void Start()
    {
        StartCoroutine(Lottery001Nets());
    }

    private void Update()
    {

    }

    IEnumerator Lottery001Nets()
    {
        string json = JsonUtility.ToJson(new Data { uid = Global.Player.GetUID(), lottery_type = "1" });
        var request = new UnityWebRequest("https://www.game-server.example/api/games/", "POST");
        byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(json);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", "JWT " + Global.Player.GetToken());
        // Yielding on the send waits until the reply or an error arrives before reading it.
        yield return request.SendWebRequest();
        result = request.downloadHandler.text;
        Debug.Log("Response: " + request.downloadHandler.text);
        // On failure nothing is drawn and winning keeps its earlier value, which BtnManager and
        // the canvas reset to 0.
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debug.Log("Error: " + request.error);
            yield break;
        }
        MakeResult(result);
    }

    private void MakeResult(string result)
    {
        Debug.Log(result);
        // The local rev1 to rev5 declared below hide these fields inside this method, so the list
        // is built first and with explicit this.
        List<GameObject> revenue = new List<GameObject>{ this.rev1, this.rev2, this.rev5, rev10, rev20
        };
        List<GameObject> objs = new List<GameObject>{ obj1, obj2, obj3, obj4, obj5, obj6, obj7, obj8, obj9, obj10, obj11
        };
        JObject result_json = JObject.Parse(result);
        // Each row is re-parsed from its own JSON text; its data becomes an int array and its
        // revenue an int. A missing key or non-numeric value throws here, before anything is
        // placed.
        int[] row1 = JObject.Parse(result_json.GetValue("row1").ToString()).GetValue("data").ToObject<int[]>();
        int rev1 = int.Parse(JObject.Parse(result_json.GetValue("row1").ToString()).GetValue("revenue").ToString());
        int[] row2 = JObject.Parse(result_json.GetValue("row2").ToString()).GetValue("data").ToObject<int[]>();
        int rev2 = int.Parse(JObject.Parse(result_json.GetValue("row2").ToString()).GetValue("revenue").ToString());
        int[] row3 = JObject.Parse(result_json.GetValue("row3").ToString()).GetValue("data").ToObject<int[]>();
        int rev3 = int.Parse(JObject.Parse(result_json.GetValue("row3").ToString()).GetValue("revenue").ToString());
        int[] row4 = JObject.Parse(result_json.GetValue("row4").ToString()).GetValue("data").ToObject<int[]>();
        int rev4 = int.Parse(JObject.Parse(result_json.GetValue("row4").ToString()).GetValue("revenue").ToString());
        int[] row5 = JObject.Parse(result_json.GetValue("row5").ToString()).GetValue("data").ToObject<int[]>();
        int rev5 = int.Parse(JObject.Parse(result_json.GetValue("row5").ToString()).GetValue("revenue").ToString());
        int winning = int.Parse(result_json.GetValue("winning").ToString());
        // Storing winning now lets Scratch001Canvas pay it once the card is fully scratched.
        Global.Player.SetWinning(winning);
        // Turns each row's revenue amount into its position in the revenue list: 1 to 0, 2 to 1, 5
        // to 2, 10 to 3, 20 to 4. No new index equals an amount checked after it, so each value is
        // mapped at most once. Any other amount is left as is and used as the index directly.
        if (rev1 == 1)
        {
            rev1 = 0;
        }
        if (rev1 == 2)
        {
            rev1 = 1;
        }
        if (rev1 == 5)
        {
            rev1 = 2;
        }
        if (rev1 == 10)
        {
            rev1 = 3;
        }
        if (rev1 == 20)
        {
            rev1 = 4;
        }
        if (rev2 == 1)
        {
            rev2 = 0;
        }
        if (rev2 == 2)
        {
            rev2 = 1;
        }
        if (rev2 == 5)
        {
            rev2 = 2;
        }
        if (rev2 == 10)
        {
            rev2 = 3;
        }
        if (rev2 == 20)
        {
            rev2 = 4;
        }
        if (rev3 == 1)
        {
            rev3 = 0;
        }
        if (rev3 == 2)
        {
            rev3 = 1;
        }
        if (rev3 == 5)
        {
            rev3 = 2;
        }
        if (rev3 == 10)
        {
            rev3 = 3;
        }
        if (rev3 == 20)
        {
            rev3 = 4;
        }
        if (rev4 == 1)
        {
            rev4 = 0;
        }
        if (rev4 == 2)
        {
            rev4 = 1;
        }
        if (rev4 == 5)
        {
            rev4 = 2;
        }
        if (rev4 == 10)
        {
            rev4 = 3;
        }
        if (rev4 == 20)
        {
            rev4 = 4;
        }
        if (rev5 == 1)
        {
            rev5 = 0;
        }
        if (rev5 == 2)
        {
            rev5 = 1;
        }
        if (rev5 == 5)
        {
            rev5 = 2;
        }
        if (rev5 == 10)
        {
            rev5 = 3;
        }
        if (rev5 == 20)
        {
            rev5 = 4;
        }

        // Symbols sit in two columns at x 150 and 202 and five rows at y 138, 74, 9, -56 and -120.
        // Only the first two entries of each data array are used, and each must be between 0 and
        // 10 to select from objs.
        GameObject symbol1 = Instantiate(objs[row1[0]], new Vector3(150f, 138f, -5f), Quaternion.identity);
        GameObject symbol2 = Instantiate(objs[row1[1]], new Vector3(202f, 138f, -5f), Quaternion.identity);
        GameObject symbol3 = Instantiate(objs[row2[0]], new Vector3(150f, 74f, -5f), Quaternion.identity);
        GameObject symbol4 = Instantiate(objs[row2[1]], new Vector3(202f, 74f, -5f), Quaternion.identity);
        GameObject symbol5 = Instantiate(objs[row3[0]], new Vector3(150f, 9f, -5f), Quaternion.identity);
        GameObject symbol6 = Instantiate(objs[row3[1]], new Vector3(202f, 9f, -5f), Quaternion.identity);
        GameObject symbol7 = Instantiate(objs[row4[0]], new Vector3(150f, -56f, -5f), Quaternion.identity);
        GameObject symbol8 = Instantiate(objs[row4[1]], new Vector3(202f, -56f, -5f), Quaternion.identity);
        GameObject symbol9 = Instantiate(objs[row5[0]], new Vector3(150f, -120f, -5f), Quaternion.identity);
        GameObject symbol10 = Instantiate(objs[row5[1]], new Vector3(202f, -120f, -5f), Quaternion.identity);
        // Revenue tags form a third column at x 342, on the same rows as their symbols.
        GameObject revenueTag1 = Instantiate(revenue[rev1], new Vector3(342f, 138f, -5f), Quaternion.identity);
        GameObject revenueTag2 = Instantiate(revenue[rev2], new Vector3(342f, 74f, -5f), Quaternion.identity);
        GameObject revenueTag3 = Instantiate(revenue[rev3], new Vector3(342f, 9f, -5f), Quaternion.identity);
        GameObject revenueTag4 = Instantiate(revenue[rev4], new Vector3(342f, -56f, -5f), Quaternion.identity);
        GameObject revenueTag5 = Instantiate(revenue[rev5], new Vector3(342f, -120f, -5f), Quaternion.identity);

        // With worldPositionStays false, the spawn coordinates become local positions under this
        // object, so the layout moves with it.
        revenueTag1.transform.SetParent(this.gameObject.transform, false);
        revenueTag2.transform.SetParent(this.gameObject.transform, false);
        revenueTag3.transform.SetParent(this.gameObject.transform, false);
        revenueTag4.transform.SetParent(this.gameObject.transform, false);
        revenueTag5.transform.SetParent(this.gameObject.transform, false);
        symbol1.transform.SetParent(this.gameObject.transform, false);
        symbol2.transform.SetParent(this.gameObject.transform, false);
        symbol3.transform.SetParent(this.gameObject.transform, false);
        symbol4.transform.SetParent(this.gameObject.transform, false);
        symbol5.transform.SetParent(this.gameObject.transform, false);
        symbol6.transform.SetParent(this.gameObject.transform, false);
        symbol7.transform.SetParent(this.gameObject.transform, false);
        symbol8.transform.SetParent(this.gameObject.transform, false);
        symbol9.transform.SetParent(this.gameObject.transform, false);
        symbol10.transform.SetParent(this.gameObject.transform, false);
    }
}
