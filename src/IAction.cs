/// <summary>
/// A unit of work run through Execute, which takes no arguments and returns nothing.
/// </summary>
public interface IAction
{
	void Execute();
}
