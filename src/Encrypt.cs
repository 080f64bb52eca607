using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System;

/// <summary>
/// 암호화를 돕는 클래스.
/// </summary>
public static class Encrypt {
    /// <summary>
    /// 암호화에 사용할 키. The setting ENCRYPT_KEY gives it; without the setting the built-in key
    /// stays, so texts encrypted before still decrypt.
    /// </summary>
    public static string KEY = Environment.GetEnvironmentVariable("ENCRYPT_KEY") ?? "12345678901234567890123456789012";

    /// <summary>
    /// 암호화 키의 바이트 표현.
    /// </summary>
    private static byte[] KEY_BYTES = Encoding.UTF8.GetBytes(KEY);

    /// <summary>
    /// 주어진 평문을 암호화합니다.<br />
    /// 사용되는 알고리즘은 Rijndael이며, 생성된 IV를 암호문 앞에 붙인다.
    /// </summary>
    /// <param name="plainText">암호화시킬 평문.</param>
    /// <returns>암호화된 문자열.</returns>
    /// <exception cref="ArgumentNullException">plainText가 null이거나 빈 문자열일 때</exception>
    public static string encrypt(string plainText) {

        // An empty string throws ArgumentNullException as well, not ArgumentException.
        if (plainText == null || plainText.Length <= 0)
            throw new System.ArgumentNullException("plainText");

        byte[] encrypted;

        using (Rijndael _rijn = Rijndael.Create())
        {
            // The built-in key string is 32 ASCII characters, so KEY_BYTES is 32 bytes and Rijndael
            // uses a 256-bit key; a key of a length other than 16, 24 or 32 bytes throws here.
            _rijn.Key = KEY_BYTES;

            ICryptoTransform _transform = _rijn.CreateEncryptor(_rijn.Key, _rijn.IV);

            using (MemoryStream _memory = new MemoryStream())
            {
                using (CryptoStream _crypto = new CryptoStream(_memory, _transform, CryptoStreamMode.Write))
                {
                    using (StreamWriter _writer = new StreamWriter(_crypto))
                    {
                        // IV를 스트림 맨 앞에 쓴다.
                        _memory.Write(_rijn.IV, 0, _rijn.IV.Length);

                        _writer.Write(plainText);
                    }
                    // Read after the writer is disposed, which flushes the final padded block into
                    // the stream.
                    encrypted = _memory.ToArray();
                }
            }
        }
        return Convert.ToBase64String(encrypted);
    }

    /// <summary>
    /// 주어진 암호문을 복호화. Rijndael 사용.
    /// </summary>
    /// <param name="cipherText">복호화시킬 암호문.</param>
    /// <returns>평문.</returns>
    /// <exception cref="ArgumentNullException">cipherText가 null이거나 빈 문자열일 때</exception>
    public static string decrypt(string cipherText) {

        if (cipherText == null || cipherText.Length <= 0)
            throw new System.ArgumentNullException("cipherText");

        string plaintext = null;

        using (Rijndael _rijn = Rijndael.Create())
        {
            _rijn.Key = KEY_BYTES;
            byte[] encrypted = Convert.FromBase64String(cipherText);

            using (MemoryStream _memory = new MemoryStream(encrypted))
            {
                // IV를 읽는다.
                byte[] decryptIV = new byte[16];

                _memory.Read(decryptIV, 0, decryptIV.Length);

                _rijn.IV = decryptIV;

                ICryptoTransform transform = _rijn.CreateDecryptor(_rijn.Key, _rijn.IV);

                using (CryptoStream _crypto = new CryptoStream(_memory, transform, CryptoStreamMode.Read))
                {
                    using (StreamReader _reader = new StreamReader(_crypto))
                    {
                        plaintext = _reader.ReadToEnd();
                    }
                }
            }
        }
        return plaintext;
    }
}
