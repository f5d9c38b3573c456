// Stand-in for Easy Save 3: each file is one JSON object of key to value under
// Application.persistentDataPath; calls without a file use one default file. ES3Settings with
// AES encrypts the whole file with a key derived from the password.
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES3Settings
{
    public ES3.EncryptionType encryptionType;
    public string encryptionPassword;

    public ES3Settings(ES3.EncryptionType encryptionType, string encryptionPassword)
    {
        this.encryptionType = encryptionType;
        this.encryptionPassword = encryptionPassword;
    }
}

public static class ES3
{
    public enum EncryptionType { None, AES }

    const string defaultFile = "SaveFile.es3";

    static string FullPath(string filePath) => Path.Combine(Application.persistentDataPath, filePath);

    /// <summary>The file's object; a missing file is an empty one. A wrong password throws.</summary>
    static JObject Read(string filePath, ES3Settings settings)
    {
        string path = FullPath(filePath);
        if (!File.Exists(path)) return new JObject();
        byte[] data = File.ReadAllBytes(path);
        if (settings != null && settings.encryptionType == EncryptionType.AES)
        {
            using Aes aes = Aes.Create();
            aes.Key = Key(settings.encryptionPassword, data[..16]);
            data = aes.DecryptCbc(data[32..], data[16..32]);
        }
        return JObject.Parse(Encoding.UTF8.GetString(data));
    }

    /// <summary>AES files hold a 16-byte salt, a 16-byte IV, then the encrypted JSON.</summary>
    static void Write(string filePath, JObject json, ES3Settings settings)
    {
        byte[] data = Encoding.UTF8.GetBytes(json.ToString());
        if (settings != null && settings.encryptionType == EncryptionType.AES)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            using Aes aes = Aes.Create();
            aes.Key = Key(settings.encryptionPassword, salt);
            byte[] iv = aes.IV;
            data = [.. salt, .. iv, .. aes.EncryptCbc(data, iv)];
        }
        string path = FullPath(filePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    static byte[] Key(string password, byte[] salt) => Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32);

    public static void Save<T>(string key, T value) => Save(key, value, defaultFile, null);
    public static void Save<T>(string key, T value, string filePath) => Save(key, value, filePath, null);
    public static void Save<T>(string key, T value, string filePath, ES3Settings settings)
    {
        JObject json = Read(filePath, settings);
        json[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        Write(filePath, json, settings);
    }

    /// <summary>Throws when the key is not in the file.</summary>
    public static T Load<T>(string key) => Load<T>(key, defaultFile);
    public static T Load<T>(string key, string filePath)
    {
        JToken token = Read(filePath, null)[key];
        if (token == null) throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"{filePath}\"");
        return token.ToObject<T>();
    }
    public static T Load<T>(string key, T defaultValue) => Load(key, defaultFile, defaultValue, null);
    public static T Load<T>(string key, string filePath, T defaultValue) => Load(key, filePath, defaultValue, null);
    public static T Load<T>(string key, string filePath, T defaultValue, ES3Settings settings)
    {
        JToken token = Read(filePath, settings)[key];
        return token == null ? defaultValue : token.ToObject<T>();
    }

    public static bool KeyExists(string key) => KeyExists(key, defaultFile);
    public static bool KeyExists(string key, string filePath) => Read(filePath, null).ContainsKey(key);

    public static void DeleteFile(string filePath) => File.Delete(FullPath(filePath));
}
