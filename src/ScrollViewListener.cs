using System;

public class ScrollViewListener
{
    // The page number, to whoever set it.
    public static Action<int> OnPageChange;
}
