using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class EndText : MonoBehaviour
{
    public TextMeshProUGUI message;
    Text ButtonText;
    // Start is called before the first frame update
    void Start()
    {
        ButtonText = GameObject.Find("EndButtonText").GetComponent<Text>();
        message = GetComponent<TextMeshProUGUI>();
        // Data.level was already advanced on a win, so 3 here means the third term is done.
        if(Data.win > -1){
            if(Data.level < 3) {
                message.text += "\n \n You won your seat!\n Score: " + Data.win + "\n GO to https://game.example/play-now.html";
                ButtonText.text = "Next";
                // Clears the score so a later loss is not shown as a win.
                Data.win = -1; // PRevent accidental increment
            }
            else {
                GameObject.Find("RestartButton").SetActive(false);
                message.text = "You have served well for 3 terms! " +
                "\nYou can retire knowing you are a hero!";
                // Play from the menu then starts a new career at the first term.
                Data.level = 0;
                Data.win = -1;
            }
        } else {
            message.text += "\n \n Try again next election!";
            ButtonText.text = "Restart";
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
