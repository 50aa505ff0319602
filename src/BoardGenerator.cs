/*
 * Builds and keeps a match-three grid of GameObjects whose Tile.type picks a sprite from types.
 * boardActual is sized with ExtraSpace columns and rows beyond the playable boardWidth by
 * boardHeight area. CreateBoard fills the whole array with tiles, backgrounds and a neighbour
 * table, then RepopulateBoard draws random types with no run of three along the fill direction,
 * redrawing while CheckDeadBoard finds no move. ShrinkBoard and ExpandBoard move the playable edge
 * inside the array.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardGenerator : MonoBehaviour {
    public Sprite[] types;
    public Sprite[] SpecialTypes;
    /// <summary>
    /// Keyed "x,y", each entry lists the orthogonal neighbours inside the full array, 2 at a corner
    /// up to 4 inside.
    /// </summary>
    public Dictionary<string, int[][]> neighborscoord = new Dictionary<string, int[][]>();
    /// <summary>
    /// Extra columns and rows beyond the starting playable size; ExpandBoard can grow only into
    /// this space.
    /// </summary>
    public int[] ExtraSpace = { 6, 1 };
    public int boardWidth;
    public int boardHeight;
    public GameObject[,] boardActual;
    public Sprite blackm;
    public Sprite ChairSpr;
    public AudioSource swap;
    public AudioSource matchSound;

    // Start is called before the first frame update
    void Start() {
        // boardWidth and boardHeight must be set before Start, since the array size is fixed here
        // from them.
        boardActual = new GameObject[boardWidth + ExtraSpace[0], boardHeight + ExtraSpace[1]];
        CreateBoard();
    }

    /// <summary>
    /// No bounds check: x and y must lie inside the full array, extra space included.
    /// </summary>
    public int GetTileType(int x, int y) {
        return boardActual[x, y].GetComponent<Tile>().type;
    }

    public int GetTileSpecial(int x, int y) {
        return boardActual[x, y].GetComponent<Tile>().special;
    }

    public Tile GetTile(int x, int y) {
        return boardActual[x, y].GetComponent<Tile>();
    }

    // Update is called once per frame
    void Update() {
    }

    public void CreateBoard() {
        for (int y = 0; y < boardHeight + ExtraSpace[1]; y++) {
            for (int x = 0; x < boardWidth + ExtraSpace[0]; x++) {
                GameObject tempChairBG = new GameObject();
                tempChairBG.AddComponent<SpriteRenderer>();
                tempChairBG.GetComponent<SpriteRenderer>().sprite = ChairSpr;
                tempChairBG.transform.position = new Vector3(x, y, 1f);

                boardActual[x, y] = new GameObject();
                boardActual[x, y].transform.position = new Vector3(x, y, 0); // Set the localpos of the block

                boardActual[x, y].AddComponent<Tile>();
                boardActual[x, y].AddComponent<BoxCollider2D>();
                boardActual[x, y].AddComponent<SpriteRenderer>();

                boardActual[x, y].GetComponent<Tile>().coord = new int[] { x, y };
                var neighbors = new List<int[]>();
                if (x > 0)
                    neighbors.Add(new[] { x - 1, y });
                if (x < boardWidth + ExtraSpace[0] - 1)
                    neighbors.Add(new[] { x + 1, y });
                if (y > 0)
                    neighbors.Add(new[] { x, y - 1 });
                if (y < boardHeight + ExtraSpace[1] - 1)
                    neighbors.Add(new[] { x, y + 1 });
                // Dictionary.Add throws on a repeated key, so CreateBoard can run only once per
                // instance.
                neighborscoord.Add(x + "," + y, neighbors.ToArray());

                boardActual[x, y].name = "(" + x + "," + y + ")"; // Set the local name of the block
            }
        }

        // Types are drawn only after every cell exists, because RepopulateBoard reads neighbouring
        // tiles.
        RepopulateBoard();
    }

    public void RepopulateBoard() {
        int newType = 0;
        do {
            for (int y = 0; y < boardHeight; y++) {
                for (int x = 0; x < boardWidth; x++) {
                    // banned[0] blocks a vertical run and banned[1] a horizontal one: e.g. type 3
                    // at both (x,y-1) and (x,y-2) forbids 3 here.
                    int[] banned = new[] { -1, -1 };
                    if (y > 1 && GetTileType(x, y - 1) == GetTileType(x, y - 2))
                        banned[0] = GetTileType(x, y - 1);
                    if (x > 1 && GetTileType(x - 1, y) == GetTileType(x - 2, y))
                        banned[1] = GetTileType(x - 1, y);

                    // Needs at least three entries in types; with fewer, the two banned values
                    // could cover every type and this loop would never end.
                    do {
                        newType = Random.Range(0, types.Length);
                    } while (newType == banned[0] || newType == banned[1]);
                    boardActual[x, y].GetComponent<Tile>().type = newType; // Get the tile and set type
                }
            }
        } while (CheckDeadBoard()); // If no more swaps available

        // Sprites are set once, for the accepted fill only.
        for (int y = 0; y < boardHeight; y++) {
            for (int x = 0; x < boardWidth; x++) {
                boardActual[x, y].GetComponent<SpriteRenderer>().sprite = types[GetTileType(x, y)];
            }
        }
    }

    public void ShrinkBoard() {
        // Both sides must exceed 5, e.g. 8x8 becomes 7x7 but 5x8 stays.
        if (boardHeight > 5 && boardWidth > 5) {
            // Clears the top playable row except its last cell; the column loop below covers that
            // corner, so it is counted once.
            for (int i = 0; i < boardWidth - 1; i++) {
                boardActual[i, boardHeight - 1].GetComponent<SpriteRenderer>().sprite = null;
                // A removed tile of type -1 adds to Tile.dmExposed; every removed tile becomes
                // type -2 with no sprite.
                if (GetTile(i, boardHeight - 1).type == -1)
                    Tile.dmExposed++;
                GetTile(i, boardHeight - 1).type = -2;
            }
            for (int i = 0; i < boardHeight; i++) {
                boardActual[boardWidth - 1, i].GetComponent<SpriteRenderer>().sprite = null;
                if (GetTile(boardWidth - 1, i).type == -1)
                    Tile.dmExposed++;
                GetTile(boardWidth - 1, i).type = -2;
            }
            boardHeight--;
            boardWidth--;
        }
        // Zeroed even when the board is too small to shrink.
        regMatches = 0;
    }

    public void ExpandBoard() {
        Debug.Log("ExpandBoard");
        bool valid = false;
        // Each side grows by one only while smaller than the array, so growth stops at the
        // ExtraSpace limit.
        bool taller = boardHeight < boardActual.GetLength(1);
        if (taller) {
            boardHeight++;
            valid = true;
        }

        if (boardWidth < boardActual.GetLength(0)) {
            boardWidth++;
            valid = true;
        }
        if (!valid)
            return;

        int newType;
        // Fills the new top row except its last cell; it reads two rows down with no range check,
        // so the board must already be at least two rows tall.
        for (int x = 0; taller && x < boardWidth - 1; x++) {
            int[] banned = new[] { -1, -1 };
            int y = boardHeight - 1;
            if (GetTileType(x, y - 1) == GetTileType(x, y - 2))
                banned[0] = GetTileType(x, y - 1);
            if (x > 1 && GetTileType(x - 1, y) == GetTileType(x - 2, y))
                banned[1] = GetTileType(x - 1, y);

            do {
                newType = Random.Range(0, types.Length);
            } while (newType == banned[0] || newType == banned[1]);
            boardActual[x, boardHeight - 1].GetComponent<Tile>().type = newType; // Get the tile and set type
        }
        // Fills the rightmost column for every row with the same ban rules; it reads two columns
        // left with no check, so the board must already be at least two columns wide.
        for (int y = 0; y < boardHeight; y++) {
            int[] banned = new[] { -1, -1 };
            int x = boardWidth - 1;
            if (y > 1 && GetTileType(x, y - 1) == GetTileType(x, y - 2))
                banned[0] = GetTileType(x, y - 1);
            if (GetTileType(x - 1, y) == GetTileType(x - 2, y))
                banned[1] = GetTileType(x - 1, y);

            do {
                newType = Random.Range(0, types.Length);
            } while (newType == banned[0] || newType == banned[1]);
            boardActual[boardWidth - 1, y].GetComponent<Tile>().type = newType; // Get the tile and set type
        }

        // Sprites are looked up from types, so they are set only after both new edges have types.
        for (int x = 0; taller && x < boardWidth - 1; x++) {
            boardActual[x, boardHeight - 1].GetComponent<SpriteRenderer>().sprite = types[GetTileType(x, boardHeight - 1)];
        }

        for (int y = 0; y < boardHeight; y++) {
            boardActual[boardWidth - 1, y].GetComponent<SpriteRenderer>().sprite = types[GetTileType(boardWidth - 1, y)];
        }

        regMatches = 0;
    }

    /// <summary>
    /// Returns false at the first adjacent swap that would make a run of three inside the playable
    /// area, true if none exists. E.g. type 1 at (2,4), (3,4) and (1,5): by x=2 it sees (1,5) and
    /// returns false, since swapping (1,5) with (1,4) completes a row.
    /// </summary>
    public bool CheckDeadBoard() {
        for (int y = 0; y < boardHeight; y++) {
            for (int x = 0; x < boardWidth; x++) {
                // if a.b.c.d .
                //             c
                if (x < boardWidth - 1 && GetTileType(x, y) == GetTileType(x + 1, y)) {
                    if (x > 0) {
                        if (y > 0 && GetTileType(x - 1, y - 1) == GetTileType(x, y))
                            return false;
                        if (y < boardHeight - 1 && GetTileType(x - 1, y + 1) == GetTileType(x, y))
                            return false;
                        if (x > 1 && GetTileType(x - 2, y) == GetTileType(x, y))
                            return false;
                    }
                    if (x < boardWidth - 2) {
                        if (y > 0 && GetTileType(x + 2, y - 1) == GetTileType(x, y))
                            return false;
                        if (y < boardHeight - 1 && GetTileType(x + 2, y + 1) == GetTileType(x, y))
                            return false;
                        if (x < boardWidth - 3 && GetTileType(x + 3, y) == GetTileType(x, y))
                            return false;
                    }
                }
                // a      c   .
                // .b.c.d. or .
                //         .   or b
                //             .
                //             d
                if (y < boardHeight - 1 && GetTileType(x, y) == GetTileType(x, y + 1)) {
                    if (y > 0) { //Check bottom
                        if (x > 0 && GetTileType(x - 1, y - 1) == GetTileType(x, y))
                            return false;
                        if (x < boardWidth - 1 && GetTileType(x + 1, y - 1) == GetTileType(x, y))
                            return false;
                        if (y > 1 && GetTileType(x, y - 2) == GetTileType(x, y))
                            return false;
                    }
                    if (y < boardHeight - 2) { //Check top
                        if (x > 0 && GetTileType(x - 1, y + 2) == GetTileType(x, y))
                            return false;
                        if (x < boardWidth - 1 && GetTileType(x + 1, y + 2) == GetTileType(x, y))
                            return false;
                        if (y < boardHeight - 3 && GetTileType(x, y + 3) == GetTileType(x, y))
                            return false;
                    }
                }
                // a. or a.
                // .b . .b
                // c. . c.
                // .d   .d
                if (x < boardWidth - 2 && GetTileType(x, y) == GetTileType(x + 2, y)) {
                    if (y > 0 && GetTileType(x, y) == GetTileType(x + 1, y - 1))
                        return false;
                    if (y < boardHeight - 1 && GetTileType(x, y) == GetTileType(x + 1, y + 1))
                        return false;
                }
                // . .
                // .a.
                // b . or . b
                // . c   c .
                if (y < boardHeight - 2 && GetTileType(x, y) == GetTileType(x, y + 2)) {
                    if (x > 0 && GetTileType(x, y) == GetTileType(x - 1, y + 1))
                        return false;
                    if (x < boardWidth - 1 && GetTileType(x, y) == GetTileType(x + 1, y + 1))
                        return false;
                }
            }
        }

        return true;
    }

    public int regMatches = 0;
}
