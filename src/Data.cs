/*
 * Holds game-wide progress in static fields, so values survive scene loads; win stays -1 until a
 * level is won, then holds the score.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class Data : MonoBehaviour {
        public static int win = -1;
        public static int level = 0;
        /// <summary>
        /// goals and starters are both indexed by level, so each needs an entry for levels 0 to 2.
        /// </summary>
        public static string[] goals = {"Make 6 Matches of Eco","Make 6 Matches of Civil with no more than 2 Oil Matches","Make 6 Matches of Eco with progress bar tilted less than 45 deg"}; 
        public static string[] starters = {
            "Work towards creating a greener economy in 25 months.\nRecyclable material production should increase by 10%."
            ,"Increase our commitment to civil liberties while limiting our dependence on fossil fuels.\nIncrease funding for public schools by $1 billion."
            ,"Assist diverse causes while commiting fully to sustainable future.\n$2000 stimulus check is allotted to every resident."
        };
        public static string finalBill = "";
} 
