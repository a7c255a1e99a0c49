/*
 * Plain data holder pairing an integer type with a message string.
 */
using XLua;

public class NetLogMsg
{
    public int type;
    public string msg;
}
