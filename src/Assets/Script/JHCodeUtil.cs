/*
 * Encrypts and decrypts text with AES-128 (Rijndael in CBC mode with PKCS7 padding) and carries it
 * as Base64. Both methods always use the iv constant as the IV. When no key is passed, they use it
 * as the key too. A key's UTF-8 bytes must be 16, 24 or 32 long, or setting Key throws. MD5 gives
 * a lowercase hex digest of the input's Encoding.Default bytes, or "0" if hashing throws.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// 登录的加密外形
/// </summary>
public class JHCodeUtil
{
    public JHCodeUtil()
    {
    }


    private const string iv = "PLACEHOLDER_IV16";

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="toEncrypt"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string Encrypt(string toEncrypt, string key = iv)
    {
        var _Key = Encoding.UTF8.GetBytes(key);// 密钥  
        var _IV = Encoding.UTF8.GetBytes(iv);
        var toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rm = new RijndaelManaged
        {
            Key = _Key,
            IV = _IV,
            Mode = CipherMode.CBC,
            Padding = PaddingMode.PKCS7
        };

        var cTransform = rm.CreateEncryptor();

        var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Convert.ToBase64String(resultArray, 0, resultArray.Length);

    }

    public static string Decrypt(string toDecrypt, string key = iv)
    {
        var _Key = Encoding.UTF8.GetBytes(key);
        var _IV = Encoding.UTF8.GetBytes(iv);

        // Input that is not valid Base64 throws a FormatException, which is not caught here.
        var toEncryptArray = Convert.FromBase64String(toDecrypt);

        RijndaelManaged rm = new RijndaelManaged
        {
            Key = _Key,
            IV = _IV,
            Mode = CipherMode.CBC,
            Padding = PaddingMode.PKCS7
        };

        var cTransform = rm.CreateDecryptor();

        var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        string s = Encoding.UTF8.GetString(resultArray);
        // NUL characters are removed from the decrypted text.
        s = s.Replace("\0", string.Empty);

        return s;
    }
    public static string MD5(string password)
    {
        // Encoding.Default depends on the platform, so for non-ASCII input this digest can differ
        // from HttpUtil.md5, which hashes UTF-8 bytes.
        byte[] textBytes = System.Text.Encoding.Default.GetBytes(password);
        try
        {
            System.Security.Cryptography.MD5CryptoServiceProvider cryptHandler;
            cryptHandler = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] hash = cryptHandler.ComputeHash(textBytes);
            string ret = "";
            foreach (byte a in hash)
            {
                // Bytes below 16 get a leading zero, so the digest is always 32 characters.
                if (a < 16)
                    ret += "0" + a.ToString("x");
                else
                    ret += a.ToString("x");
            }
            return ret;
        }
        catch
        {
            Debug.Log("MD5加密错误");
            return "0";
        }
    }
}
