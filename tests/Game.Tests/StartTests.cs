/*
 * Smoke tests of the startup path. After Game.Start, the loading overlay toggles its GameObject.
 * JHCodeUtil restores a string when the same key is used both ways. JHJsonUtils reads values from
 * parsed answers and gives null for a missing key.
 */
using LitJson;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingShowsAndClosesThroughTheGamesOwnLodingUtil()
    {
        Game.Start();
        LodingUtil loding = AppGlobal.UM.loding;
        loding.showLoding();
        Assert.True(loding.gameObject.activeSelf);
        loding.closeLoding();
        Assert.False(loding.gameObject.activeSelf);
    }

    [Fact]
    public void EncryptedFieldsDecryptWithTheSameKey()
    {
        string c = JHCodeUtil.Encrypt("进化岛 user", "0123456789abcdef");
        Assert.NotEqual("进化岛 user", c);
        Assert.Equal("进化岛 user", JHCodeUtil.Decrypt(c, "0123456789abcdef"));
    }

    [Fact]
    public void JsonUtilsReadAParsedAnswerAndItsMissingKeys()
    {
        JsonData jd = JHJsonUtils.getJson("{\"state\":\"1\",\"n\":5,\"list\":[{\"a\":\"x\"}]}");
        Assert.Equal(5, JHJsonUtils.optionInt(jd, "n"));
        Assert.Null(JHJsonUtils.optionJson(jd, "missing"));
        Assert.Equal("x", jd["list"][0]["a"].ToString());
        // Text that is not JSON, such as an HTML page, yields null rather than throwing.
        Assert.Null(JHJsonUtils.getJson("<html>"));
    }
}
