/*
 * Keeps a two-line preview of recent chat. addMeg stores shortened, coloured lines and keeps at
 * most two, and reloadMsg redraws them newest first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollDialog : MonoBehaviour
{
    [HideInInspector]
    public List<string> itemList = new List<string>();
    public Text scrollText;

    public void reloadMsg()
    {
        this.scrollText.text = string.Empty;
        for (int i = this.itemList.Count - 1; i >= 0; i--)
        {
            this.scrollText.text += this.itemList[i];
            // A newline separates the two entries.
            if (i == 1)
            {
                this.scrollText.text += "\n";
            }
        }
    }

    /// <summary>
    /// Takes the first line of the text, cut to 10 characters with "..." added from length 10 up,
    /// so "hello world" gives "hello worl...". A link shows its name field, parts[2], instead.
    /// </summary>
    public void addMeg(string nickName, string contentTxt)
    {
        string line = contentTxt.Split(new char[]
        {
            '\n'
        })[0];
        int shownLength = Mathf.Min(line.Length, 10);
        string[] parts = contentTxt.Split(new char[]
        {
            '¤'
        });
        if (parts.Length > 2)
        {
            line = "<color=#00F4FFFF>" + nickName + "</color>:" + parts[2];
        }
        else if (line.Length < 10)
        {
            line = "<color=#00F4FFFF>" + nickName + "</color>:" + line.Substring(0, shownLength);
        }
        else
        {
            line = "<color=#00F4FFFF>" + nickName + "</color>:" + line.Substring(0, shownLength) + "...";
        }
        this.itemList.Add(line);
        if (this.itemList.Count > 2)
        {
            this.itemList.RemoveAt(0);
        }
    }
}
