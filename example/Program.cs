// The start: does the part that Unity and the scene files play for the game. It builds the four
// scenes in code, runs the stand-in's frames and turns typed lines into a player's clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Everything is kept in statics across calls, so Begin must come first: it hooks Build into
/// Engine.BuildScene, and Do then reads the buttons that Build recorded for the scene now shown.
/// </summary>
public static class Host
{
    // The current scene's buttons by name, and the MenuController method each calls.
    static Dictionary<string, Action> buttons = new Dictionary<string, Action>();
    // Blank placeholder art, each named by the character that shows it: the six types, the burst
    // and special-3 tokens by type, black money and the chair.
    static Sprite[] types = Sprites("NCPTEO");
    /// <summary>
    /// Index t holds the burst token of type t, and t + 6 holds its special-3 token, as the tests
    /// read them.
    /// </summary>
    static Sprite[] specialTypes = Sprites("ncpteo012345");
    static Sprite blackm = Sprites("$")[0];
    static Sprite chair = Sprites("h")[0];

    public static void Main(string[] args) {
        // A seed makes the deals repeat from run to run; int.Parse throws on an argument that is
        // not a whole number.
        if (args.Length > 0)
            UnityEngine.Random.InitState(int.Parse(args[0]));
        Console.WriteLine(Begin());
        string line;
        // ReadLine gives null at the end of input, which ends the session.
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Do(line));
    }

    // Opens the Start scene.
    public static string Begin() {
        // BuildScene is set before the load because LoadScene only queues the scene; the first
        // Frame inside Run builds it.
        Engine.BuildScene = Build;
        SceneManager.LoadScene("Start");
        return Run();
    }

    // Plays one typed line and returns what the player then sees, or one error line.
    public static string Do(string line) {
        // Empty entries are dropped, so extra spaces between the words do not matter.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int x, y;
        GameObject target = null;
        // A name counts only while its object is active, so a button that the scene has switched
        // off, such as RestartButton after the third term, gives the error line.
        if (w.Length == 2 && w[0] == "press" && buttons.ContainsKey(w[1]) && GameObject.Find(w[1]) != null) {
            buttons[w[1]]();
            return Run();
        }
        if (w.Length == 2 && w[0] == "bill" && int.TryParse(w[1], out y) && GameObject.Find("BillText") != null) {
            Input.mousePosition = new Vector3(0, -y, 0);
            Engine.Send(GameObject.Find("BillText"), "OnPointerClick", new PointerEventData { button = PointerEventData.InputButton.Left });
            return Run();
        }
        // The first active object with a collider whose position rounds to x, y is taken, so a
        // tile counts at its rounded place.
        if (w.Length == 3 && w[0] == "tile" && int.TryParse(w[1], out x) && int.TryParse(w[2], out y))
            target = Engine.Objects.FirstOrDefault(o => o.GetComponent<BoxCollider2D>() != null
                && Math.Round(o.transform.position.x) == x && Math.Round(o.transform.position.y) == y);
        if (w.Length == 1 && w[0] == "video")
            target = Engine.Objects.FirstOrDefault(o => o.GetComponent<VideoPlayer>() != null);
        if (target == null)
            return "error: unknown line, or nothing there to click: " + line;
        // OnMouseDown goes, with no arguments, to every behaviour on the object.
        Engine.Send(target, "OnMouseDown");
        return Run();
    }

    // Runs frames until no coroutine waits, or for 10 s of game time at most.
    static string Run() {
        // Ten seconds of game time is 500 frames at the 0.02 s step; the do loop always runs at
        // least one frame, so a queued scene load is built even when nothing else is busy.
        float end = Time.time + 10;
        do {
            Engine.Frame();
        } while (Engine.Busy && Time.time < end);
        return Show();
    }

    static void Build(string scene) {
        // A load destroys the last scene's objects, so their button actions are dropped before the
        // new ones are recorded.
        buttons.Clear();
        if (scene == "Start") {
            Button("Play", m => m.ToPlay);
            Button("Instructions", m => m.ToInstructions);
        } else if (scene == "Instructions") {
            Button("Play", m => m.ToPlay);
            Button("Back", m => m.ToSplash);
            var video = new GameObject { name = "Video" };
            video.AddComponent<BoxCollider2D>();
            video.AddComponent<PlayVideo>();
            // It plays on awake.
            video.AddComponent<VideoPlayer>().Play();
        } else if (scene == "Play") {
            // The fields set here are in place before Start, which Frame calls on the new
            // behaviours after Build returns.
            var board = new GameObject { name = "Board" }.AddComponent<BoardGenerator>();
            board.boardWidth = 8;
            board.boardHeight = 8;
            board.types = types;
            board.SpecialTypes = specialTypes;
            board.blackm = blackm;
            board.ChairSpr = chair;
            board.swap = board.gameObject.AddComponent<AudioSource>();
            board.matchSound = board.gameObject.AddComponent<AudioSource>();
            Label("BillText").gameObject.AddComponent<BillText>();
            new GameObject { name = "Scroll View" }.AddComponent<ScrollRect>();
            var bar = new GameObject { name = "ProgressBar" }.AddComponent<ProgressBar>();
            bar.Moves = Label("Moves");
            bar.GoodLobby = Label("GoodLobby");
            bar.BadLobby = Label("BadLobby");
            bar.Goal = Label("Goal");
            bar.SM = Label("SM");
            Button("End", m => m.ToEnd);
        } else {
            // Reached for every scene name but Start, Instructions and Play, which here means End.
            var message = Label("Message");
            message.text = "The election is over";
            message.gameObject.AddComponent<EndText>();
            new GameObject { name = "EndButtonText" }.AddComponent<Text>();
            Button("RestartButton", m => m.ToPlay);
            Button("Menu", m => m.ToSplash);
        }
    }

    static Sprite[] Sprites(string names) {
        return names.Select(c => new Sprite { name = c.ToString() }).ToArray();
    }

    static TextMeshProUGUI Label(string name) {
        return new GameObject { name = name }.AddComponent<TextMeshProUGUI>();
    }

    static void Button(string name, Func<MenuController, Action> click) {
        // Each button gets its own MenuController, and the chosen method is bound to that
        // instance, so pressing the button acts through that object.
        buttons[name] = click(new GameObject { name = name }.AddComponent<MenuController>());
    }

    // What the player sees of the current scene.
    static string Show() {
        // Only buttons whose objects are active are listed, which matches what Do accepts.
        var s = new StringBuilder("== " + Engine.Scene + ", buttons: ");
        s.AppendLine(string.Join(" ", buttons.Keys.Where(b => GameObject.Find(b) != null)));
        if (Engine.Scene == "Play") {
            var board = GameObject.Find("Board").GetComponent<BoardGenerator>();
            var grey = new List<string>();
            s.AppendLine("board " + board.boardWidth + " by " + board.boardHeight);
            // Rows go from the top down, so the grid reads as it does on screen. The whole
            // boardActual array is printed, which the tests show as 14 by 9 for an 8 by 8 board,
            // and a cell with no sprite shows as a dot. The ruler below has 14 digits, counting 0
            // to 9 and then 0 to 3.
            for (int y = board.boardActual.GetLength(1) - 1; y >= 0; y--) {
                s.Append(y + " ");
                for (int x = 0; x < board.boardActual.GetLength(0); x++) {
                    var shown = board.boardActual[x, y].GetComponent<SpriteRenderer>();
                    s.Append(shown.sprite == null ? "." : shown.sprite.name);
                    // A grey tile is the one selected by the first click of a swap.
                    if (shown.color.Equals(Color.gray))
                        grey.Add(x + "," + y);
                }
                s.AppendLine();
            }
            s.AppendLine("  01234567890123\ngrey: " + string.Join(" ", grey));
            s.AppendLine("bill, scrolled to " + GameObject.Find("Scroll View").GetComponent<ScrollRect>().verticalNormalizedPosition.ToString("0.00") + ":");
            var bill = GameObject.Find("BillText").GetComponent<TextMeshProUGUI>().text.Split('\n');
            for (int i = 0; i < bill.Length; i++)
                s.AppendLine(i + (bill[i].Contains("<mark") ? " * " : "   ") + Plain(bill[i]));
            var bar = GameObject.Find("ProgressBar").GetComponent<ProgressBar>();
            s.AppendLine("moves " + Plain(bar.Moves.text) + ", lobbies " + Plain(bar.GoodLobby.text + bar.BadLobby.text)
                + ", penalty " + bar.SM.text + ", angle " + bar.angle.ToString("0.0"));
            s.AppendLine(Plain(bar.Goal.text));
        } else if (Engine.Scene == "End") {
            s.AppendLine(Plain(GameObject.Find("Message").GetComponent<TextMeshProUGUI>().text));
            // RestartButton may be inactive, and then its label is left out.
            if (GameObject.Find("RestartButton") != null)
                s.AppendLine("button text: " + GameObject.Find("EndButtonText").GetComponent<Text>().text);
        } else if (Engine.Scene == "Instructions") {
            var video = GameObject.Find("Video").GetComponent<VideoPlayer>();
            s.AppendLine("video " + (video.isPlaying ? "playing" : "stopped") + " at " + video.time.ToString("0.00") + " s");
        }
        return s.ToString();
    }

    static string Plain(string text) {
        // Strips every tag between angle brackets and joins the lines with spaces.
        return Regex.Replace(text, "<[^>]*>", "").Replace("\n", " ");
    }
}
