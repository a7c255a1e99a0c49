using System.Text;

/// <summary>
/// Small helpers.
/// </summary>
public static class SuperUtils
{
    public static byte[] GetUtf8Bytes(string s)
    {
        return Encoding.UTF8.GetBytes(s);
    }
}
