/*
 * Settings panel logic that stores window mode, screen size and sound in PlayerPrefs and applies
 * them, and that sends gift-code and logout requests. On the Windows player, init loads the saved
 * screen index and full-screen flag, applies them through setPxOfFull and refreshes the labels.
 * toggleIsFull and setPx change the fields and prefs, then call setPxOfFull again. On other
 * platforms the screen actions only hide the size panel and show a message. The gift-code exchange
 * is asynchronous: exchangeCdKey posts an encrypted form and exchangeCdKey_resultHandler handles
 * the reply.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class JhSetting : MonoBehaviour
{
    public UIUtilManager UM;

    public Text audioText;
    public Text isFullTxt;

    /// <summary>
    /// 0 means windowed and 1 means full screen; the value is mirrored in the isFull pref.
    /// </summary>
    public int isFull;
    /// <summary>
    /// Index into the four windowed sizes in setPxOfFull, 0 to 3, mirrored in the screenIndex pref.
    /// </summary>
    public int currentSceenIndex;

    public GameObject setScreenGm;

    public InputField cdInputTxt;

    public void init()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {


            // On first run the defaults apply: index 1 (1024x576) and windowed.
            currentSceenIndex = PlayerPrefs.GetInt("screenIndex", 1);

            isFull = PlayerPrefs.GetInt("isFull", 0);

            setPxOfFull();

            isFull = PlayerPrefs.GetInt("isFull");
            if (isFull == 0)
            {
                isFullTxt.text = " 是否全屏:╳";
            }
            else
            {
                isFullTxt.text = "是否全屏:√";
            }
        }

        if (AppSetting.AUDIO_IS_OPEN == 0)
        {
            audioText.text = "声音：关";
        }
        else
        {
            audioText.text = "声音：开";
        }
    }

    public void toggleIsFull()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (isFull == 0)
            {
                isFullTxt.text = "是否全屏:√";
                isFull = 1;
                PlayerPrefs.SetInt("isFull", 1);
                // Entering full screen also saves index 0, the 1366x768 entry, as the stored size.
                PlayerPrefs.SetInt("screenIndex", 0);
            }
            else
            {
                isFullTxt.text = " 是否全屏:╳";
                isFull = 0;
                PlayerPrefs.SetInt("isFull", 0);
            }

            setPxOfFull();
        }
        else
        {
            setScreenGm.SetActive(false);
            Debug.Log(RuntimePlatform.WindowsPlayer);
            UM.messageRect.showMessage("该设置只有在Windows上有效果");
        }

    }

    public void setPx(int index)
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            PlayerPrefs.SetInt("screenIndex", index);
            currentSceenIndex = index;
            // Any index other than 0 forces windowed mode. Index 0 leaves isFull as it was, so
            // picking it while in full screen stays in full screen.
            if (currentSceenIndex > 0)
            {
                isFull = 0;
                PlayerPrefs.SetInt("isFull", 0);
            }
            setPxOfFull();
        }
        else
        {
            setScreenGm.SetActive(false);
            UM.messageRect.showMessage("该设置只有在Windows上有效果");
        }

    }


    public void setPxOfFull()
    {
        // The size picker is hidden on every call, whatever the platform.
        setScreenGm.SetActive(false);

        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Full screen always uses 1366x768 and ignores the index.
            if (isFull == 1)
            {
                Screen.SetResolution(1366, 768, true);
                return;

            }
            // Indices outside 0 to 3 match no case and leave the resolution unchanged.
            switch (currentSceenIndex)
            {
                case 0:
                    Screen.SetResolution(1366, 768, false);
                    break;
                case 1:
                    Screen.SetResolution(1024, 576, false);
                    break;
                case 2:
                    Screen.SetResolution(820, 461, false);
                    break;
                case 3:
                    Screen.SetResolution(640, 360, false);
                    break;


            }

        }
        else
        {
            UM.messageRect.showMessage("该设置只有在Windows上有效果");
        }
    }

    public void toggleAudio()
    {
        if (AppSetting.AUDIO_IS_OPEN == 0)
        {
            audioText.text = "声音：开";
            AppSetting.AUDIO_IS_OPEN = 1;

            // The canAudio pref stores the choice, and the effect and background sources are
            // switched together.
            PlayerPrefs.SetInt("canAudio", 1);
            UM.audioSource.enabled = true;
            UM.bgAudioSource.enabled = true;

        }
        else
        {
            audioText.text = "声音：关";
            AppSetting.AUDIO_IS_OPEN = 0;

            PlayerPrefs.SetInt("canAudio", 0);
            UM.audioSource.enabled = false;
            UM.bgAudioSource.enabled = false;

        }
    }

    public void exchangeCdKey()
    {
        // Only trimmed codes of 2 to 49 characters are sent, so a single letter is rejected before
        // any request.
        if (cdInputTxt.text.Trim().Length < 2 || cdInputTxt.text.Trim().Length >= 50)
        {
            UM.messageRect.showMessage("请输入正确的礼包码");
            return;
        }

        AppGlobal.UM.loding.showLoding();
        HtppUtil httUtil = new HtppUtil();
        WWWForm wWWForm=new WWWForm();
        wWWForm.AddField("cdKey",JHCodeUtil.Encrypt(cdInputTxt.text.Trim(),AppGlobal.MMKey));
        wWWForm.AddField("mainIp",JHCodeUtil.Encrypt(AppGlobal.MAIN_SERVER_IP,AppGlobal.MMKey));
        // The handler is attached before post so the reply has a receiver.
        httUtil.resultHandler += exchangeCdKey_resultHandler;
        httUtil.post(AppGlobal.SERVER_IP + ServerAction.exchangeCdKey, wWWForm);

    }

    void exchangeCdKey_resultHandler(WWW www, JsonData jd)
    {
        // The loading overlay is closed first so it goes away on every outcome.
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // Any state other than "1" is a refusal, and its msg text is shown. On success the
        // rewarded items under wps are displayed and the input is cleared.
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        cdInputTxt.text = string.Empty;
    }

    public void loginOut()
    {
        // Logout runs only when the confirm button is pressed; the cancel action is null.
        AppGlobal.UM.dialogisOK.openDialog("确定注销账/切换号?", "确定", "放弃", loginOutOk, null);
    }

    void loginOutOk()
    {
        JhSDKUtils.loginOut();
    }

    public void openSubmit()
    {
        SubmitJY submitDy = GameObject.Instantiate(Resources.Load<SubmitJY>("dialog/submitJY"));
        // Passing false for worldPositionStays keeps the dialog's own layout under the new parent.
        submitDy.transform.SetParent(transform.parent, false);
    }
}
