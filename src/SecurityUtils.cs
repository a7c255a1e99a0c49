/*
 * Encryption and hashing helpers. Encrypto and Decrypto run the shared Rijndael instance over
 * UTF-8 text, with a key and IV built from the two configured strings, and exchange Base64 text.
 * EncryptFile and DecryptFile apply them to whole text files. The private DES routines stream
 * files with a key and IV passed in by the caller. The RSA methods pass work to RSACryptoService,
 * CreateKeyPair exports a fresh key pair, and Encry_MD5 hashes text with an optional salt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class SecurityUtils : Singleton<SecurityUtils>
{

    /// <summary>
    /// 对称密钥算法类
    /// </summary>
    SymmetricAlgorithm mobjCryptoService = new RijndaelManaged();
    /// <summary>
    /// 密钥key
    /// </summary>
    string Key = "YOUR_SYMMETRIC_KEY_HERE";
    /// <summary>
    /// 密钥偏移量
    /// </summary>
    string DIV = "YOUR_SYMMETRIC_IV_HERE";

    /// <summary>
    /// Output is Base64 text from Encrypto, so DecryptFile is the matching inverse only for files
    /// written this way.
    /// </summary>
    public void EncryptFile(string inName, string outName)
    {
        string strSource = File.ReadAllText(inName);
        string strDest = Encrypto(strSource);//加密方法
        File.WriteAllText(outName, strDest);
    }

    public void DecryptFile(string inName, string outName)
    {
        string strSource = File.ReadAllText(inName);
        string strDest = Decrypto(strSource); //解密方法
        File.WriteAllText(outName, strDest);
    }

    private void EncryptData(string inName, string outName, byte[] desKey, byte[] desIV)
    {

        Debug.Log("desKey > " + desKey.Length + "  desIV >>  " + desIV.Length);
        //创建文件流
        FileStream fin = new FileStream(inName, FileMode.Open, FileAccess.Read);
        // Reads the whole input into memory in a single Read call.
        byte[] bin = new byte[fin.Length];
        fin.Read(bin, 0, bin.Length);
        fin.Close();
        FileStream fout = new FileStream(outName, FileMode.OpenOrCreate, FileAccess.Write);
        // OpenOrCreate does not truncate, so this clears an existing file and no old trailing
        // bytes remain.
        fout.SetLength(0);

        //创建加密流(DES)
        DES des = new DESCryptoServiceProvider();
        CryptoStream encStream = new CryptoStream(fout, des.CreateEncryptor(desKey, desIV), CryptoStreamMode.Write);
        encStream.Write(bin, 0, bin.Length);

        //关闭流
        encStream.Close();
        fout.Close();
    }

    private void DecryptData(string inName, string outName, byte[] desKey, byte[] desIV)
    {
        Debug.Log("desKey > " + desKey + "  desIV >>  " + desIV);
        FileStream fin = new FileStream(inName, FileMode.Open, FileAccess.Read);
        FileStream fout = new FileStream(outName, FileMode.OpenOrCreate, FileAccess.Write);
        fout.SetLength(0);

        // Copies in 100-byte chunks and adds each read count to rdlen until it reaches the file
        // length.
        byte[] bin = new byte[100]; long rdlen = 0; long totlen = fin.Length; int len;
        DES des = new DESCryptoServiceProvider();
        CryptoStream decStream = new CryptoStream(fout, des.CreateDecryptor(desKey, desIV), CryptoStreamMode.Write);

        while (rdlen < totlen)
        {
            len = fin.Read(bin, 0, 100);
            decStream.Write(bin, 0, len);
            rdlen = rdlen + len;
        }

        decStream.Close();
        fout.Close();
    }

    /// <summary>
    /// 验证密钥key是否合法
    /// </summary>
    /// <returns></returns>
    private byte[] GetLegalKey()
    {
        String sTemp = Key;
        // The generated key is used only to learn the algorithm's key length, 32 bytes for
        // RijndaelManaged's default 256-bit size. A shorter configured string is padded with
        // spaces to 32 and a longer one is cut to 32; ASCII gives one byte per character, so the
        // byte count matches.
        mobjCryptoService.GenerateKey();
        byte[] bytTemp = mobjCryptoService.Key;
        int KeyLength = bytTemp.Length;
        if (sTemp.Length > KeyLength)
            sTemp = sTemp.Substring(0, KeyLength);
        else if (sTemp.Length < KeyLength)
            sTemp = sTemp.PadRight(KeyLength, ' ');
        return ASCIIEncoding.ASCII.GetBytes(sTemp);
    }

    /// <summary>
    /// 验证密钥偏移量是否合法
    /// </summary>
    /// <returns></returns>
    private byte[] GetLegalIV()
    {
        string sTemp = DIV;
        // Same sizing for the IV: 16 bytes, matching Rijndael's default 128-bit block.
        mobjCryptoService.GenerateIV();
        byte[] bytTemp = mobjCryptoService.IV;
        int IVLength = bytTemp.Length;
        if (sTemp.Length > IVLength)
            sTemp = sTemp.Substring(0, IVLength);
        else if (sTemp.Length < IVLength)
            sTemp = sTemp.PadRight(IVLength, ' ');
        return ASCIIEncoding.ASCII.GetBytes(sTemp);
    }

    /// <summary>
    /// 加密方法
    /// </summary>
    /// <param name="Source">待加密的串</param>
    /// <returns>经过加密的串</returns>
    public string Encrypto(string Source)
    {

        byte[] bytIn = System.Text.Encoding.UTF8.GetBytes(Source);
        MemoryStream ms = new MemoryStream();
        mobjCryptoService.Key = GetLegalKey();
        mobjCryptoService.IV = GetLegalIV();
        ICryptoTransform encrypto = mobjCryptoService.CreateEncryptor();
        CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write);
        cs.Write(bytIn, 0, bytIn.Length);
        // Writes the final padding before ToArray; MemoryStream.ToArray still works after Close.
        cs.FlushFinalBlock();
        ms.Close();
        byte[] bytOut = ms.ToArray();
        return Convert.ToBase64String(bytOut);//把加密后的string用Base64String(取得其Base64编码)
    }


    /// <summary>
    /// 解密方法
    /// </summary>
    /// <param name="Source">待解密的串</param>
    /// <returns>经过解密的串</returns>
    public string Decrypto(string Source)
    {
        // Invalid Base64 throws FormatException. StreamReader decodes UTF-8 by default, matching
        // the encoding Encrypto used.
        byte[] bytIn = Convert.FromBase64String(Source);
        MemoryStream ms = new MemoryStream(bytIn);
        mobjCryptoService.Key = GetLegalKey();
        mobjCryptoService.IV = GetLegalIV();
        ICryptoTransform decryptor = mobjCryptoService.CreateDecryptor();
        CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
        StreamReader sr = new StreamReader(cs);
        return sr.ReadToEnd();
    }



    /// <summary>
    /// 签名方法--不开放（可供出示密码时使用）
    /// </summary>
    /// <param name="source">签名原文</param>
    /// <returns>签名值</returns>
    public string Encry_RSA(string source)
    {
        RSACryptoService rs = new RSACryptoService();
        return rs.Encrypt(source);

    }            /// <summary>
                 /// 签名验证--不开放（可供出示密码时使用）
                 /// </summary>
                 /// <param name="source">签名原文</param>
                 /// <returns>签名值</returns>
    public string Decry_RSA(string source)
    {
        RSACryptoService rs = new RSACryptoService();
        return rs.Decrypt(source);

    }
    /// <summary>
    /// 创建公钥，私钥
    /// </summary>
    /// <param name="privateKey">私钥</param>
    /// <param name="publicKey">公钥</param>
    public void CreateKeyPair(out string privateKey, out string publicKey, out RSAParameters par)
    {
        privateKey = string.Empty;
        publicKey = string.Empty;
        // A new provider creates a new key pair. ExportCspBlob(false) holds only the public part,
        // true includes the private part, and par also carries the private parameters.
        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        publicKey = Convert.ToBase64String(rsa.ExportCspBlob(false));
        privateKey = Convert.ToBase64String(rsa.ExportCspBlob(true));
        par = rsa.ExportParameters(true);
    }
    /// <summary>
    /// MD5摘要加密
    /// </summary>
    /// <param name="source">原文</param>
    /// <returns>加密后字符串</returns>
    public string Encry_MD5(string source, string salt = null)
    {
        MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(source);
        if (salt != null)
            stringBuilder.Append(salt);
        // Hashes the UTF-8 bytes of source followed by salt, or of source alone when salt is null;
        // the 16-byte MD5 digest becomes a 24-character Base64 string.
        byte[] res = MD5.ComputeHash(Encoding.UTF8.GetBytes(stringBuilder.ToString()), 0, Encoding.UTF8.GetBytes(stringBuilder.ToString()).Length);
        return Convert.ToBase64String(res);
    }

}
