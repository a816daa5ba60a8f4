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
            if (i == 1)
            {
                this.scrollText.text += "\n";
            }
        }
    }

    public void addMeg(string nickName, string contentTxt)
    {
        string text = contentTxt.Split(new char[]
        {
            '\n'
        })[0];
        int num = Mathf.Min(text.Length, 10);
        string[] array = contentTxt.Split(new char[]
        {
            '¤'
        });
        if (array.Length > 2)
        {
            text = "<color=#00F4FFFF>" + nickName + "</color>:" + array[2];
        }
        else if (text.Length < 10)
        {
            text = "<color=#00F4FFFF>" + nickName + "</color>:" + text.Substring(0, num);
        }
        else
        {
            text = "<color=#00F4FFFF>" + nickName + "</color>:" + text.Substring(0, num) + "...";
        }
        this.itemList.Add(text);
        if (this.itemList.Count > 2)
        {
            this.itemList.RemoveAt(0);
        }
    }
}
