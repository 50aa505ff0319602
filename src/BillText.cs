/*
 * Shows the current level's bill text and turns left clicks on its TextMeshPro links into a
 * coordinate pair. Link ids are read as comma-separated integers into TextCoord, which holds
 * {-1,-1} until a link is hit and again after SetBlank.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class BillText : MonoBehaviour, IPointerClickHandler {
    static readonly int[] blank = { -1, -1 };
    public TextMeshProUGUI btext;
    public int[] TextCoord;
    // Start is called before the first frame update
    void Start() {
        TextCoord = blank;
        btext = GetComponent<TextMeshProUGUI>();
        btext.text = "<color=white>Bill\n" + Data.starters[Data.level] + "</color>";
   }

    // Update is called once per frame
    void Update() {
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Left) {
            // FindIntersectingLink returns -1 when the pointer is over no link, so a miss leaves
            // TextCoord unchanged.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(btext, Input.mousePosition, Camera.main);
            if (linkIndex > -1) {
                var linkInfo = btext.textInfo.linkInfo[linkIndex];
                var linkId = linkInfo.GetLinkID();
                this.TextCoord = Array.ConvertAll(linkId.Split(','), int.Parse);
            }
        }
    }

    public void SetBlank() {
        this.TextCoord = blank;
    }
}
