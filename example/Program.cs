// The engine's part, not the game: loads the first scene, then reads one typed step a line,
// runs its frames and prints what the screen shows.
//   <frames> [Name=value ...] [Name ...]   axes, mouse=x,y, held buttons, keys and mouse buttons
//   send <object> <method> <text>          what the web page's SendMessage does
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Builds a fresh world, loads Intro and prints it, then reads stdin until end of input or
    /// until Engine.quitRequested is set. Blank lines and lines starting with # get no echo and no
    /// print.
    /// </summary>
    public static void Main(string[] args)
    {
        Scenes.NewWorld();
        if (args.Contains("--editor")) Engine.platform = RuntimePlatform.WindowsEditor;
        Engine.LoadScene("Intro");
        Print();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            // Only FormatException is caught. Its line is echoed with ? and Print is skipped; any
            // other exception leaves Main.
            try { Run(line); }
            catch (FormatException) { Console.WriteLine("? " + line.Trim()); continue; }
            Print();
        }
    }

    /// <summary>Runs one typed step.</summary>
    public static void Run(string line)
    {
        // Main never passes a blank line, so words holds at least one entry, and
        // RemoveEmptyEntries keeps double spaces from making empty words.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words[0] == "send")
        {
            GameObject target = GameObject.Find(words[1]);
            // words[2] is the method name and the rest is rejoined with single spaces, so "send
            // Player Foo a  b" passes "a b". An object that is not found is skipped.
            if (target != null) target.SendMessage(words[2], string.Join(" ", words.Skip(3)), SendMessageOptions.DontRequireReceiver);
            return;
        }
        // This parse comes before Release, so a first word that is not a number throws with the
        // input untouched. A bad value later in the line throws after Release and some Hold or
        // SetAxis calls, and Step is not reached.
        int frames = int.Parse(words[0]);
        Engine.Release();
        foreach (string word in words.Skip(1))
        {
            int eq = word.IndexOf('=');
            // Underscores stand for spaces: Mouse_ScrollWheel=1 sets the axis "Mouse ScrollWheel"
            // to 1, while a bare Fire1 is held.
            string name = (eq < 0 ? word : word.Substring(0, eq)).Replace('_', ' ');
            if (eq < 0) Engine.Hold(name);
            else if (name == "mouse")
            {
                string[] xy = word.Substring(eq + 1).Split(',');
                Engine.SetMouse(float.Parse(xy[0]), float.Parse(xy[1]));
            }
            else Engine.SetAxis(name, float.Parse(word.Substring(eq + 1)));
        }
        Engine.Step(frames);
    }

    /// <summary>
    /// Prints a header with the level, the time and, once a Player exists, its position, heading,
    /// hit points and score. Then it prints the enemies, the shown crates, the van's items while
    /// upgrading and the drawn items.
    /// </summary>
    static void Print()
    {
        var player = Object.FindObjectOfType(typeof(Player)) as Player;
        Console.WriteLine(string.Format("[{0}] t={1:0.00}s{2}", Application.loadedLevelName, Time.time,
            player != null ? " player at " + player.transform.position + string.Format(" facing {0:0}", player.transform.eulerAngles.y) + " HP " + player.CurrentHitpoints + " score " + player.Score : ""));
        PrintPlaces("enemies", Object.FindObjectsOfType(typeof(Enemy)).Cast<Component>());
        PrintPlaces("crates", Object.FindObjectsOfType(typeof(UpgradeCrate)).Cast<UpgradeCrate>()
            .Where(c => c.crateMesh.gameObject.activeSelf));
        if (player != null && player.IsUpgrading())
        {
            string items = "";
            foreach (GameObject item in player.localUpgradeVan.upgrades.Values)
            {
                // These screen points are mouse=x,y values a step line can use to point at each
                // item.
                Vector3 p = Camera.main.WorldToScreenPoint(item.transform.position);
                items += string.Format(" {0}@{1:0},{2:0}", item.name, p.x, p.y);
            }
            Console.WriteLine("  van items at mouse=x,y:" + items);
        }
        // Items faded to alpha 0.01 or below are left out.
        foreach (Engine.Drawn d in Engine.drawn)
            if (d.alpha > 0.01f) Console.WriteLine("  " + d);
    }

    /// <summary>Prints what lies in the level, each with its world position and the mouse position that points at it.</summary>
    static void PrintPlaces(string what, System.Collections.Generic.IEnumerable<Component> things)
    {
        string line = "";
        foreach (Component c in things)
        {
            Vector3 at = c.transform.position, p = Camera.main.WorldToScreenPoint(at);
            // "(Clone)" is stripped so instantiated copies show their prefab's name; x and y are
            // the world position projected by the main camera.
            line += string.Format(" {0}{1}@{2:0},{3:0}", c.name.Replace("(Clone)", ""), at, p.x, p.y);
        }
        // Nothing is printed when no object matched.
        if (line.Length > 0) Console.WriteLine("  " + what + " (world position at mouse=x,y):" + line);
    }
}
