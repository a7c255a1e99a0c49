using System;
using System.Collections.Generic;

/// <summary>
/// The blocked words, from blockword.txt: one word a line.
/// </summary>
public class BlockWord : ContentFileLoader<BlockWord>
{
    public readonly List<string> Words = new List<string>();

    public void LoadWordFile()
    {
        Load("blockword.txt", text =>
        {
            Words.Clear();
            Words.AddRange(text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        });
    }
}
