// The start program: builds the main scene, runs frames on the simulated clock and reads typed
// commands, one a line, from standard input (see README.md). It does the engine's part, and no more.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Builds the scene and runs one frame before it reads the first command. The loop then ends at
    /// the end of input, when the application has asked to quit, or when Run returns false.
    /// </summary>
    public static void Main(string[] args)
    {
        // Texts that show prints can hold non-ASCII characters, so UTF-8 output keeps them intact.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        SceneBuilder.StartGame();
        EngineLoop.Frame();
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines that start with # are skipped and not echoed, so a command
            // script can carry its own comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Each command is echoed with a "> " prefix, so its output can be told apart in the
            // transcript.
            Console.WriteLine("> " + line);
            if (!Run(line)) break;
        }
    }

    /// <summary>Runs one typed command; false when it asks to quit.</summary>
    public static bool Run(string line)
    {
        // Splits into at most four words and drops empty entries, so repeated spaces do not count.
        // The fourth word keeps the rest of the line with its spaces: "press a M x y" gives the
        // arg "x y". words[0] always exists because Main skips empty lines.
        string[] words = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "tap":
                // With no count a single tap is made. Each tap is one touch at the screen centre
                // followed by its own frame, so "tap 3" spreads three touches over three frames.
                int taps = words.Length > 1 ? int.Parse(words[1]) : 1;
                for (int i = 0; i < taps; i++) { Input.AddTouch(new Vector2(Screen.width / 2f, Screen.height / 2f)); EngineLoop.Frame(); }
                break;
            case "wait":
                // The argument is in seconds, parsed with the invariant culture so "0.5" always
                // uses a dot. It becomes a frame count by dividing by the frame length and
                // rounding: with a frame length of 0.02, "wait 2" runs 100 frames.
                int frames = (int)Math.Round(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) / Time.FrameLength);
                // Stops early if the game asks to quit partway through the wait.
                for (int i = 0; i < frames && !Application.QuitRequested; i++) EngineLoop.Frame();
                break;
            case "press":
                Press(words[1], words[2], words.Length > 3 ? words[3] : null);
                // One frame follows the press, so whatever the call set in motion gets a tick.
                EngineLoop.Frame();
                break;
            case "type":
                // Splits the line again into at most three parts, so everything after the field
                // name stays one text, spaces included. With no text, the field is set to "".
                string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                GameObject field = Find(parts[1]);
                if (field == null || field.GetComponent<InputField>() == null) Console.WriteLine("refused: no active input field " + parts[1]);
                else field.GetComponent<InputField>().text = parts.Length > 2 ? parts[2] : "";
                break;
            case "key":
                // Escape is the only key this command accepts.
                if (words.Length > 1 && words[1] == "escape") { Input.AddKeyDown(KeyCode.Escape); EngineLoop.Frame(); }
                else Console.WriteLine("refused: unknown key");
                break;
            case "show":
                Show(words.Length > 1 ? words[1] : null);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("refused: unknown command " + words[0]);
                break;
        }
        // Returns false once the game code has requested quit, so Main stops reading.
        return !Application.QuitRequested;
    }

    /// <summary>What a button wired in the scene does: calls the public method on the active object's components,
    /// unless the object's button is not interactable.</summary>
    public static bool Press(string objectName, string method, string arg)
    {
        GameObject go = Find(objectName);
        if (go == null) { Console.WriteLine("refused: " + objectName + " is not an active object"); return false; }
        Button button = go.GetComponent<Button>();
        // The interactable check applies only when the object has a Button. Objects without one
        // can still have their methods called.
        if (button != null && !button.interactable) { Console.WriteLine("refused: " + objectName + " is not interactable"); return false; }
        object value = null;
        int number;
        // The argument becomes an int when it parses as one; otherwise it stays a string.
        if (arg != null) value = int.TryParse(arg, out number) ? (object)number : arg;
        foreach (Component c in go.GetComponents<Component>())
        {
            // Takes the first public instance method with that name whose parameter count is 0
            // with no argument or 1 with one.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            object[] args = null;
            if (arg != null)
            {
                Type p = m.GetParameters()[0].ParameterType;
                // A string parameter gets the raw text. Any other type is converted from the int
                // or string: "3" for a float parameter gives 3f.
                args = new[] { p == typeof(string) ? arg : Convert.ChangeType(value, p, System.Globalization.CultureInfo.InvariantCulture) };
            }
            try { m.Invoke(c, args); }
            catch (TargetInvocationException ex)
            {
                // An exception thrown by the called method is recorded in EngineLoop.Errors and
                // printed. The press still counts as done.
                EngineLoop.Errors.Add(ex.InnerException);
                Console.WriteLine("Error: " + ex.InnerException);
            }
            // Only the first component with a matching method is called, in GetComponents order.
            return true;
        }
        Console.WriteLine("refused: " + objectName + " has no public " + method);
        return false;
    }

    /// <summary>The active object named NAME; NAME#N is the N-th of that name, in the order show prints them.</summary>
    static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#'), n;
        // With no '#', or a suffix that is not an integer, the whole text is looked up as one
        // name, so "a#b" is searched for literally.
        if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) return GameObject.Find(name);
        string plain = name.Substring(0, hash);
        // N is 1-based. Descendant transforms under every root are walked in
        // GetComponentsInChildren order, and ElementAtOrDefault gives null for "#0" or an N past
        // the last match.
        return SceneRoots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
            .Where(g => g.name == plain).ElementAtOrDefault(n - 1);
    }

    /// <summary>Prints "path: text" for each active Text under the object, or in the whole scene.</summary>
    public static void Show(string objectName)
    {
        foreach (string row in ShowLines(objectName)) Console.WriteLine(row);
    }

    /// <summary>
    /// Returns the rows instead of printing them, and a refusal comes back as a single row.
    /// </summary>
    public static string[] ShowLines(string objectName)
    {
        GameObject[] roots;
        if (objectName == null) roots = SceneRoots();
        else
        {
            // Unlike Find, this takes the plain name only; NAME#N is not split here.
            GameObject go = GameObject.Find(objectName);
            if (go == null) return new[] { "refused: " + objectName + " is not an active object" };
            roots = new[] { go };
        }
        // Only enabled Texts with non-empty text are listed. Newlines become " / " so each text
        // stays on one row, as in "Canvas/panel/label: a / b".
        return roots.SelectMany(r => r.GetComponentsInChildren<Text>())
            .Where(t => t.enabled && !string.IsNullOrEmpty(t.text))
            .Select(t => PathOf(t.transform) + ": " + t.text.Replace("\n", " / "))
            .ToArray();
    }

    static GameObject[] SceneRoots()
    {
        return EngineLoop.Roots();
    }

    /// <summary>
    /// Builds the path recursively from the root down, with names joined by "/".
    /// </summary>
    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
