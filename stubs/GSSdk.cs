// Stand-in for the GSSdk ad service, which is not rebuilt here: each call prints what would be shown.
using System;

public class GSSdk
{
    public static GSSdk Instance = new GSSdk();

    public void ShowBanner()
    {
        Console.WriteLine("[ad] banner shown");
    }

    public void HideBanner()
    {
        Console.WriteLine("[ad] banner hidden");
    }

    public void ShowSequence(int sequence)
    {
        Console.WriteLine("[ad] sequence " + sequence);
    }
}
