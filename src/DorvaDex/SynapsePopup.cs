using DorvaDex;
using UnityEngine;

namespace DorvaDex
{
    /// <summary>
    /// The base Appear does nothing and the base Disappear calls callback at once. Overrides report
    /// completion only by calling callback.
    /// </summary>
    public class PopupEffect : MonoBehaviour
    {
        public virtual void Appear()
        {
            
        }

        public virtual void Disappear(CallbackPopup callback)
        {
            callback();
        }

        public delegate void CallbackPopup();
    }

    public class PopupLoaderHook : MonoBehaviour
    {
        [SerializeField]
        private GameObject popup; //one or the other.

        [SerializeField]
        [ResourcePath]
        private string resPath = string.Empty;

        public void OpenPopup() {
            // resPath takes priority when set; popup is used only when resPath is empty.
            if (!string.IsNullOrEmpty(resPath)) {
                AbstractManagers.Popup.LoadPopup(resPath);
            }
            else {
				AbstractManagers.Popup.LoadPopup(popup);
			}
		}

        public T OpenPopup<T>() where T : MonoBehaviour {
            SynapsePopup p = null;
            if (!string.IsNullOrEmpty(resPath)) {
                p = AbstractManagers.Popup.LoadPopup(resPath);
            }
            else {
                p = AbstractManagers.Popup.LoadPopup(popup);
            }
            // Returns null when no popup came back or it has no T component.
            return p != null ? p.GetComponent<T>() : null;
        }

    }
}
