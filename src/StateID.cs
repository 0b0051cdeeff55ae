/// <summary>
/// Each instance takes the next number from a static counter when it is constructed, so IDs are
/// numbered in creation order, with none, made by the static initializer, taking 0. IsDefined
/// checks a number against the count made so far.
/// </summary>
public class StateID
{
    // Method

    protected StateID()
    {
        InternalValue = StateIDCount;
        StateIDCount++;
    }

    // Property

    public int InternalValue { get; protected set; }

    // Tool

    public static bool IsDefined(StateID a_trans)
    {
        return IsDefined(a_trans.InternalValue);
    }

    public static bool IsDefined(int a_value)
    {
        if (a_value >= 0 && a_value < StateIDCount)
            return true;
        else
            return false;
    }

    // Implement

    private static int StateIDCount = 0;

    public static readonly StateID none = new StateID();
}
