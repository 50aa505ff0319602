using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Opens a fresh Play scene through the start and sets up cases on its board.
static class Game
{
    public static BoardGenerator Board;

    public static void Play(int level = 0, bool dead = false) {
        Data.level = level;
        Data.win = -1;
        UnityEngine.Random.InitState(7);
        Host.Begin();
        Host.Do("press Play");
        Board = GameObject.Find("Board").GetComponent<BoardGenerator>();
        // Four types with no line and no possible swap, but for one of Oil kept at the top right
        // unless the board is to be dead; the cases use Eco and Oil.
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                Set((x + 2 * y) % 4, x, y);
        if (!dead)
            Set(5, 5, 7, 6, 7, 7, 6);
    }

    public static Tile At(int x, int y) { return Board.GetTile(x, y); }

    // Gives the cells at the x, y pairs that type, and its sprite.
    public static void Set(int type, params int[] xy) {
        for (int i = 0; i < xy.Length; i += 2) {
            At(xy[i], xy[i + 1]).type = type;
            At(xy[i], xy[i + 1]).GetComponent<SpriteRenderer>().sprite = type < 0 ? Board.blackm : Board.types[type];
        }
    }

    public static string Click(int x, int y) { return Host.Do("tile " + x + " " + y); }

    // Moves a tile of that type from 3,2 down into 3,1, next to two more at 1,1 and 2,1.
    public static string Match(int type) {
        Set(type, 1, 1, 2, 1, 3, 2);
        Set((type + 1) % 6, 3, 1);
        Click(3, 2);
        return Click(3, 1);
    }

    public static string[] Grey() {
        return Engine.Objects.Where(o => o.GetComponent<Tile>() != null && o.GetComponent<SpriteRenderer>().color.Equals(Color.gray))
            .Select(o => o.name).ToArray();
    }
}
