/// <summary>
/// Marks a manager of a loaded scene's content.
/// </summary>
public interface ISceneManager
{
}
