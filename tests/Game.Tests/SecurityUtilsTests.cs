/*
 * Checks SecurityUtils.Instance. Encrypto and Decrypto round-trip text, and Encry_MD5 gives a
 * fixed Base64 digest with its salt appended to the input. Encry_RSA and Decry_RSA round-trip, and
 * CreateKeyPair returns a private key blob that matches the parameters it reports.
 */
using System.Security.Cryptography;
using Xunit;

public class SecurityUtilsTests
{
    private readonly SecurityUtils security = SecurityUtils.Instance;

    [Fact]
    public void EncryptoRoundTripsAndHidesTheText()
    {
        string secret = security.Encrypto("账号 fastPwd=123456");
        // The plain digits must not appear in the encrypted text.
        Assert.DoesNotContain("123456", secret);
        Assert.Equal("账号 fastPwd=123456", security.Decrypto(secret));
    }

    [Fact]
    public void Md5IsBase64OfTheDigestWithTheSaltAppended()
    {
        Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", security.Encry_MD5("abc"));
        // Hashing "abc" with salt "salt" equals hashing "abcsalt", so the salt is appended, not
        // prepended.
        Assert.Equal(security.Encry_MD5("abcsalt"), security.Encry_MD5("abc", "salt"));
        Assert.NotEqual(security.Encry_MD5("abc"), security.Encry_MD5("abc", "salt"));
    }

    [Fact]
    public void RsaRoundTripsAndKeyPairsAreUsable()
    {
        string cipher = security.Encry_RSA("sign me");
        Assert.NotEqual("sign me", cipher);
        Assert.Equal("sign me", security.Decry_RSA(cipher));

        string privateKey, publicKey;
        RSAParameters par;
        security.CreateKeyPair(out privateKey, out publicKey, out par);
        var rsa = new RSACryptoServiceProvider();
        // The private key is a Base64 CSP blob; importing it gives the same modulus as the
        // reported parameters.
        rsa.ImportCspBlob(System.Convert.FromBase64String(privateKey));
        Assert.Equal(par.Modulus, rsa.ExportParameters(false).Modulus);
    }
}
