namespace Playground.App
{
    /// <summary>
    /// Where serialized data comes from; the data driver may decode by category and type name.
    /// </summary>
    public enum Category
    {
        GAME,
        GROUP,
        MAILBOX,
        PLAYER,
        APPLICATION
    }
}
