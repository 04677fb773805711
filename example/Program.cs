// Plays the Unity player's part: opens the shop (scene 1), then takes one command a line from
// standard input, runs a frame after each and prints what the scene shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Time.unscaledDeltaTime = 0.1f;
Scenes.Open(1);
Show();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    try
    {
        if (words[0] == "load")
        {
            SceneManager.LoadScene(int.Parse(words[1]));
        }
        else if (words[0] == "tilt")
        {
            float[] tilt = words[1].Split(' ').Select(float.Parse).ToArray();
            Input.acceleration = new Vector3(tilt[0], tilt[1], tilt[2]);
        }
        else
        {
            Send(words[0], words.Length > 1 ? words[1] : null);
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
    Scenes.Frame();
    Show();
}

// Calls the public method name on the scene's components, as a button does, or sets or prints the
// public field name.
static void Send(string name, string value)
{
    bool found = false;
    Component[] components = GameObject.all.Where(o => o.transform.parent == null)
        .SelectMany(o => o.transform.GetComponentsInChildren<Component>()).ToArray();
    foreach (Component component in components)
    {
        MethodInfo method = component.GetType().GetMethod(name);
        FieldInfo field = component.GetType().GetField(name);
        if (method != null)
        {
            ParameterInfo[] parameters = method.GetParameters();
            method.Invoke(component, parameters.Length == 0 ? null : new[] { Convert(value, parameters[0].ParameterType) });
        }
        else if (field != null && value == null)
        {
            Console.WriteLine(component.gameObject.name + "." + name + " = " + field.GetValue(component));
        }
        else if (field != null)
        {
            field.SetValue(component, Convert(value, field.FieldType));
        }
        found |= method != null || field != null;
    }
    if (!found)
    {
        Console.WriteLine("no method or field " + name + " in this scene");
    }
}

static object Convert(string value, Type type)
{
    return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
}

static void Show()
{
    int index = SceneManager.GetActiveScene().buildIndex;
    string scene = index == 1 ? "shop" : index == 3 ? "race" : index == 0 ? "main menu, not in this code"
        : index == 2 ? "level selection, not in this code" : "not in this code";
    var shown = GameObject.all.Where(o => o.transform.parent == null && o.activeSelf).Select(Describe);
    Console.WriteLine("[scene " + index + " (" + scene + "), time x" + Time.timeScale + "] " + string.Join(" ", shown));
}

// An active object with its text or sprite and its turn about z, then its active children in brackets.
static string Describe(GameObject o)
{
    string[] children = Enumerable.Range(0, o.transform.childCount).Select(i => o.transform.GetChild(i).gameObject)
        .Where(child => child.activeSelf).Select(Describe).ToArray();
    return o.name + (o.GetComponent<Text>() is Text text ? "=\"" + text.text + "\"" : "")
        + (o.GetComponent<Image>() is Image image ? ":" + image.sprite?.name : "")
        + (o.transform.eulerAngles.z != 0 ? "@" + o.transform.eulerAngles.z.ToString("0.#", CultureInfo.InvariantCulture) + "deg" : "")
        + (children.Length > 0 ? "(" + string.Join(" ", children) + ")" : "");
}
