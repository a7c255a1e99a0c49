namespace NorvaBex.GameClient.Network
{
    /// <summary>
    /// The session key of the gate link. S2C_TELL_KEY carries the key: 16 bytes. Once installed,
    /// ClientSocket XORs every payload with it, in both directions, while NetVerify.NeedVerify is
    /// on; the gate does the same. There is one link at a time, so the key is kept statically.
    /// </summary>
    public class DataEncrypt
    {
        public const int KeySize = 16;

        static byte[] key;

        public void KeyReset()
        {
            key = null;
        }

        /// <summary>
        /// Installs the key from the S2C_TELL_KEY payload; false if it is not a key.
        /// </summary>
        public bool DecryptKey(byte[] data)
        {
            if (data == null || data.Length != KeySize)
            {
                return false;
            }
            key = (byte[])data.Clone();
            return true;
        }

        /// <summary>
        /// XORs data in place with the installed key; false (and untouched) if there is none.
        /// </summary>
        public static bool Apply(byte[] data)
        {
            byte[] k = key;
            if (k == null)
            {
                return false;
            }
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= k[i % k.Length];
            }
            return true;
        }
    }

    /// <summary>
    /// Off until the gate has sent its key (NetManager sets it).
    /// </summary>
    public static class NetVerify
    {
        public static bool NeedVerify;
    }
}
