/*
 * Posts the player's uid with lottery_type "4" to the games endpoint on start, then draws nine
 * prefabs in a 3x3 grid from the reply. The coroutine sends the request with a JWT header and
 * keeps the raw body in result. On success it passes the body to MakeResult. MakeResult reads
 * data, winning and revenue, stores winning on the player, and turns each data entry into an index
 * into the prefab fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;

public class Scratch004Net : MonoBehaviour
{
    private GameObject obj0;
    public GameObject obj1;
    public GameObject obj2;
    public GameObject obj3;
    public GameObject obj4;
    public GameObject obj5;
    public GameObject obj6;
    public GameObject obj7;
    public GameObject obj8;
    public GameObject obj9;
    public GameObject obj10;
    public GameObject obj11;
    public GameObject obj12;
    public GameObject obj13;
    public GameObject obj14;
    public GameObject obj15;
    public GameObject obj16;

    /// <summary>
    /// Set after the request completes, even when the request failed, so it can hold an error body.
    /// </summary>
    public string result;

    void Start()
    {
        StartCoroutine(Lottery004Nets());
    }

    void Update()
    {

    }

    IEnumerator Lottery004Nets()
    {
        string json = JsonUtility.ToJson(new Data() { uid = Global.Player.GetUID(), lottery_type = "4" });
        UnityWebRequest request = new UnityWebRequest("https://www.api-server.example/api/games/", "POST");
        byte[] bodyRaw = new UTF8Encoding().GetBytes(json);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", "JWT " + Global.Player.GetToken());

        // Yielding suspends the coroutine until the request finishes, so the response text is
        // complete on the next line.
        yield return request.SendWebRequest();

        result = request.downloadHandler.text;

        Debug.Log("Response: " + request.downloadHandler.text);

        // On an error the response is only logged and never parsed, so no prefabs are created.
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debug.Log("Error: " + request.error);
            yield break;
        }

        MakeResult(result); 
    }

    private void MakeResult(string result)
    {
        // Order matters: index N holds objN, which matches the integers the server sends in data.
        List<GameObject> obj = new List<GameObject>();
        obj.Add(obj0);
        obj.Add(obj1);
        obj.Add(obj2);
        obj.Add(obj3);
        obj.Add(obj4);
        obj.Add(obj5);
        obj.Add(obj6);
        obj.Add(obj7);
        obj.Add(obj8);
        obj.Add(obj9);
        obj.Add(obj10);
        obj.Add(obj11);
        obj.Add(obj12);
        obj.Add(obj13);
        obj.Add(obj14);
        obj.Add(obj15);
        obj.Add(obj16);

        JObject result_json = JObject.Parse(result);

        char[] separator = {'[', ',', ']'};

        // The data token is turned into text and split on brackets and commas. For example, the
        // array [3,7,1,...] splits into the text before '[', then "3", "7", "1" and so on. The
        // nine values therefore sit at indexes 1 to 9, and int.Parse accepts the whitespace that
        // the token formatting adds around them.
        string[] array = result_json.GetValue("data").ToString().Split(separator);

        int winning = int.Parse(result_json.GetValue("winning").ToString());

        int revenue = int.Parse(result_json.GetValue("revenue").ToString());

        Global.Player.SetWinning(winning);

        // Rows are at y 50, -32 and -115, and columns at x 133, 244 and 353. array[1] to array[3]
        // fill the top row from left to right. A value outside 0 to 16 throws from the list
        // indexer.
        GameObject prefab0 = Instantiate(obj[int.Parse(array[1])], new Vector3(133, 50, -5), Quaternion.identity);
        GameObject prefab1 = Instantiate(obj[int.Parse(array[2])], new Vector3(244, 50, -5), Quaternion.identity);
        GameObject prefab2 = Instantiate(obj[int.Parse(array[3])], new Vector3(353, 50, -5), Quaternion.identity);

        GameObject prefab3 = Instantiate(obj[int.Parse(array[4])], new Vector3(133, -32, -5), Quaternion.identity);
        GameObject prefab4 = Instantiate(obj[int.Parse(array[5])], new Vector3(244, -32, -5), Quaternion.identity);
        GameObject prefab5 = Instantiate(obj[int.Parse(array[6])], new Vector3(353, -32, -5), Quaternion.identity);

        GameObject prefab6 = Instantiate(obj[int.Parse(array[7])], new Vector3(133, -115, -5), Quaternion.identity);
        GameObject prefab7 = Instantiate(obj[int.Parse(array[8])], new Vector3(244, -115, -5), Quaternion.identity);
        GameObject prefab8 = Instantiate(obj[int.Parse(array[9])], new Vector3(353, -115, -5), Quaternion.identity);

        // Parenting with false turns the instantiation vectors into local positions, so the grid
        // moves with this object.
        prefab0.transform.SetParent(gameObject.transform, false);
        prefab1.transform.SetParent(gameObject.transform, false);
        prefab2.transform.SetParent(gameObject.transform, false);
        prefab3.transform.SetParent(gameObject.transform, false);
        prefab4.transform.SetParent(gameObject.transform, false);
        prefab5.transform.SetParent(gameObject.transform, false);
        prefab6.transform.SetParent(gameObject.transform, false);
        prefab7.transform.SetParent(gameObject.transform, false);
        prefab8.transform.SetParent(gameObject.transform, false);
    }

}
