// The engine's part at the console: loads the main menu and runs its first frame, then carries
// out one command a line from standard input (see README) and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using Together;
using UnityEngine;

Scenes.Play();
Show();
string line;
while (Engine.Running && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    try
    {
        Run(words);
        if (Engine.Running)
            Show();
    }
    catch (Exception e)
    {
        Console.WriteLine("cannot do \"" + line + "\": " + e.Message);
    }
}
if (Engine.Running)
    Application.Quit();

// Every command but wait and quit is followed by one frame.
static void Run(string[] words)
{
    switch (words.FirstOrDefault())
    {
        case "click":
            Click(words);
            break;
        case "key":
            Engine.Press(Enum.Parse<KeyCode>(words[1]));
            break;
        case "wait":
            for (int i = 0; i < float.Parse(words[1], CultureInfo.InvariantCulture) * 60 && Engine.Running; i++)
                Engine.Frame();
            return;
        case "ad":
            string ad = TGSDK.shownAd ?? throw new InvalidOperationException("no ad is showing");
            TGSDK.shownAd = null;
            TGSDK.AdCompleteCallback?.Invoke(ad);
            break;
        case "quit":
            Application.Quit();
            return;
        default:
            throw new ArgumentException("commands are click, key, wait, ad and quit");
    }
    Engine.Frame();
}

// click OBJECT [COMPONENT.]METHOD [ARG]: as a button's OnClick, on the object or its first
// component that declares METHOD. OBJECT may hold spaces.
static void Click(string[] words)
{
    for (int k = words.Length - 1; k > 1; k--)
    {
        GameObject o = Scenes.Object(string.Join(" ", words[1..k]));
        if (o == null)
            continue;
        string[] method = words[k].Split('.'), args = words[(k + 1)..];
        foreach (object target in o.GetComponents<Component>().Prepend<object>(o))
        {
            MethodInfo m = target.GetType().GetMethods().FirstOrDefault(m => m.Name == method[^1] && m.GetParameters().Length == args.Length);
            if (m == null || method.Length > 1 && target.GetType().Name != method[0])
                continue;
            object[] values = m.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
            return;
        }
    }
    throw new ArgumentException("no such object and method");
}

// The scene, the texts and bars with their values, the panels on the canvas and what they show.
static void Show()
{
    Console.WriteLine(Engine.SceneName + (Time.timeScale == 0 ? ", paused" : ""));
    foreach (GameObject o in Engine.Objects.Where(o => o.activeSelf))
    {
        TextMeshProUGUI text = o.GetComponent<TextMeshProUGUI>();
        SimpleHealthBar bar = o.GetComponent<SimpleHealthBar>();
        Transform up = o.transform.parent;
        if (text != null)
            Console.WriteLine("  text " + o.name + ": " + text.text);
        else if (bar != null)
            Console.WriteLine("  bar " + o.name + ": " + bar.fill.ToString("0.00", CultureInfo.InvariantCulture));
        else if (up != null && up.gameObject.activeSelf)
            Console.WriteLine("  shown " + o.name);
    }
}
