/*
 * Stores objects as encrypted JSON text and reads them back, either from a file path or from a
 * Unity Resources text asset. SetData serializes to JSON, encrypts with Rijndael, Base64-encodes
 * the result and writes it to a new file. The two Get methods run the same steps in reverse: read
 * the text, decrypt it, then deserialize it into the requested type. All of them use the same key
 * string, so any change to it must be made in every call.
 */
using Newtonsoft.Json;

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class IOHelper
{
    public static void SetData(string fileName, object pObject)
    {
        // An existing file is never overwritten; the call logs and returns without writing
        // anything.
        if (File.Exists(fileName))
        {
            MyDebug.LogYellow("File exit:" + fileName);
            return;
        }
        string text = SerializeObject(pObject);
        text = RijndaelEncrypt(text, "YOUR_32_CHARACTER_ENCRYPTION_KEY");
        StreamWriter streamWriter = File.CreateText(fileName);
        streamWriter.Write(text);
        streamWriter.Close();
    }

    public static object GetDataFromResources(string path, Type pType)
    {
        // The asset text must be Base64 produced by RijndaelEncrypt with the same key.
        // Resources.Load returns null for a missing path, so the text access then throws a
        // NullReferenceException.
        string text = ((UnityEngine.TextAsset)UnityEngine.Resources.Load(path)).text;
        text = RijndaelDecrypt(text, "YOUR_32_CHARACTER_ENCRYPTION_KEY");
        return DeserializeObject(text, pType);
    }

    public static object GetDataFromDataPath(string fileName, Type pType)
    {
        if (!File.Exists(fileName))
        {
            MyDebug.LogYellow("File does not exit:" + fileName);
            // A missing file yields null rather than an exception, so callers must check the
            // result before casting it.
            return null;
        }
        StreamReader streamReader = File.OpenText(fileName);
        string text = streamReader.ReadToEnd();
        streamReader.Close();
        text = RijndaelDecrypt(text, "YOUR_32_CHARACTER_ENCRYPTION_KEY");
        return DeserializeObject(text, pType);
    }

    private static string RijndaelEncrypt(string pString, string pKey)
    {
        byte[] bytes = UTF8Encoding.UTF8.GetBytes(pKey);
        byte[] bytes2 = UTF8Encoding.UTF8.GetBytes(pString);
        // The key is the UTF-8 bytes of the key string, so it must encode to a length Rijndael
        // accepts (16, 24 or 32 bytes). ECB mode takes no IV, so the key alone is enough to
        // decrypt.
        RijndaelManaged rijndaelManaged = new RijndaelManaged
        {
            Key = bytes,
            Mode = CipherMode.ECB,
            Padding = PaddingMode.PKCS7
        };
        ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor();
        // PKCS7 pads the data up to the next 16-byte block. For example, 20 bytes of JSON become
        // 32 bytes of ciphertext, which is 44 Base64 characters.
        byte[] inArray = cryptoTransform.TransformFinalBlock(bytes2, 0, bytes2.Length);
        return Convert.ToBase64String(inArray, 0, inArray.Length);
    }

    private static string RijndaelDecrypt(string pString, string pKey)
    {
        byte[] bytes = UTF8Encoding.UTF8.GetBytes(pKey);
        // Input that is not valid Base64 throws a FormatException here, before any decryption
        // happens.
        byte[] bytes2 = Convert.FromBase64String(pString);
        RijndaelManaged rijndaelManaged = new RijndaelManaged
        {
            Key = bytes,
            Mode = CipherMode.ECB,
            Padding = PaddingMode.PKCS7
        };
        ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor();
        byte[] bytes3 = cryptoTransform.TransformFinalBlock(bytes2, 0, bytes2.Length);
        return UTF8Encoding.UTF8.GetString(bytes3);
    }

    private static string SerializeObject(object pObject)
    {
        return JsonConvert.SerializeObject(pObject);
    }

    private static object DeserializeObject(string pString, Type pType)
    {
        return JsonConvert.DeserializeObject(pString, pType);
    }
}
