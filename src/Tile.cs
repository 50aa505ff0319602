using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class Tile : MonoBehaviour
{
    public int[] coord;  //Coordinates of this token (x and y)
    public int type;  //Corresponds to the index number of the BoardGenerator type array that holds the sprites
    public int special;  //0 if not special, 1 if burst token, 2 if expand, 3 if burst token
    private static ProgressBar PB; // Reference to the ProgressBar script

    static Tile PreviousSelected = null;  // Reference to the previously selected token
    public static BoardGenerator BG = null;  // Reference to the BoardGenerator script
    public static BillText BT = null;  // Reference to the BillText script
    static bool expanded = false;  // Boolean value that tells if and expansion just occured
    static ScrollRect SC = null;
    
    
    // Representation of the 6 different bills
    public static string[] OilBill = new string[] {"Oil: Tax rate on Oil reduced from 18% to 12%.", 
        "Oil: Carbon emission cap increased by 10% for this year.", "Oil: Carbon emission cap increased by 10% for next 10 years.",
        "Oil: Companies are protected from lawsuits by environmental activists.",
        "Oil: Companies can start drilling in Utah National Parks.", "Oil: Companies can start drilling in National Parks all over the country."};
    public static string[] BigPharmaBill = new string[] {"Pharma: All medical patents are renewed by default.", 
        "Pharma: All medical lawsuits must be filed within 5 years of last taking the drug.",
        "Pharma: Doctors have free rein to market any drug.", "Pharma: Restrictions for over the counter drugs relaxed.",
        "Pharma: No cap on drug pricing",  "Pharma: No oversight on research and development of drugs."};
    public static string[] TechBill = new string[] {"Tech: No Tax for large scale companies ",  
        "Tech: No restrictions on amount of advertisements.", "Tech: Can collect all personal data.",
        "Tech: Can sell user data to anyone.",
        "Tech: No cap on working hours.", "Tech: No content moderation required."};
    public static string[] NRABill = new string[] {"NRA: No background checks required for purchase.", 
        "NRA: Guns are mandatory for teachers.",
        "NRA: Guns are free in low income neighbourhood.",
        "NRA: Fully automatic rifles are legal.",
        "NRA: No age limit on purchasing guns.",
        "NRA: Private citizens can access Nuclear weapons."};
    public static string[] EcoBill = new string[] {"Eco: Renewable energy subsidised 20%.", 
        "Eco: Only solar and wind power cars can be made.",
        "Eco: One time use plastic banned.",
        "Eco: Only compostable plastic can be used.",
        "Eco: All livestock farms shutdown.",
        "Eco: All fossil fuels production are banned."};
    public static string[] CivilRightsBill = new string[] {"Civil: Free health care for every resident.", 
        "Civil: Companies can not deny services based on orientation.",
        "Civil: Ten thousand jobs created for the homeless.",
        "Civil: Equal Rights and Equal Pay Acts are passed.",
         "Civil: Immigration quotas increased by 50% for qualifying countries.",
         "Civil: Unauthorised border crossing decriminalized."};
    // Maps the int representation of the bill type to its respective string
    public Dictionary<int, string[]> dict;
    // Keeps track of how far each bill has been read
    public static int[] indices = new int[] {-1, -1, -1, -1, -1, -1};
    public static int MovesLeft = 25;
    public static int dmTaken = 0;
    public static int dmExposed = 0;
    public static int dmCreated = 0;

    List<Tile> FirstMatches;
    List<Tile> SecondMatches;

    // Assign text colors to the respective bill (bill type)
    public static string[] TextColors = new string [] {"#C2111DFF",  "#00C7FFFF", "#FF8F25FF", "#FF6AE5FF", "#59FF2EFF", "#FFCD00FF"};

    void Start()
    {
        if (BG == null) 
        {
            BG = GameObject.Find("Board").GetComponent<BoardGenerator>();
        }
        if (BT == null) 
        {
            BT = GameObject.Find("BillText").GetComponent<BillText>();
        }
        if (SC == null) 
        {
            SC = GameObject.Find("Scroll View").GetComponent<ScrollRect>();
        }
        if (PB == null)
        {
            PB = GameObject.Find("ProgressBar").GetComponent<ProgressBar>();
        }
    }

    void Update()
    {
        
    }

    /* 
    Functions called whenever the mouse is clicked on one of the tokens
    It keeps track of the mouse down, shake, and swap animations and related functions
    It also keeps track of any special tokens and ensures no swaps are allowed for those tokens 

    */

    void OnMouseDown() 
    {
        // First checks if the token is a special token
        if (type == -1 || (GetComponent<SpriteRenderer>().sprite == BG.blackm))
        {
            // Reassign randomly its type
            type = UnityEngine.Random.Range(0, BG.types.Length);
            dmTaken += 1;
            PB.UpdateSM();

            // Reassign Sprite
            GetComponent<SpriteRenderer>().sprite = BG.types[type];
            
            // We recheck the matches in order to see if there are any other elements missing
            foreach (Tile t in Matches(null)) {
                // Assign it a -1 
                    t.type = -1;

                    // The black money animation is played in the corresponding tile
                    StartCoroutine(RepAnim(t, BG.blackm, null, true));
            }
        }
        else
        {
            // Highlights the current token in grey
            GetComponent<SpriteRenderer>().color = Color.gray;
            // Checks if it is adjacent to the previous token
            int cur_x = coord[0];
            int cur_y = coord[1];

            if (PreviousSelected)
            {
                int prev_x = PreviousSelected.coord[0];
                int prev_y = PreviousSelected.coord[1];
                // The two tiles must be orthogonal neighbours with a Manhattan distance of exactly
                // 1, and swapping equal types is refused because it would change nothing.
                if (Mathf.Abs(prev_x - cur_x) + Mathf.Abs(prev_y - cur_y) == 1 && type != PreviousSelected.type) 
                {
                    // We make the potential swap in order to check the board
                    FirstMatches = Matches(PreviousSelected); // Rows list
                    SecondMatches = PreviousSelected.Matches(this); // Columns list
                    if (FirstMatches.Count != 0 || SecondMatches.Count != 0) {
                        // A swap is only allowed if it results in a match 
                        Swap(PreviousSelected); 
                        PreviousSelected = null;
                    }
                    else 
                    {
                        // If its to incompatible tokens, play shake animation
                        StartCoroutine(Shake(PreviousSelected, this));
                        PreviousSelected = null;
                    }
                }
                else 
                {
                    if (PreviousSelected != null && PreviousSelected != this) 
                    {
                        PreviousSelected.GetComponent<SpriteRenderer>().color = Color.white;
                    }
                    // A click on a tile that is not a neighbour, or has the same type, moves the
                    // selection here and removes the grey highlight from the old tile.
                    PreviousSelected = this;
                }
            }
            else 
            {
                PreviousSelected = this;
            }
        }
    }

    // Delete the matching tiles
    void Delete(List<Tile>[] TileListArray) 
    {            
        // Go through all the match lists 
        foreach(List<Tile> Tiles in TileListArray) 
        {
            if (Tiles.Count != 0) 
            {
                int matchType = Tiles[0].type; 
                bool replace = false;
                foreach (Tile tmp in Tiles) 
                {
                    Debug.Log("Matched tile type, coords : " + tmp.type + " (" + tmp.coord[0] + "," + tmp.coord[1] + ")");
                    // Special 4 is what RepAnim leaves after a burst token has been animated once;
                    // matching it again scrolls back to replace an existing bill line instead of
                    // appending one, and the token becomes plain.
                    if (tmp.special == 4) 
                    {
                        replace = true;
                        tmp.special = 0;
                    }
                    if (tmp.type == -1) 
                    {
                        Debug.Log("black money inside delete" + tmp.coord[0] + " " + tmp.coord[1] + " " + matchType);
                    }
                    // Burst tokens (special 1 and 3) keep their type so the special sprite can be
                    // picked from it below; every other matched tile gets a fresh random type.
                    tmp.type = tmp.special == 1 || tmp.special == 3 ? tmp.type : UnityEngine.Random.Range(0, BG.types.Length);
                    Debug.Log("Matched tile new type, coords : " + tmp.type + " (" + tmp.coord[0] + "," + tmp.coord[1] + ")");
                }
                // Gets a piece of text related to the match 
                GetText(matchType, replace);
                // Loops through the list again
                foreach (Tile tmp in Tiles) 
                {
                    if (tmp.type != -1)
                    {
                        Sprite newSpr = null;
                        if (tmp.special == 1) 
                        {
                            newSpr = BG.SpecialTypes[tmp.type]; 
                        }
                        else if (tmp.special == 3)
                        {
                            // Special-3 sprites sit six slots after the special-1 sprites in
                            // SpecialTypes, one per token type, so SpecialTypes needs at least
                            // types.Length + 6 entries.
                            newSpr = BG.SpecialTypes[tmp.type + 6];
                        }
                        else 
                        {
                            newSpr = BG.types[tmp.type];
                        }
                        StartCoroutine(RepAnim(tmp, newSpr, TextColors[matchType]));
                        foreach (int[] neighbor in BG.neighborscoord[tmp.coord[0] + "," + tmp.coord[1]])
                        {
                            Tile n = BG.GetTile(neighbor[0], neighbor[1]);
                            Debug.Log("n.type, coords: " + n.type + " (" + neighbor[0] + "," + neighbor[1] + ")");
                            // Clearing a tile next to black money exposes it: the black tile gets
                            // a random type, and any line that type forms becomes black money in
                            // turn.
                            if (n.type == -1)
                            {
                                n.type = UnityEngine.Random.Range(0, BG.types.Length);
                                n.GetComponent<SpriteRenderer>().sprite = BG.types[n.type];
                                dmExposed += 1;
                                n.GetComponent<SpriteRenderer>().color = Color.white;
                                foreach (Tile c in n.Matches(null))
                                {
                                    dmCreated += 1;
                                    Debug.Log("Bye " + c.type + " " + c.coord[0] + " " + c.coord[1]);
                                    c.type = -1;
                                    StartCoroutine(RepAnim(c, BG.blackm, null));
                                }
                            }
                        }
                    }
                }
            }
        }

        // A second pass runs after all new types are set, so a random refill that forms a line by
        // chance is turned into black money instead of being left as a free match.
        foreach (List<Tile> Tiles in TileListArray) 
        {
            foreach (Tile tmp in Tiles)
            {
                if (tmp.type != -1) 
                {
                    List<Tile> AutomaticMatches = tmp.Matches(null);
                    Debug.Log("Original Matched tile new type, coords : " + tmp.type + " (" + tmp.coord[0] + "," + tmp.coord[1] + ")");
                    
                    // Sets the type to -1. Setting it to null does not work here
                    foreach (Tile tmp_2 in AutomaticMatches) 
                    {
                        dmCreated = dmCreated + 1;
                        Debug.Log("AutoMatched tile type, coords : " + tmp_2.type + " (" + tmp_2.coord[0] + "," + tmp_2.coord[1] + ")");
                        tmp_2.type = -1;
                        StartCoroutine(RepAnim(tmp_2, BG.blackm, null));
                    }
                }
            }
            // Only plain three-tile matches on a swap with no expansion count toward shrinking;
            // SwapAnimation shrinks once regMatches passes 2.
            if (!expanded && Tiles.Count == 3) {
                BG.regMatches += 1;
            }
            // The lists are cleared after use because FirstMatches and SecondMatches are fields
            // that stay on this tile until its next swap.
            Tiles.Clear();
        }
    }

    /// <summary>
    /// matchColor carries the match colour as an HTML string, and null skips the tint. Black-money
    /// flips wait 2 s, or 0.75 s when fast, so the flip starts after the swap animation has
    /// finished.
    /// </summary>
    IEnumerator RepAnim(Tile t, Sprite newSpr, string matchColor, bool fast = false)
    {
        int oldType = t.type;
        // Waits until everything is modifided and displayed before starting the anim
        
        if (newSpr == BG.blackm)
        { 
            if (fast) {
                yield return new WaitForSeconds(.75f);
            }
            else 
            {
                yield return new WaitForSeconds(2);
            }
        }

        var elapsedTime = 0f;
        float waitTime = 2f;
        float startRotation = 0;
        float endRotation = startRotation + 360;
        bool changed = false;
        if (t.special == 2) 
        {
            // The expander fires when its tile is animated, and the flag stops Delete counting
            // this swap toward regMatches, which would shrink the board.
            BG.ExpandBoard();
            t.special = 0;
            expanded = true;
        }
        else if (t.special == 1 || t.special == 3) 
        {
            // Moves 1 to 2 and 3 to 4, marking the burst token as spent so a later match takes the
            // replace path in Delete.
            t.special += 1;
        }
        Color tint;
        // The loop also stops if the sprite becomes null, so the animation never writes to a tile
        // whose sprite has been removed.
        while (elapsedTime < waitTime && t.GetComponent<SpriteRenderer>().sprite != null)
        {
            // Lerp the Color from white to the match colour
            if (matchColor != null && !changed && ColorUtility.TryParseHtmlString(matchColor, out tint)) 
            {
                // The tint runs four times faster than elapsed time, so it reaches full colour
                // after 0.25 s of the 2 s flip.
                t.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, tint, elapsedTime * 4);
            }
            // Create a multiple rotation animation
            float yAxis = Mathf.Lerp( startRotation, endRotation, elapsedTime / waitTime );
            // We want to change the sprite half-way (when its not noticable)
            if (yAxis > 135 && !changed)
            {
                // A tile whose type changed meanwhile (the board refilled or grown, a re-roll)
                // already shows its new sprite.
                if (t.type == oldType)
                    t.GetComponent<SpriteRenderer>().sprite = newSpr;
                t.GetComponent<SpriteRenderer>().color = Color.white;
                changed = true;
            }
            t.transform.eulerAngles = new Vector3(yAxis , 0, 0);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        yield return null;
    }

    IEnumerator Shake(Tile t, Tile n)
    {
        var elapsedTime = 0f;
        float waitTime = 1.5f;

        float startRotation = 0;
        float endRotation = 20;
        // The animation shakes the two icons that are being selected
        // First rotation 
        while (elapsedTime < waitTime / 3)
        {
            // Lerp rotation of the icon from 0 to 20 degrees
            float Angle = Mathf.Lerp( startRotation, endRotation, elapsedTime / (waitTime / 2) );
            t.transform.eulerAngles = new Vector3(0 , 0, Angle);
            n.transform.eulerAngles = new Vector3(0 , 0, Angle);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Second Shake rotation --> goes towards -20 degrees
        while (elapsedTime >= waitTime / 3 && elapsedTime <= waitTime)
        {
            // The second phase restarts from 0 and leans toward -20 in proportion to
            // elapsed/waitTime, so the tiles jump from about +13 to about -7 degrees.
            float Angle = Mathf.Lerp( startRotation, -endRotation, elapsedTime / waitTime );
            t.transform.eulerAngles = new Vector3(0 , 0, Angle);
            n.transform.eulerAngles = new Vector3(0 , 0, Angle);
            elapsedTime += Time.deltaTime;
            yield return null;
        }     
        // Set the shake back to 0
        t.transform.eulerAngles = new Vector3(0 , 0, 0);
        n.transform.eulerAngles = new Vector3(0 , 0, 0);

        // Set the highlight back to white
        t.GetComponent<SpriteRenderer>().color = Color.white;
        n.GetComponent<SpriteRenderer>().color = Color.white;
    }

    // Swap the sprites of the selected token and the previous token swap
    void Swap(Tile prevToken)
    {
        // Set the board variable to the swapped sprite version (matrix)
        var tempToken = BG.boardActual[coord[0], coord[1]];
        BG.boardActual[coord[0], coord[1]] = BG.boardActual[prevToken.coord[0], prevToken.coord[1]];
        BG.boardActual[prevToken.coord[0], prevToken.coord[1]] = tempToken;
        // Also swap the coordinates
        int[] tempCoord = coord;
        coord = prevToken.coord;
        prevToken.coord = tempCoord;
        // Play swap sound
        BG.swap.Play();
        StartCoroutine(SwapAnimation(prevToken));
    }

    IEnumerator SwapAnimation(Tile prevToken)
    {
        expanded = false;
        // Swaps the position of the two tokens
        var tempCurPosition = transform.position;
        var tempPrevPosition = prevToken.transform.position;
        var elapsedTime = 0f;
        float waitTime = 0.9f;
        // For the given waitTime, we swap the positions of the current position and previous position
        while (elapsedTime < waitTime)
        {
            transform.position = Vector3.Lerp(tempCurPosition, tempPrevPosition, elapsedTime / waitTime);
            prevToken.transform.position = Vector3.Lerp(tempPrevPosition, tempCurPosition, elapsedTime / waitTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The half-second pause lets the slide finish visibly before Delete starts replacing the
        // matched tiles.
        yield return new WaitForSeconds(0.5f);
        // Reset colors of both tokens
        GetComponent<SpriteRenderer>().color = Color.white;
        prevToken.GetComponent<SpriteRenderer>().color = Color.white;

        List<Tile>[] TileListArray = new List<Tile>[] {FirstMatches, SecondMatches};

        Delete(TileListArray);
        // Shrinking happens after Delete, so the regMatches count from this swap is already
        // included.
        if (BG.regMatches > 2) {
            BG.ShrinkBoard();
        }

        if (BG.CheckDeadBoard()) 
        {
            BG.RepopulateBoard();
        }


        // Update progress bar
        if (MovesLeft > 0) {
            MovesLeft -= 1;
            PB.UpdateMoves();
            PB.UpdateDM();
        }

        // End scenario
        if (Data.level == 1 && indices[5] > 1 || MovesLeft <= 0 || (Data.level == 2 && (PB.angle > 45 || PB.angle < -45))) {
            MenuController.End();
        }
    }
    /*
    When you make a match in the game, a piece of text from the bill associated with the match appears in the textbox on the lower left
    I made a scroll view animation that shows a single line of text moving from the top of the scroll view (which has a mask) to the bottom
    Once the line of text hits the center of the scroll view (hits the location of interest), the animation is paused on the crazy scroll view
    and the original text segment related to the bill is updated and its color updated to reflect the fact that it has been read. Then the 
    animation continues and the text related to the group is added back at the end of the selection. The exit and entry scroll animations are 
    slightly different because if we were to relaod the text segment at the bottom in the exit, the old text would be shifted up. The futher you read,
    the more characters of text
    */
    IEnumerator KeepScrolling(Boolean scrollDown, int matchType, bool loop)
    {
        float ScrollStep = .008f;
        Canvas.ForceUpdateCanvases();
        //Need to be careful as multiple coroutines are being played optimally
        if (scrollDown)
        {
            // The ScrollRect comoponent isnt capable of returning what the next text element is, so we need to navigate through a loop
            while (SC.verticalNormalizedPosition - ScrollStep > 0) {
                // Move down in increments from 1 to 0
                SC.verticalNormalizedPosition -= ScrollStep;
                if (BT.TextCoord[0] != -1 && BT.TextCoord[1] != -1 && loop) 
                {
                    break;
                }
                yield return null;
            }
            // When not looping, the animation stops here
            if (!loop) {
                yield break;
            }
        }
        else 
        {
            // Scroll to the bottom of the ScrollRect for the next piece of text 
            while (SC.verticalNormalizedPosition + ScrollStep <= 1) {
                SC.verticalNormalizedPosition += ScrollStep;
                if (BT.TextCoord[0] != -1 && BT.TextCoord[1] != -1) 
                {
                    break;
                }
                yield return null;
            }
        }

        // Short wait while scrolling
        yield return new WaitForSeconds(.25f);
        
        // Uses coordinate system stored in btextactual to access the location of the text in btext for editing 
        // If we are at the bottom we need to check whether or not the game already shuffled the board or not
        if (BT.TextCoord[0] == -1 && BT.TextCoord[1] == -1) 
        {
            // Recall coroutine to cycle back down in order to change the indices of the first text elem in the scroll rect
            StartCoroutine(KeepScrolling(!scrollDown, matchType, true));
        }
        else 
        {
            ReplaceText(matchType);
        }
    }
    
    /*
    If there is a potential match, that is, if the selected Token 
    is compatible with the neighbour token 
    then reveal a potential match to the player
    */

    List<Tile> Matches(Tile prevToken) 
    {
        // A null argument means the tile checks itself in place, with no swap assumed. The
        // prevToken == this branches below then test every direction.
        if (prevToken == null)
        {
            prevToken = this;
        }   
        // List that contains all the matching tiles in the row and column after the swap occured (all in one list)
        var result = new HashSet<Tile>(); //I used a hashset set in order to automatically get rid of duplicates

        //We must first verify whether the previous token has a type or not!
        if (prevToken.type == -1) 
        {
            return new List<Tile>(result);
        }

        // Local variables
        int cur_x = coord[0];
        int cur_y = coord[1];
        int prev_x = prevToken.coord[0];
        int prev_y = prevToken.coord[1];
    
        // We want to check the potential match for the two tokens in the horizontal direction
        // Horizontally, we check the token to the left of the previous token and the one two tiles to the left 
        // Need to subtract one since the token we are looking for is on the left

        // In the first two cases we want the previous token to be to the right of the current token (only done without the previous token)
        if (cur_x < prev_x || prevToken == this) 
        {
            if (cur_x - 2 >= 0 && prevToken.type == BG.GetTileType(cur_x - 2, cur_y) && prevToken.type == BG.GetTileType(cur_x - 1, cur_y))
            {
                // There is a match when the tokens are the same type
                result.Add(BG.GetTile(cur_x - 2, cur_y)); // tile 2 spaces away from the selected token
                result.Add(BG.GetTile(cur_x - 1, cur_y)); // tile 1 space away from the selected token
            }
        }

        if (cur_x > prev_x || prevToken == this) 
        {
            if (cur_x + 2 < BG.boardWidth && prevToken.type == BG.GetTileType(cur_x + 2, cur_y) && prevToken.type == BG.GetTileType(cur_x + 1, cur_y))
            {
                result.Add(BG.GetTile(cur_x + 2, cur_y)); // tile 2 spaces away from the selected token
                result.Add(BG.GetTile(cur_x + 1, cur_y)); // tile 1 space away from the selected token
            }
        }

        if (cur_x != prev_x || prevToken == this) 
        {
            if (cur_y > 1 && prevToken.type == BG.GetTileType(cur_x, cur_y - 2) && prevToken.type == BG.GetTileType(cur_x, cur_y - 1))
            {
                // There is a match when the tokens are the same type
                result.Add(BG.GetTile(cur_x, cur_y - 2)); // tile 2 spaces up from the selected token
                result.Add(BG.GetTile(cur_x, cur_y - 1)); // tile 1 space up from the selected token
            }

            if (cur_y + 2 < BG.boardHeight && prevToken.type == BG.GetTileType(cur_x, cur_y + 2) && prevToken.type == BG.GetTileType(cur_x, cur_y + 1))
            {
                result.Add(BG.GetTile(cur_x, cur_y + 2)); // tile 2 spaces down from the selected token
                result.Add(BG.GetTile(cur_x, cur_y + 1)); // tile 1 space down from the selected token
            }
            // For this case we don't care about the direction
            if (cur_y + 1 < BG.boardHeight && cur_y - 1 >= 0 && prevToken.type == BG.GetTileType(cur_x, cur_y + 1) && prevToken.type == BG.GetTileType(cur_x, cur_y - 1))
            {
                result.Add(BG.GetTile(cur_x, cur_y + 1)); // tile 1 space down from the selected token
                result.Add(BG.GetTile(cur_x, cur_y - 1)); // tile 1 space up from the selected token
            }
        }

        if (cur_y < prev_y || prevToken == this) 
        {
            // Now we check the token above the current token and the one two tiles above the selected token... (same as vertical case)
            if (cur_y - 2 >= 0 && prevToken.type == BG.GetTileType(cur_x, cur_y - 2) && prevToken.type == BG.GetTileType(cur_x, cur_y - 1))
            {
                // There is a match when the tokens are the same type
                result.Add(BG.GetTile(cur_x, cur_y - 2)); // tile 2 spaces away from the selected token
                result.Add(BG.GetTile(cur_x, cur_y - 1)); // tile 1 space away from the selected token
            }
        }

        if (cur_y > prev_y || prevToken == this) 
        {
            // Now we check the token below the current token and the one two tiles below the selected token... (same as vertical case)
            if (cur_y + 2 < BG.boardHeight && prevToken.type == BG.GetTileType(cur_x, cur_y + 2) && prevToken.type == BG.GetTileType(cur_x, cur_y + 1))
            {
                // There is a match when the tokens are the same type
                result.Add(BG.GetTile(cur_x, cur_y + 2)); // tile 2 spaces away from the selected token
                result.Add(BG.GetTile(cur_x, cur_y + 1)); // tile 1 space away from the selected token
            }
        }

        if (cur_y != prev_y || prevToken == this) 
        {
            if (cur_x > 1 && prevToken.type == BG.GetTileType(cur_x - 2, cur_y) && prevToken.type == BG.GetTileType(cur_x - 1, cur_y))
            {
                // There is a match when the tokens are the same type
                result.Add(BG.GetTile(cur_x - 2, cur_y)); // tile 2 spaces to the left from the selected token
                result.Add(BG.GetTile(cur_x - 1, cur_y)); // tile 1 space to the left from the selected token
            }

            if (cur_x + 2 < BG.boardWidth && prevToken.type == BG.GetTileType(cur_x + 2, cur_y) && prevToken.type == BG.GetTileType(cur_x + 1, cur_y))
            {
                result.Add(BG.GetTile(cur_x + 2, cur_y)); // tile 2 spaces to the right from the selected token
                result.Add(BG.GetTile(cur_x + 1, cur_y)); // tile 1 space to the right from the selected token
            }

            if (cur_x + 1 < BG.boardWidth && cur_x - 1 >= 0 && prevToken.type == BG.GetTileType(cur_x + 1, cur_y) && prevToken.type == BG.GetTileType(cur_x - 1, cur_y))
            {
                result.Add(BG.GetTile(cur_x + 1, cur_y)); // tile 1 space to the right from the selected token
                result.Add(BG.GetTile(cur_x - 1, cur_y)); // tile 1 space to the left from the selected token
            }
        }

        // If our list of tiles that form the match has more than 1 element, 
        // a match has occured and we add the previous token (already swapped)
        // When the tile is deleted, a new one is put in its place and animated
        if (result.Count > 1) {
            result.Add(prevToken);

            // Special Powers!
            // We have two special powers:
            // A burst that explodes the 4 nearest neigbors of the that tile (cant do infinite chain reaction)
            // An expander that makes the board allows the player to accomplish a match of 5 or more in straight line...

            if (result.Count == 4 && prevToken.special != 2) 
            {
                // If its already a burst token set text back to unread
                if (prevToken.special == 4)
                {
                    // Re-reading is requested by calling GetText with replace set, which also
                    // advances this bill's index.
                    GetText(prevToken.type, true);
                }
                prevToken.special = 1;
            }
            // Five or more tiles, counting prevToken, turn the token into special 3; if it was an
            // expander the board is expanded first, and a token already at special 4 is skipped.
            if (result.Count >= 5 && prevToken.special != 4) 
            {
                // If its already an expander token, then we expand the board and 
                // set it to be an explosion token
                if (prevToken.special == 2) 
                {
                    BG.ExpandBoard();
                }
                prevToken.special = 3;
            }
        }
        return new List<Tile>(result);
    }

    // Replace the highlighted character with an event that occured
    void ReplaceText(int matchType) 
    {
        // Keeps track of how many times a certain type of token is accessed
        int index = Mathf.Min(indices[matchType], dict[matchType].Length - 1);
        // The line to replace
        string oldLine = "<link=" + BT.TextCoord[0] + "," + BT.TextCoord[1] + "><color=" + TextColors[BT.TextCoord[0]] + ">" + 
        dict[BT.TextCoord[0]][BT.TextCoord[1]] + "</color></link>";
        // The replacement text
        string newLine = "<mark=#FFFF904F><link=" + matchType + "," + index + "><color=" + TextColors[matchType] + ">" + 
        dict[matchType][index] + "</color></link></mark>";
        // Do text replacement
        BT.btext.text = BT.btext.text.Replace(oldLine, newLine);
        // Reset variable to not accessed text cell
        BT.SetBlank();
    }


    public void GetText(int matchType, bool replace)
    {
        // Keeps track of how many actual tokens of a given type have been actually involved in the game
        indices[matchType] += 1; 
        // Gets a piece of text from the bill associated with the tile in a sequential fashion 
        if (replace) {
            StartCoroutine(KeepScrolling(true, matchType, true));
        }
        else 
        {
            int index = Mathf.Min(indices[matchType], dict[matchType].Length - 1);
            // Each line is tagged with link "type,index" so the scroll code can find its bill and
            // line again later.
            BT.btext.text += "\n<link=" + matchType + "," + index + "><color=" + TextColors[matchType] + ">" + 
            dict[matchType][index] + "</color></link>";
            StartCoroutine(KeepScrolling(true, matchType, false));
        }
        StartCoroutine(PB.UpdateText());
    }

    /// <summary>
    /// Clears the static game state, which would otherwise carry over between scene loads; the
    /// cached component references are left as they are.
    /// </summary>
    public static void Reset()
    {
        MovesLeft = 25;
        indices = new int[] {-1, -1, -1, -1, -1, -1};
        dmCreated = 0;
        dmExposed = 0;
        dmTaken = 0;
    }


    /// <summary>
    /// Unity creates MonoBehaviours itself, so this constructor runs for each tile and fills in the
    /// bill lookup. The key order fixes which bill each token type reads and which colour from
    /// TextColors it uses.
    /// </summary>
    public Tile()
    {
        coord = new int[2]; // Represents a 2D vector
        // -2 marks a tile whose type has not been assigned; -1 is kept for black money.
        type = -2; // The type is a token that we want to represent the actual sprite chosen 
        dict = new Dictionary<int, string[]>();
        dict.Add(0, NRABill);
        dict.Add(1, CivilRightsBill);
        dict.Add(2, BigPharmaBill);
        dict.Add(3, TechBill);
        dict.Add(4, EcoBill);
        dict.Add(5, OilBill);
    }

}
