using DorvaDex.Data;

namespace DorvaDex {
	/// <summary>
	/// A manager that AbstractManagers creates, starts stage by stage, feeds replies to and shuts down.
	/// </summary>
	public interface IManager {
		TManagerStatus Status { get; }
		void PreInit();
		void Startup();
		void Shutdown();
		void OnAPIResponse(JSONObject json);
		void AppendSaveData(JSONObject saveData);
	}
}
