using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// RSA helper behind SecurityUtils.Encry_RSA/Decry_RSA: one key pair kept for the process, so what Encrypt
/// gives back can be read by Decrypt of any instance.
/// </summary>
public class RSACryptoService
{
    private static readonly RSA _rsa = RSA.Create(1024);

    public string Encrypt(string source)
    {
        byte[] data = _rsa.Encrypt(Encoding.UTF8.GetBytes(source), RSAEncryptionPadding.Pkcs1);
        return Convert.ToBase64String(data);
    }

    public string Decrypt(string source)
    {
        byte[] data = _rsa.Decrypt(Convert.FromBase64String(source), RSAEncryptionPadding.Pkcs1);
        return Encoding.UTF8.GetString(data);
    }
}
