/*
 * Wraps LitJson parsing and key lookups so that bad text, a null object or a missing key yields
 * null or 0 instead of an exception.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;

public class JHJsonUtils {
	public JHJsonUtils(){
		
	}
	
	public static JsonData getJson(string str){
		try{
            // NUL characters become spaces before parsing; any parse failure is logged and returns
            // null.
            str = str.Replace('\0', ' ');
			JsonData re = JsonMapper.ToObject (str);
			return re;
		}catch{
			Debug.Log("json异常："+str);
			return null;
		}
	}

    public static JsonData optionJson(JsonData sjd, string key)
    {
        if (sjd == null) {
            return null;
        }
        if (sjd.GetJsonType() == JsonType.None) 
        { return null; }

        //数据绑定了JsonData里面的Key值，单独的key里面出现key就出现状况
        IDictionary idTest = (IDictionary)sjd;
        // Null, an empty object and a missing key all give null.
        if (idTest == null || idTest.Count<1 || !idTest.Contains(key))
        {
            return null;
        }
        return sjd[key];
    }

    /// <summary>
    /// Returns 0 for a null or empty object, a missing key or a null value; otherwise the value
    /// must parse as an int.
    /// </summary>
    public static int optionInt(JsonData sjd, string key)
    {
        if (sjd == null || sjd.Count<1)
        {
            return 0;
        }
        IDictionary idTest = (IDictionary)sjd;
        if (idTest == null || !idTest.Contains(key))
        {
            return 0;
        }

        if (idTest[key]==null)
        {
            return 0;
        }
        return int.Parse(sjd[key].ToString());
    }

    /// <summary>
    /// Follows the same rules as optionInt, but returns null where that returns 0.
    /// </summary>
    public static string optionString(JsonData sjd, string key)
    {
        if (sjd == null || sjd.Count < 1)
        {
            return null;
        }
        IDictionary idTest = (IDictionary)sjd;
        if (idTest == null || !idTest.Contains(key))
        {
            return null;
        }

        if (sjd[key] == null)
        {
            return null;
        }
        return sjd[key].ToString();
    }


}
