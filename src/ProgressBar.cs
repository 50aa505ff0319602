/*
 * Drives the play-screen HUD: tilts this object by the balance between category counts from
 * Tile.indices, shows moves and the dmExposed/dmCreated tally, and checks each level's goal. Start
 * calls UpdateMoves before UpdateDM because UpdateMoves replaces Moves.text and UpdateDM appends
 * to it. When a goal is met, UpdateMoves scores the win, saves the bill text and loads the End
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class ProgressBar : MonoBehaviour
{
    public float angle;
    private float multiplier = 1.12f;
    public TextMeshProUGUI Moves;
    public TextMeshProUGUI GoodLobby;
    public TextMeshProUGUI BadLobby;
    public TextMeshProUGUI Goal;
    public TextMeshProUGUI SM; //SwitchMaterial
    private int SMCount = 0; // The number of times this has been used
    public static BillText BT;
    void Start()
    {
        StartCoroutine(UpdateText());
        UpdateMoves();
        UpdateDM();
        UpdateSM();
        Goal.text = "Goal: " + Data.goals[Data.level];
        // Unity's null check is true for a destroyed object, so the lookup repeats after a scene
        // reload.
        if(BT == null) BT = GameObject.Find("BillText").GetComponent<BillText>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator UpdateText()
    {
        int g = GetIndex(1) + GetIndex(4);
        int b = GetIndex(0) + GetIndex(2) + GetIndex(3) + GetIndex(5);
        GoodLobby.text = "<color=" + Tile.TextColors[1] + ">"+ GetIndex(1)+ "</color>"
        + "    " + "<color=" + Tile.TextColors[4] + ">"+ GetIndex(4)+ "</color>    :";
        BadLobby.text = " <color=" + Tile.TextColors[0] + ">"+ GetIndex(0)+ "</color>"
        + "    " + "<color=" + Tile.TextColors[2] + ">"+ GetIndex(2)+ "</color>"
        + "    " + "<color=" + Tile.TextColors[3] + ">"+ GetIndex(3)+ "</color>"
        + "     " + "<color=" + Tile.TextColors[5] + ">"+ GetIndex(5)+ "</color>";

        float elapsedTime = 0;
        float waitTime = 2f;
        float rescale = Mathf.Max(1, b+g);
        float balance = (g - b)/rescale;
        float tempAngle = this.angle;
        while (elapsedTime < waitTime) {
            // With g=3 and b=1, rescale is 4 and balance 0.5, so the target is asin(0.5)=30
            // degrees times 4/15, an 8 degree tilt, reached by lerping from the previous angle
            // over 2 seconds.
            this.angle = Mathf.Lerp(tempAngle, Mathf.Asin(balance)*Mathf.Rad2Deg*rescale/15, (elapsedTime / waitTime));
            this.transform.eulerAngles = new Vector3(0f, 0f, this.angle);
            elapsedTime += Time.deltaTime; 
            yield return null; 
        }
    }

    public int GetIndex(int category)
    {
        return Tile.indices[category]+1;
    }

    public void UpdateMoves(){
        SMCount = 0;
        Moves.text = "" + Tile.MovesLeft;
        if(Data.level == 0 && GetIndex(4) == 6 // Can use eco
        || Data.level == 1 && GetIndex(1) == 6 && GetIndex(5) < 3 // More civl then oil
        || Data.level == 2 && GetIndex(4) == 6 && angle < 45 && angle > -45){ // Eco and bar centered
            // The base is 150 per move left, e.g. 5 moves give 750, plus a bonus from dmExposed
            // over dmCreated scaled down by the capped penalty.
            Data.win = (int) ((Tile.MovesLeft * 150)
             + ((Tile.dmExposed*3) / (Mathf.Max(Tile.dmCreated, 1)))*5*(1-Mathf.Min(Tile.dmTaken*multiplier, 40)/100));
            Goal.text += "\n \nGoal Achieved";
            Data.finalBill = BT.btext.text;
            MenuController.End();
            // LoadScene applies after this frame, so the new level is set before the End scene
            // reads Data.level.
            Data.level++;
        }
    }

    public void UpdateDM(){
        int dmc = Mathf.Max(Tile.dmCreated, 1);
        Moves.text += "<color=green>\n" 
        + Tile.dmExposed + "/" + Tile.dmCreated + "$\n" 
        + Tile.dmExposed*100/dmc + "%</color>";
    }

    public void UpdateSM(){
        if (SMCount>0) // Is not first time
            multiplier *= multiplier;
        SMCount++;
        SM.text = "-" + System.Math.Round(Mathf.Min(Tile.dmTaken*multiplier, 40),2) + "%";
    }
}
