/*
 * Declares one call, ClosePopup, which takes the SynapsePopup to close.
 */
namespace DorvaDex {
	public interface IPopupManager {
		void ClosePopup(SynapsePopup popup);
	}
}
