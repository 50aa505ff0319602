// Stands in for Unity's TextMeshPro package, which can't be had here: a text with <link=ID> tags,
// laid out plainly, one text line per unit down from the top.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";

        public TMP_TextInfo textInfo {
            get {
                var links = Regex.Matches(text, "<link=([^>]*)>").Select(m => new TMP_LinkInfo(m.Groups[1].Value));
                return new TMP_TextInfo { linkInfo = links.ToArray() };
            }
        }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public struct TMP_LinkInfo
    {
        string id;
        public TMP_LinkInfo(string id) { this.id = id; }
        public string GetLinkID() { return id; }
    }

    public static class TMP_TextUtilities
    {
        // The index of the link on the line at that position, -1 where there is none.
        public static int FindIntersectingLink(TextMeshProUGUI text, Vector3 position, Camera camera) {
            var lines = text.text.Split('\n');
            int line = (int)Math.Round(-position.y);
            if (line < 0 || line >= lines.Length || !lines[line].Contains("<link="))
                return -1;
            return lines.Take(line).Sum(l => Regex.Matches(l, "<link=").Count);
        }
    }
}
