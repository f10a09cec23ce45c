// The start: plays Unity's part for Business Tycoon 2. It builds MainScene (Unity's scene file is
// not here), sends Unity's messages, and turns typed lines into clicks (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    static readonly Type[] widgets = { typeof(Text), typeof(Button), typeof(RectTransform) };

    //A new launch of the game: its statics as they start
    public static void Launch()
    {
        GameManager.industry = WhatIndustry.Stores;
        UIManager.paid2xOn = false;
        Application.quitting = false;
        LoadScene();
    }

    public static void LoadScene()
    {
        SceneManager.sceneToLoad = null;
        GameObject.all.Clear();
        GameManager gameManager = Place<GameManager>();
        gameManager.ui = Place<UIManager>();
        gameManager.btnColors = new[] { new Color(0.5f, 0.5f, 0.5f), new Color(0.2f, 0.4f, 1f), new Color(0.1f, 0.8f, 0.2f) };
        Send("Awake");
        Send("Start");
        Send("OnApplicationFocus", true);
        Frame(0);
    }

    //An object with the component, and an object named after each of its Text, Button,
    //RectTransform and GameObject fields; the GameObjects (boxes, windows) start hidden
    static T Place<T>() where T : Component
    {
        T component = new GameObject(typeof(T).Name).AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(GameObject))
            {
                GameObject box = new GameObject(field.Name);
                box.SetActive(false);
                field.SetValue(component, box);
            }
            else if (widgets.Contains(field.FieldType))
            {
                field.SetValue(component, new GameObject(field.Name).AddComponent(field.FieldType));
            }
        }
        return component;
    }

    static void Send(string message, object value = null)
    {
        foreach (GameObject gameObject in GameObject.all.ToList())
        {
            gameObject.SendMessage(message, value);
        }
    }

    static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Send("Update");
        Input.keyDown = KeyCode.None;
    }

    public static void Quit()
    {
        Send("OnApplicationQuit");
    }

    //One typed line: "wait <seconds>", "key <KeyCode>", "focus true|false" or "<object> <method> [argument]"
    public static void Do(string line)
    {
        string[] words = line.Split(' ', 3);
        if (words[0] == "wait")
        {
            float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
            int frames = (int)Math.Ceiling(seconds * 10);
            for (int i = 0; i < frames && Application.quitting == false && SceneManager.sceneToLoad == null; i++)
            {
                Frame(seconds / frames);
            }
        }
        else
        {
            if (words[0] == "key")
            {
                Input.keyDown = Enum.Parse<KeyCode>(words[1]);
            }
            else if (words[0] == "focus")
            {
                Send("OnApplicationFocus", bool.Parse(words[1]));
            }
            else
            {
                Click(words[0], words[1], words.Length > 2 ? words[2] : "");
            }
            Frame(0);
        }

        if (SceneManager.sceneToLoad != null)
        {
            LoadScene();
        }
    }

    //A button wired to a public method of a component of the object, or of the object itself
    static void Click(string objectName, string methodName, string argument)
    {
        GameObject target = GameObject.Find(objectName) ?? throw new ArgumentException("No object " + objectName + " on screen");
        foreach (object receiver in target.components.Append<object>(target))
        {
            MethodInfo method = receiver.GetType().GetMethod(methodName);
            if (method != null)
            {
                ParameterInfo[] parameters = method.GetParameters();
                string[] arguments = argument.Split(' ', Math.Max(parameters.Length, 1));
                method.Invoke(receiver, parameters.Select((p, i) => Convert.ChangeType(arguments[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                return;
            }
        }
        throw new ArgumentException("No button " + methodName + " on " + objectName);
    }

    static Dictionary<string, (bool shown, string text)> Look()
    {
        var screen = new Dictionary<string, (bool shown, string text)>();
        foreach (GameObject gameObject in GameObject.all)
        {
            screen[gameObject.name] = (gameObject.activeSelf, gameObject.GetComponent<Text>()?.text ?? "");
        }
        return screen;
    }

    //Each text that changed and each object shown or hidden since the screen was last looked at
    static void PrintChanges(Dictionary<string, (bool shown, string text)> before)
    {
        foreach (var (name, now) in Look())
        {
            (bool shown, string text) was = before.TryGetValue(name, out var seen) ? seen : (true, "");
            if (now.text != was.text)
            {
                Console.WriteLine(name + ": " + now.text);
            }
            if (now.shown != was.shown)
            {
                Console.WriteLine(name + (now.shown ? " shown" : " hidden"));
            }
        }
    }

    static void Main()
    {
        var screen = Look();
        Launch();
        PrintChanges(screen);
        string line;
        while (Application.quitting == false && (line = Console.ReadLine()) != null)
        {
            screen = Look();
            try
            {
                Do(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine((e.InnerException ?? e).Message);
            }
            PrintChanges(screen);
        }
        Quit();
    }
}
