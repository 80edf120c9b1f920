/*
 * Drives the game from standard input. Start empties the engine, registers the scenes built in
 * code and asks for Title. It then steps 16 frames, so the scene loads at the end of the first
 * frame and its objects wake on the next. Each later line goes to Run, which sets the input state
 * its command stands for, steps the frames that input lasts, clears it and lets the game settle. A
 * move command also prints where the player ended up.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: loads Title, then reads typed commands as the player's mouse, keys and buttons.
/// Each command runs its input frames, then 0.3 s more.
/// </summary>
public static class Program
{
    const string usage = "commands: press NAME, click X Y, rclick, move H V S, wait S";

    public static void Main()
    {
        Start();
        string line;
        // Quitting is checked before each read, so a Quit from a button ends the loop without
        // waiting for more input.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            // float.Parse throws FormatException on a bad number, and words[i] throws
            // IndexOutOfRangeException when an argument is missing; both print the usage and the
            // loop carries on.
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(usage);
            }
        }
    }

    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Title");
        Frames(16);
    }

    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        int inputFrames = 1;
        switch (words[0])
        {
            case "press":
                Press(words[1]);
                break;
            case "click":
                Input.mousePosition = new Vector3(Number(1), Number(2), 0f);
                Input.buttonDown[0] = true;
                break;
            case "rclick":
                Input.buttonDown[1] = true;
                break;
            case "move":
                Input.horizontal = Number(1);
                Input.vertical = Number(2);
                // For example, "move 1 0 0.5" holds the axes at 1 and 0 for 0.5 / 0.02 = 25
                // frames.
                inputFrames = Seconds(Number(3));
                break;
            case "wait":
                inputFrames = Seconds(Number(1));
                break;
            default:
                Console.WriteLine(usage);
                return;
        }
        Frames(inputFrames);
        // The click case keeps one input frame, and clearing the flag right after it means a click
        // reads as pressed in that one frame only.
        Input.buttonDown[0] = Input.buttonDown[1] = false;
        Input.horizontal = Input.vertical = 0f;
        Frames(15);

        var player = UnityEngine.Object.FindObjectsOfType<Player>().FirstOrDefault();
        if (words[0] == "move" && player != null)
        {
            Engine.output("player at " + player.transform.position);
        }
    }

    static int Seconds(float seconds)
    {
        // Negative seconds give a negative count, which Frames treats as zero.
        return (int)MathF.Round(seconds / Time.deltaTime);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.quitting; ++i)
        {
            Engine.Step();
        }
    }

    static void Press(string name)
    {
        var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
        if (button == null)
        {
            Engine.output("no button " + name);
        }
        else if (!button.interactable)
        {
            Engine.output(name + " is locked");
        }
        else
        {
            button.onClick();
        }
    }
}
