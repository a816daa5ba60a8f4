/*
 * Creates one button per server, then preselects the last-used server, or the first button, by
 * invoking its click. That click records the choice, sets the server address and switches to the
 * login window.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class SelectServer : MonoBehaviour
{
    public GameObject bt;
    public UIUtilManager UM;
    public Transform selectRect;
    public GameObject loginGm;
    public UnityEngine.UI.Text serverTxt;

    [HideInInspector]
    public Transform needFirstGm;

    void Start()
    {

    }

    public void initServer(JsonData jd, AudioClip loadingAudioUp)
    {
        GameObject so;
        string oldServerId = PlayerPrefs.GetString("oldServer", "-1");
        bool hadOldServer = false;
        // Iterating from the end puts the last server of jd first among selectRect's children.
        for (int i = jd.Count - 1; i >= 0; i--)
        {
            JsonData data = jd[i];
            so = addServer(data["id"].ToString(), data["name"].ToString(), data["ip"].ToString(), loadingAudioUp);
            if (oldServerId == data["id"].ToString())
            {
                needFirstGm = so.transform;
                hadOldServer = true;
            }
        }
        // With no saved match, the first child is chosen, which is the last server in jd.
        if (!hadOldServer && selectRect.childCount > 0)
        {
            needFirstGm = selectRect.GetChild(0);
        }

        if (needFirstGm != null)
        {
            // Invoking the click runs the same path as a player's tap, so this screen hides and
            // the login window opens at once.
            needFirstGm.GetComponent<Button>().onClick.Invoke();
            needFirstGm.SetAsFirstSibling();

        }
    }

    GameObject addServer(string id, string name, string ip, AudioClip loadingAudio)
    {
        GameObject go = Instantiate<GameObject>(bt);
        go.transform.SetParent(selectRect, false);
        Text t = go.transform.Find("Text").GetComponent<Text>();
        // The label is id-name, so id 3 and name S give 3-S.
        t.text = id + "-" + name;
        go.GetComponent<Button>().onClick.AddListener(() =>
        {
            PlayerPrefs.SetString("oldServer", id);
            UM.playAudio(loadingAudio);
            clickListen(id, name, ip);
        });
        return go;
    }

    void clickListen(string id, string name, string ip)
    {
        serverTxt.text = name;
        AppGlobal.SERVER_IP = ip;
        UM.setActiveForAnim(loginGm, true, 0);
        UM.setActiveForAnim(gameObject, false, 0);

        AppGlobal.serverId = id;
        AppGlobal.serverName = name;
    }
}
