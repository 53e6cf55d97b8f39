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
    public GameObject rev1, rev2, rev5, rev10, rev20, obj1, obj2, obj3, obj4, obj5, obj6, obj7, obj8, obj9, obj10, obj11;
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
        yield return request.SendWebRequest();
        result = request.downloadHandler.text;
        Debug.Log("Response: " + request.downloadHandler.text);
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
        List<GameObject> revenue = new List<GameObject>{ this.rev1, this.rev2, this.rev5, rev10, rev20
        };
        List<GameObject> objs = new List<GameObject>{ obj1, obj2, obj3, obj4, obj5, obj6, obj7, obj8, obj9, obj10, obj11
        };
        JObject result_json = JObject.Parse(result);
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
        Global.Player.SetWinning(winning);
        int a = row1[0];
        int b = row1[1];
        int c = row2[0];
        int d = row2[1];
        int e = row3[0];
        int f = row3[1];
        int g = row4[0];
        int h = row4[1];
        int i = row5[0];
        int j = row5[1];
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

        GameObject M_objAt1 = Instantiate(objs[a], new Vector3(150f, 138f, -5f), Quaternion.identity);
        GameObject M_objAt2 = Instantiate(objs[b], new Vector3(202f, 138f, -5f), Quaternion.identity);
        GameObject M_objAt3 = Instantiate(objs[c], new Vector3(150f, 74f, -5f), Quaternion.identity);
        GameObject M_objAt4 = Instantiate(objs[d], new Vector3(202f, 74f, -5f), Quaternion.identity);
        GameObject M_objAt5 = Instantiate(objs[e], new Vector3(150f, 9f, -5f), Quaternion.identity);
        GameObject M_objAt6 = Instantiate(objs[f], new Vector3(202f, 9f, -5f), Quaternion.identity);
        GameObject M_objAt7 = Instantiate(objs[g], new Vector3(150f, -56f, -5f), Quaternion.identity);
        GameObject M_objAt8 = Instantiate(objs[h], new Vector3(202f, -56f, -5f), Quaternion.identity);
        GameObject M_objAt9 = Instantiate(objs[i], new Vector3(150f, -120f, -5f), Quaternion.identity);
        GameObject M_objAt10 = Instantiate(objs[j], new Vector3(202f, -120f, -5f), Quaternion.identity);
        GameObject M_objAt11 = Instantiate(revenue[rev1], new Vector3(342f, 138f, -5f), Quaternion.identity);
        GameObject M_objAt12 = Instantiate(revenue[rev2], new Vector3(342f, 74f, -5f), Quaternion.identity);
        GameObject M_objAt13 = Instantiate(revenue[rev3], new Vector3(342f, 9f, -5f), Quaternion.identity);
        GameObject M_objAt14 = Instantiate(revenue[rev4], new Vector3(342f, -56f, -5f), Quaternion.identity);
        GameObject M_objAt15 = Instantiate(revenue[rev5], new Vector3(342f, -120f, -5f), Quaternion.identity);

        M_objAt11.transform.SetParent(this.gameObject.transform, false);
        M_objAt12.transform.SetParent(this.gameObject.transform, false);
        M_objAt13.transform.SetParent(this.gameObject.transform, false);
        M_objAt14.transform.SetParent(this.gameObject.transform, false);
        M_objAt15.transform.SetParent(this.gameObject.transform, false);
        M_objAt1.transform.SetParent(this.gameObject.transform, false);
        M_objAt2.transform.SetParent(this.gameObject.transform, false);
        M_objAt3.transform.SetParent(this.gameObject.transform, false);
        M_objAt4.transform.SetParent(this.gameObject.transform, false);
        M_objAt5.transform.SetParent(this.gameObject.transform, false);
        M_objAt6.transform.SetParent(this.gameObject.transform, false);
        M_objAt7.transform.SetParent(this.gameObject.transform, false);
        M_objAt8.transform.SetParent(this.gameObject.transform, false);
        M_objAt9.transform.SetParent(this.gameObject.transform, false);
        M_objAt10.transform.SetParent(this.gameObject.transform, false);
    }
}
