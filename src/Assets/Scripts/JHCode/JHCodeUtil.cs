/*
 * Provides Rijndael CBC string encryption with PKCS7 padding and a fixed IV, returning Base64,
 * plus the matching decryption and an MD5 hex digest. Encrypt and Decrypt must be given the same
 * key, and its UTF-8 bytes serve directly as the cipher key.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;


public class JHCodeUtil
{
    /// <summary>
    /// 内部加密向量 16字节
    /// </summary>
    private static string iv = "1567864564688787";

    public static string Encrypt(string toEncrypt, string key)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes(key);
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(iv);
        byte[] inputArray = Encoding.UTF8.GetBytes(toEncrypt);
        RijndaelManaged rDel = new RijndaelManaged();

        // The key's UTF-8 length must be a valid Rijndael key size, such as 16, 24 or 32 bytes, or
        // assigning Key throws.
        rDel.Key = keyArray;
        rDel.IV = toEncryptArray;
        rDel.Mode = System.Security.Cryptography.CipherMode.CBC;
        rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        
        byte[] inputByteArray = cTransform.TransformFinalBlock(inputArray, 0, inputArray.Length);

        return Convert.ToBase64String(inputByteArray, 0, inputByteArray.Length);
    }

    public static string Decrypt(string toDecrypt, string key)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes(key);
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(iv);
        // Input must be Base64 produced by Encrypt with the same key; otherwise the decoding or
        // the padding removal can throw.
        byte[] inputArray = Convert.FromBase64String(toDecrypt);
        RijndaelManaged rDel = new RijndaelManaged();

        rDel.Key = keyArray;
        rDel.IV = toEncryptArray;
        rDel.Mode = System.Security.Cryptography.CipherMode.CBC;
        rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(inputArray, 0, inputArray.Length);
        return Encoding.UTF8.GetString(resultArray);
    }

    public static string MD5(string password)
    {
        byte[] hashedDataBytes;
        // Bytes come from Encoding.Default rather than UTF-8 as in HtppUtil.md5, so the two hashes
        // agree only where both encodings give the same bytes.
        byte[] plainTextBytes = System.Text.Encoding.Default.GetBytes(password);
        try
        {
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();

            hashedDataBytes = md5Hasher.ComputeHash(plainTextBytes);
            string hex = "";
            foreach (var item in hashedDataBytes)
            {
                if (item < 16)
                { hex = hex + "0" + item.ToString("x"); }
                else
                {
                    hex = hex + item.ToString("x");
                }
            }

            return hex;
        }
        catch (Exception)
        {
            Debug.Log("MD5加密错误");
            // On any failure it logs and returns "0" instead of a digest.
            return "0";
        }
    }
}
