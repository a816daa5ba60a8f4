/*
 * Builds the login entry screen from static data that must be filled before Start: serversJd
 * becomes the server list and notices feeds the announcement panel, then the login music plays.
 * playLodingAudio plays the up or the down loading clip.
 */
using UnityEngine;
using LitJson;

public class LoginInit : MonoBehaviour
{

    public static JsonData serversJd;
    /// <summary>
    /// 公告
    /// </summary>
    public static JsonData notices;

    public GongGao GG;
    public GameObject firstSelectRole;

    public AudioClip loadingAudioDown;
    public AudioClip loadingAudioUp;

    public SelectServer serverRect;

    public UIUtilManager UM;

    void Start()
    {
        init();
        UM.playBackMusic(UM.audioManager.bg_login, 1);
    }

    public void init()
    {
        serverRect.initServer(serversJd, loadingAudioUp);
        showGG();
    }

    public void playLodingAudio(bool isUp)
    {
        AudioClip a = loadingAudioDown;
        if (isUp)
        {
            a = loadingAudioUp;
        }
        UM.playAudio(a);
    }

    public void showGG()
    {
        GG.initNotice(notices, this);
    }
}
