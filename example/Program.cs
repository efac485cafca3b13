// The example plays the engine's part, and no more: it builds the scene that the scripts of src/ look
// up by name, registers their prefabs, runs the engine's loop and sends the clicks typed one a line.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        bool running = true;
        // Quitting only clears the flag, so the loop finishes the current click and stops before
        // reading another line; end of input stops it as well.
        Application.quitting += () => running = false;
        Menu menu = BuildScene();
        // Prints the scene once before any click, so the first block of output is the loaded
        // state.
        Frame();
        string line;
        while (running && (line = Console.ReadLine()) != null)
        {
            Step(menu, line);
        }
    }

    // The scene, everything active at load, with the Menu on Canvas returned.
    public static Menu BuildScene()
    {
        Engine.Reset();
        // The prefabs are registered by resource path; none of them is placed under Canvas here.
        Resources.Register("MicroMachines/ButtonWheel", new GameObject("ButtonWheel", typeof(RawImage)));
        Resources.Register("MicroMachines/ButtonMicroInfo", new GameObject("ButtonMicroInfo", typeof(RawImage), typeof(MicroMachines)));
        GameObject info = new GameObject("MicroInfo");
        // Make returns the new child, so calls nest: Picture is made under MicroInfo and
        // TextNotFound under Picture.
        Make("TextNotFound", Make("Picture", info, typeof(RawImage)), typeof(Text)).GetComponent<Text>().text = "Picture not found";
        Make("TextToy", info, typeof(Text));
        Make("TextID", info, typeof(Text));
        Resources.Register("MicroMachines/MicroInfo", info);

        GameObject canvas = new GameObject("Canvas", typeof(Menu));
        Make("MenuCollection", canvas);
        Make("MenuMicromachines", canvas);
        GameObject search = Make("MenuSearch", canvas, typeof(SearchMicro));
        Make("Title", Make("Window", search), typeof(Text));
        Make("Text", Make("ButtonSearch", search), typeof(Text));
        Make("Text", Make("ImageColor", search, typeof(Image)), typeof(Text));
        Make("TextToy", search, typeof(Text));
        Make("Text", Make("RawImageWheels", search, typeof(RawImage)), typeof(Text));
        Make("TextVehicle", search, typeof(Text));
        Make("TextChassis", search, typeof(Text));
        Make("SelectionCouleur", canvas);
        Make("SelectionJouet", canvas);
        ((RectTransform)Make("ContentWheels", Make("SelectionRoues", canvas)).transform).sizeDelta = new Vector2(630, 1050);
        Make("SelectionVehicule", canvas);
        Make("SelectionChassis", canvas);
        GameObject viewport = Make("Viewport", Make("ScrollView", Make("ResultsSearch", canvas)));
        ((RectTransform)Make("ContentMM", viewport).transform).sizeDelta = new Vector2(420, 630);
        canvas.AddComponent<DataBase>();
        return canvas.GetComponent<Menu>();
    }

    /// <summary>
    /// Each object is created with the given components and then parented, so one call both builds
    /// and places it.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject made = new GameObject(name, components);
        made.transform.SetParent(parent.transform);
        return made;
    }

    // A click as a scene's button sends it: a public Menu method's name, then its argument, if any.
    public static void Step(Menu menu, string line)
    {
        try
        {
            // Splitting into at most two parts keeps spaces inside the argument: "Open Menu
            // Search" gives "Open" and "Menu Search".
            string[] words = line.Trim().Split(' ', 2);
            // The method must match the name and take as many parameters as there are words after
            // it, which is zero or one. First throws when none does, and the catch below logs
            // that.
            MethodInfo method = typeof(Menu).GetMethods().First(m => m.Name == words[0] && m.GetParameters().Length == words.Length - 1);
            // Only the first parameter's type is read, which is enough for methods of at most one
            // parameter.
            object[] arguments = words.Skip(1).Select(word => Argument(method.GetParameters()[0].ParameterType, word)).ToArray();
            method.Invoke(menu, arguments);
        }
        catch (Exception e)
        {
            // Invoke wraps the method's own exception, so the inner message is logged when there
            // is one.
            Debug.LogError("Click \"" + line + "\": " + (e.InnerException ?? e).Message);
        }
        // The frame runs and the scene prints even after a failed click.
        Frame();
    }

    // A GameObject is found by name even when inactive, as a reference set in the editor is.
    static object Argument(Type type, string word)
    {
        if (type == typeof(bool))
        {
            return bool.Parse(word);
        }
        if (type == typeof(GameObject))
        {
            // Roots are searched in order, each depth-first including itself, so with repeated
            // names such as Text the first match wins. No match throws.
            return Engine.Roots.SelectMany(root => root.GetComponentsInChildren<Transform>(true)).First(t => t.name == word).gameObject;
        }
        // Any other parameter type gets the word unchanged.
        return word;
    }

    public static void Frame()
    {
        // One engine frame runs before printing, so the output shows the state after that frame.
        Engine.Frame();
        Console.WriteLine("----");
        foreach (GameObject root in Engine.Roots)
        {
            Print(root.transform, "");
        }
    }

    // The visible UI: each active object by name, indented under its parent.
    static void Print(Transform transform, string indent)
    {
        // Returning here hides the whole subtree, since the children are never visited.
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        string line = indent + transform.name;
        Text text = transform.GetComponent<Text>();
        Image image = transform.GetComponent<Image>();
        RawImage rawImage = transform.GetComponent<RawImage>();
        if (text != null)
        {
            line += " \"" + text.text + "\"";
        }
        if (image != null)
        {
            line += " " + image.color;
        }
        if (rawImage != null)
        {
            line += " texture " + (rawImage.texture == null ? "none" : rawImage.texture.name);
        }
        if (((RectTransform)transform).sizeDelta.y != 0)
        {
            line += " height " + ((RectTransform)transform).sizeDelta.y;
        }
        Console.WriteLine(line);
        for (int i = 0; i < transform.childCount; i++)
        {
            // Each level adds two spaces, so depth can be read from the indent.
            Print(transform.GetChild(i), indent + "  ");
        }
    }
}
