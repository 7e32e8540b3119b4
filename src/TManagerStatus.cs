/// <summary>
/// Shutdown is 0, so a manager that has not set its status counts as shut down.
/// </summary>
public enum TManagerStatus {
	Shutdown,
	Initializing,
	Started,
}
