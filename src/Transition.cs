/// <summary>
/// Each instance takes the next number from a static counter when it is constructed, so transitions
/// are numbered in creation order, with none, made by the static initializer, taking 0. IsDefined
/// checks a number against the count made so far.
/// </summary>
public class Transition
{
    // Method

    protected Transition()
    {
        InternalValue = transitionCount;
        transitionCount++;
    }

    // Property

    public int InternalValue { get; protected set; }

    // Tool

    public static bool IsDefined(Transition a_trans)
    {
        return IsDefined(a_trans.InternalValue);
    }

    public static bool IsDefined(int a_value)
    {
        if (a_value >= 0 && a_value < transitionCount)
            return true;
        else
            return false;
    }

    // Implement

    private static int transitionCount = 0;

    public static readonly Transition none = new Transition();
}
