/// <summary>
/// Counts the open panels that hold back story animations; they wait while any is open.
/// </summary>
public static class StoryAnimationBlocker
{
    private static int count;

    public static bool IsBlocked
    {
        get { return count > 0; }
    }

    public static void Push()
    {
        count++;
    }

    public static void Pop()
    {
        count--;
    }
}
