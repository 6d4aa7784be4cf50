using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part: starts in MainMenu, reads one command a line from standard input, runs frames
/// of 1/60 s, and ends at the end of the input or when the game quits. Each command but wait and
/// state takes one frame.
/// </summary>
public static class Program
{
    const float Frame = 1f / 60;

    /// <summary>The object that the pointer stays over, from `point` until the next `mouse`.</summary>
    static GameObject pointed;

    public static void Main()
    {
        Start(0);
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
        {
            try { Run(line); }
            catch (Exception e) { Console.WriteLine($"cannot do '{line}': {e.Message}"); }
        }
    }

    /// <summary>Clears the engine and plays the first frame of the scene with that build index.</summary>
    public static void Start(int scene)
    {
        Engine.Reset();
        Scenes.Register();
        pointed = null;
        SceneManager.LoadScene(scene);
        Step();
    }

    static void Step()
    {
        if (pointed) Input.mousePosition = Camera.main.WorldToScreenPoint(pointed.transform.position);
        Engine.Step(Frame);
    }

    public static void Run(string line)
    {
        var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        GameObject Target() => GameObject.Find(words[1]) ?? throw new ArgumentException("no active object " + words[1]);
        var pointer = new PointerEventData();
        switch (words[0])
        {
            case "mouse":
                pointed = null;
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2])); break;
            case "point": pointed = Target(); break;
            case "lmb": Input.buttonsDown.Add(0); break;
            case "rmb": Input.buttonsDown.Add(1); break;
            case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(words[1])); break;
            case "move": Object.FindAnyObjectByType<PlayerInput>().Send("Move", new Vector2(float.Parse(words[1]), float.Parse(words[2]))); break;
            case "enter": Target().GetComponent<IPointerEnterHandler>().OnPointerEnter(pointer); break;
            case "exit": Target().GetComponent<IPointerExitHandler>().OnPointerExit(pointer); break;
            case "click":
                var button = Target();
                button.GetComponent<IPointerDownHandler>()?.OnPointerDown(pointer);
                button.GetComponent<IPointerUpHandler>()?.OnPointerUp(pointer);
                button.GetComponent<Button>()?.onClick?.Invoke();
                break;
            case "wait":
                for (int i = (int)Math.Round(float.Parse(words[1]) / Frame); i > 0 && !Engine.quit; i--) Step();
                return;
            case "state": State(); return;
            default: throw new ArgumentException("no such command");
        }
        Step();
    }

    static void State()
    {
        var camera = Camera.main;
        Engine.Print($"state: scene {SceneManager.GetActiveScene().name}, time scale {Time.timeScale:0.#####}, camera at {camera.transform.position} size {camera.orthographicSize:0.##}");
        foreach (var gameObject in Engine.Live())
        {
            Console.WriteLine($"  {gameObject.name}{(gameObject.activeSelf ? "" : " (inactive)")} at {gameObject.transform.position} scale {gameObject.transform.localScale}");
            foreach (var component in gameObject.GetComponents<Component>().Where(c => c is not Transform))
                Console.WriteLine($"    {component.GetType().Name}: {string.Join(", ", Fields(component))}");
            foreach (var rtpc in AK.Wwise.RTPC.values.Where(v => v.Key.Item1 == gameObject))
                Console.WriteLine($"    RTPC {rtpc.Key.Item2} = {rtpc.Value:0.##}");
        }
    }

    /// <summary>The fields of simple types with their values, and those that refer to objects with the objects' names.</summary>
    static IEnumerable<string> Fields(object component)
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (field.IsAssembly) continue; // the stand-ins' own bookkeeping
            var type = field.FieldType;
            var value = field.GetValue(component);
            if (typeof(Object).IsAssignableFrom(type))
                yield return $"{field.Name} {(value is Object o && o ? o.name : "none")}";
            else if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Vector2) || type == typeof(Vector3))
                yield return $"{field.Name} {(value is float f ? f.ToString("0.##") : value)}";
        }
    }
}
