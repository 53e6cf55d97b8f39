using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's scenes as Unity's build settings list them: each builder makes the scene's scripted
/// objects, their fields pointing at blank placeholder objects for the art.
/// </summary>
public static class Scenes
{
    public static readonly Action[] All = { Load, Home, CreditShop, Card001, Card004 };

    static void Load()
    {
        Scripted<Loader>("Loader");
    }

    static void Home()
    {
        Scripted<EnterLottery>("EnterLottery");
        Scripted<BtnManager>("BtnManager");
        Scripted<FreeCashEnterFlag>("FreeCash");
    }

    static void CreditShop()
    {
        Scripted<InAppPurchaser>("InAppPurchaser");
        Scripted<BuyCredit>("BuyCredit");
        Scripted<BtnManager>("BtnManager");
    }

    static void Card001()
    {
        Scripted<Scratch001Net>("Scratch001Net");
        Scripted<Scratch001Effect>("Scratch001Effect", Scripted<Scratch001Canvas>("Canvas").transform);
        Scripted<BtnManager>("BtnManager");
    }

    static void Card004()
    {
        Scripted<Scratch004Net>("Scratch004Net");
        Scripted<Scratch004Effect>("Scratch004Effect", Scripted<Scratch004Canvas>("Canvas").transform);
        Scripted<BtnManager>("BtnManager");
    }

    /// <summary>
    /// An object holding script T: a GameObject field gets a blank placeholder of the field's name,
    /// a Text or Slider field a child object of that name holding one.
    /// </summary>
    static T Scripted<T>(string name, Transform parent = null) where T : MonoBehaviour
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent, false);
        T script = gameObject.AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(script, new GameObject(field.Name));
            }
            else if (field.FieldType.IsSubclassOf(typeof(Component)))
            {
                GameObject part = new GameObject(field.Name);
                part.transform.SetParent(gameObject.transform, false);
                field.SetValue(script, part.AddComponent(field.FieldType));
            }
        }
        return script;
    }

    /// <summary>
    /// Presses the finger on the card, drags it one point a frame in rows over world x 0.3 to 1.6 and
    /// y -0.65 to 0.65 (the 6x6 cells of both Effect scripts), and releases it.
    /// </summary>
    public static void Scratch(Action frame)
    {
        for (int row = 0; row <= 13; row++)
        {
            for (int column = 0; column <= 13; column++)
            {
                Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0.3f + 0.1f * column, -0.65f + 0.1f * row, 0));
                if (row == 0 && column == 0)
                {
                    Input.SetMouseButton(true);
                }
                frame();
            }
        }
        Input.SetMouseButton(false);
        frame();
    }
}
