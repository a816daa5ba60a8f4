/*
 * Keeps process-wide static state: server addresses, session and login keys, the selected server
 * and user, and the UIUtilManager instance.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using System;

public class AppGlobal
{

	/// <summary>
	/// Environment variables override the built-in defaults, once, when the class is first used.
	/// </summary>
	public static readonly string MAIN_SERVER_IP = System.Environment.GetEnvironmentVariable("JH_MAIN_SERVER_IP") ?? "http://mainjh.game-server.example/mainjh/";
	public static readonly string pakage = "com.example.jh";
	public static string COOKIE = string.Empty;

	public static string MMKey = string.Empty;
	public static string TokenKey = string.Empty;
	public static string Single;
	public static string USER_ID = "0";
	public static string RegAndLoginKey = System.Environment.GetEnvironmentVariable("JH_REG_LOGIN_KEY") ?? "YOUR_REG_LOGIN_KEY";
	public static int key = 1;
	/// <summary>
	/// "-1" together with the name "未选择" marks the state where no server has been chosen yet.
	/// </summary>
	public static string serverId = "-1";
	public static string serverName = "未选择";
	public static string SERVER_IP;
	public static string ErrorInfo;
	public static string duiWuType = string.Empty;


	/// <summary>
	/// UIUtilManager.Awake sets this, so it is null until that has run.
	/// </summary>
	public static UIUtilManager UM;
	public static string usCtime;
	public static string loginTime;
}
