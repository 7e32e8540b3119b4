/// <summary>
/// Declares no members, so any class can implement it without adding any code.
/// </summary>
public interface IGameService
{
}
