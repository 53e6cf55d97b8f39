// The example: the part that Unity's player does for the game's scripts, and no more. It fills the
// scene list, starts in scene 0, and reads commands from standard input, one a line:
//   OBJECT METHOD [ARGUMENT]  sends that message to the named object (the app's messages, the buttons)
//   scratch                   drags the finger over the card
//   wait SECONDS              lets that much time run
// Frames run at 60 a second, only while a command runs. After each line it prints what the scene shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

SceneManager.scenes.AddRange(Scenes.All);
SceneManager.LoadScene(0);
Show();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    Console.WriteLine("> " + line);
    if (words[0] == "wait" && words.Length > 1)
    {
        for (int frame = (int)(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.frameTime); frame > 0; frame--)
        {
            Frame();
        }
    }
    else if (words[0] == "scratch")
    {
        Scenes.Scratch(Frame);
    }
    else if (GameObject.Find(words[0]) == null || words.Length < 2)
    {
        Console.WriteLine(words[0] + " is not in this scene");
    }
    else
    {
        GameObject.Find(words[0]).SendMessage(words[1], words.Length > 2 ? words[2] : null);
    }
    Show();
}

static void Frame()
{
    Engine.Frame();
    Thread.Sleep(TimeSpan.FromSeconds(Engine.frameTime));
}

// The scene shown, the credit, and each scripted object with what stands under it (repeats counted, Texts with their text).
static void Show()
{
    Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex + ", credit " + Global.Player.GetCredit());
    foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
    {
        if (root.activeSelf && root.GetComponent<MonoBehaviour>() != null)
        {
            List<string> under = new List<string>();
            Describe(root.transform, under);
            string parts = string.Join(", ", under.GroupBy(n => n).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key));
            Console.WriteLine("  " + root.name + (parts.Length > 0 ? ": " + parts : ""));
        }
    }
}

static void Describe(Transform parent, List<string> under)
{
    foreach (Transform child in parent)
    {
        if (child.gameObject.activeSelf)
        {
            Text text = child.gameObject.GetComponent<Text>();
            under.Add(child.gameObject.name + (text != null ? " \"" + text.text + "\"" : ""));
            Describe(child, under);
        }
    }
}
