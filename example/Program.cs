// The example host: plays the engine's part for the game's scripts in a console. It starts the
// game, then reads one command a line (see README.md), runs a frame after each and prints what
// happened; an exception is printed and the host goes on.
using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;

static class Program
{
    /// <summary>
    /// Every frame the host runs is given this step of a thirtieth of a second.
    /// </summary>
    const float FrameTime = 1 / 30f;
    /// <summary>
    /// The piece made by the last `block` command; `arrow`, `lr`, `ud`, `move` and `drop` act on
    /// it, so before any `block` they throw a NullReferenceException, which Main prints.
    /// </summary>
    static BlockBoxHandler block;

    static void Main()
    {
        // GameStart's Start, run in the frame that follows, loads the game data, adds the
        // InputManager and enters MainScene, so that scene is up before the first command is read.
        new GameObject("GameStart").AddComponent<GameStart>();
        Engine.RunFrame(FrameTime);
        string line;
        // Input ends at end of stream or at a line that reads `quit` once trimmed.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Empty entries are dropped so that runs of spaces give no empty words; a blank line
            // gives no words at all and runs no frame.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // Run's result is the frame count: 1 after most commands, N after `frames N`, 0
                // after an unknown one; if Run throws, no frame runs for that line.
                for (int frames = words.Length == 0 ? 0 : Run(words); frames > 0; frames--)
                {
                    Engine.RunFrame(FrameTime);
                }
            }
            catch (Exception e)
            {
                // Only the exception's type name and message are printed, as in "FormatException:
                // ...", and the next line is read.
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    /// <summary>Carries out one command; returns how many frames are to run after it.</summary>
    static int Run(string[] words)
    {
        switch (words[0])
        {
            case "send":
            case "page":
                // While any popup is open, taps on the scene are refused here, as the popup's
                // block of the scene camera would refuse them; `close`, `escape` and the other
                // commands still act.
                if (Scene.IsBlocked)
                {
                    Console.WriteLine("Refused: a popup blocks the scene");
                }
                else if (words[0] == "send")
                {
                    // `send Method [path]` calls that method by name on the object at path, or on
                    // the scene root when no path is given.
                    Find(words.Length > 2 ? words[2] : "").SendMessage(words[1]);
                }
                else
                {
                    // ChangePage clamps the page number into the pages that exist, so `page 99` on
                    // a three-page pager shows page 2.
                    Find("Form/AnchorMC/scroll").GetComponent<tk2dUIScrollPage>().ChangePage(int.Parse(words[1]), true);
                }
                break;
            case "escape":
                Input.PressKey(KeyCode.Escape);
                break;
            case "frames":
                // `frames N` does nothing but run N frames; zero or a negative N runs none.
                return int.Parse(words[1]);
            case "close":
                // `close true` hands a boxed true to the top popup's callback and plain `close`
                // hands null; closing also lets PopupQueue run whatever waited for the popups to
                // go.
                Scene.ClosePopup(words.Length > 1 ? (object)bool.Parse(words[1]) : null);
                break;
            case "packageset":
                Data.Root data = DataContainer<Data.Root>.Data;
                // Array.Find gives null when no set has that name, so an unknown name clears the
                // choice.
                data.currentPackageset = Array.Find(data.packagesets, set => set.name == words[1]);
                break;
            case "scene":
                // The optional third word is passed as a string param; when it is missing,
                // ChangeTo hands the scene an empty string instead.
                Scene.ChangeTo(words[1], words.Length > 2 ? words[2] : null);
                break;
            case "login":
                FB.IsLoggedIn = true;
                break;
            case "block":
                MakeBlock(words);
                break;
            case "arrow":
                block.SetDirectionImage(int.Parse(words[1]));
                Console.WriteLine("arrow: " + string.Join(" ", Shown(block.objUp, block.objDown, block.objLeft, block.objRight)));
                break;
            case "lr":
                block.SetPointLR(ParsePoint(words[1] + "," + words[2]));
                PrintCells();
                break;
            case "ud":
                block.SetPointUD(ParsePoint(words[1] + "," + words[2]));
                PrintCells();
                break;
            case "move":
                // Any word but `lr`, `ud` among them, selects UpDown.
                block.moveType = words[1] == "lr" ? BlockBoxHandler.eMoveType.LeftRight : BlockBoxHandler.eMoveType.UpDown;
                block.SetCurrentPoint(ParsePoint(words[2] + "," + words[3]));
                PrintCells();
                break;
            case "drop":
                block.isDestory = true;
                break;
            case "show":
                Show(Find(words.Length > 1 ? words[1] : ""), "");
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                // No frame runs after an unknown command.
                return 0;
        }
        // Every handled command is followed by one frame, so the scripts' Update and any tweens
        // react before the next line is read.
        return 1;
    }

    /// <summary>An object by its path under the scene's root, else from the top of the scene.</summary>
    static GameObject Find(string path)
    {
        string root = Application.loadedLevelName;
        // The scene's root object carries the scene's name, so in LevelScene the path
        // "Form/AnchorMC/scroll" is first tried as "LevelScene/Form/AnchorMC/scroll" and then as
        // given; an empty path gives the root itself.
        GameObject found = GameObject.Find(path.Length == 0 ? root : root + "/" + path) ?? GameObject.Find(path);
        if (found == null)
        {
            throw new ArgumentException("no object at " + (path.Length == 0 ? root : path));
        }
        return found;
    }

    /// <summary>A board piece as the play screen makes it.</summary>
    static void MakeBlock(string[] words)
    {
        List<Point> cells = new List<Point>();
        // A word's position in this array is the move type passed on: all 0, lr 1, ud 2, hurdle 3;
        // with none of them given the piece gets 0, and when several are given the last one wins.
        string[] moveTypes = { "all", "lr", "ud", "hurdle" };
        int moveType = 0;
        foreach (string word in words)
        {
            if (word.Contains(","))
            {
                cells.Add(ParsePoint(word));
            }
            if (Array.IndexOf(moveTypes, word) >= 0)
            {
                moveType = Array.IndexOf(moveTypes, word);
            }
        }
        block = Widget.Create<BlockBoxHandler>();
        // `clear` counts anywhere after the command word, so `block 0,0 1,0 lr clear` gives cells
        // (0,0) and (1,0), move type 1 and true.
        block.SetData(cells.ToArray(), Array.IndexOf(words, "clear") > 0, moveType);
        // The badge counts as shown only while both its own object and objMoveType are active.
        Console.WriteLine("sprite: " + block.boxImage.spriteName + ", badge: " + block.moveTypeImage.spriteName
            + (block.moveTypeImage.gameObject.activeSelf && block.objMoveType.activeSelf ? " (shown)" : " (hidden)"));
        PrintCells();
    }

    static Point ParsePoint(string text)
    {
        // "3,4" gives (3,4); a word without its second number throws IndexOutOfRangeException, and
        // a word that is not a number throws FormatException.
        string[] xy = text.Split(',');
        return new Point(int.Parse(xy[0]), int.Parse(xy[1]));
    }

    static void PrintCells()
    {
        List<string> cells = new List<string>();
        foreach (Point point in block.currentPoint)
        {
            cells.Add(point.x + "," + point.y);
        }
        Console.WriteLine("cells: " + string.Join(" ", cells));
    }

    static List<string> Shown(params GameObject[] objects)
    {
        List<string> names = new List<string>();
        foreach (GameObject obj in objects)
        {
            // Names come out in argument order, so `arrow` prints the directions shown as up,
            // down, left, right.
            if (obj.activeSelf)
            {
                names.Add(obj.name);
            }
        }
        return names;
    }

    /// <summary>Each active object, indented, with its text, sprite, position, z turn and scale where set.</summary>
    static void Show(GameObject obj, string indent)
    {
        // An inactive object is skipped along with all of its children, whether or not they are
        // active.
        if (!obj.activeSelf)
        {
            return;
        }
        Transform t = obj.transform;
        // A TextMesh is read before a tk2dTextMesh; when the object has neither, no quoted text is
        // printed.
        string text = obj.GetComponent<TextMesh>() != null ? obj.GetComponent<TextMesh>().text
            : obj.GetComponent<tk2dTextMesh>() != null ? obj.GetComponent<tk2dTextMesh>().text : null;
        string line = indent + obj.name
            + (text != null ? " \"" + text + "\"" : "")
            + (obj.GetComponent<tk2dSprite>() != null && obj.GetComponent<tk2dSprite>().spriteName != null ? " [" + obj.GetComponent<tk2dSprite>().spriteName + "]" : "")
            + (t.localPosition.ToString() != Vector3.zero.ToString() ? " at " + t.localPosition : "")
            + (t.localRotation.eulerAngles.z != 0 ? " turned " + t.localRotation.eulerAngles.z.ToString("0.#") : "")
            + (t.localScale.ToString() != Vector3.one.ToString() ? " scale " + t.localScale : "");
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
        {
            // Each level down the tree is indented by two more spaces.
            Show(t.GetChild(i).gameObject, indent + "  ");
        }
    }
}
