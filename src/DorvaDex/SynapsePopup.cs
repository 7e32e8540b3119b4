/*
 * PopupEffect is a base whose Appear does nothing and whose Disappear calls its callback at once,
 * so subclasses can run an animation before closing. PopupLoaderHook opens a popup through
 * AbstractManagers.Popup, from its resource path when one is set and otherwise from the referenced
 * GameObject. SynapsePopup holds the manager given by init. OnOpen centers, shows and runs Appear.
 * TriggerClosePopup waits for Disappear's callback before asking that manager to close it. OnClose
 * hides it and runs CloseCallback.
 */
using System;
using DorvaDex;
using UnityEngine;

namespace DorvaDex
{
    public class PopupEffect : MonoBehaviour
    {
        public virtual void Appear()
        {
            
        }

        /// <summary>
        /// An override must call callback eventually, or ClosePopup on the manager is never
        /// reached.
        /// </summary>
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
            // Null when no popup was returned or it lacks a T component.
            return p != null ? p.GetComponent<T>() : null;
        }

    }

	public class SynapsePopup : MonoBehaviour {

		#region fields
		public Action CloseCallback;
		public Func<bool> AllowCloseCheck;
		[SerializeField]
		public bool AllowReparenting = true;
		[SerializeField]
		public bool DisplayInBackground = true;
		private IPopupManager popupManager;
		#endregion

		#region properties
		public bool WasDynamicLoaded
		{
			get;
			set;
		}
		#endregion

		#region constructor
		private SynapsePopup()	{
			WasDynamicLoaded = false;
		}
		#endregion

		/// <summary>
		/// Must run before TriggerClosePopup, which calls the stored manager. CenterPopup tolerates
		/// it being unset.
		/// </summary>
		public void init(IPopupManager popupManager) {
			this.popupManager = popupManager;
		}

		public void OnOpen() {
			// Positioned before activation, so it is in place when it first shows.
			CenterPopup ();
			
			gameObject.SetActive(true);
			
			PopupEffect effect = gameObject.GetComponent<PopupEffect>();
			if(effect != null)
			{
				effect.Appear();
			}
		}
		public void OnClose() {
			gameObject.SetActive(false);
			
			if(CloseCallback != null) {
				CloseCallback();
			}
		}

		public void TriggerClosePopup() {
			PopupEffect effect = gameObject.GetComponent<PopupEffect>();
			if(effect != null)
			{
				effect.Disappear(this.ClosePopup);
			}
			else
			{
				ClosePopup();
			}
		}
		private void ClosePopup() {
			popupManager.ClosePopup (this);
		}

		public void CenterPopup() {
			// Only a concrete PopupManager exposes CameraBounds; for any other manager the
			// position is left unchanged.
			PopupManager popupManagerDerived = popupManager as PopupManager;
			if (popupManagerDerived != null) {
				transform.localPosition = new Vector3(popupManagerDerived.CameraBounds.center.x, popupManagerDerived.CameraBounds.center.y, -1100); 
			}
		}
		public int getDepth() {
			// Starting from a zero-size box at the pivot means the result always includes the
			// pivot's position.
			Bounds curBounds = new Bounds(transform.position, Vector3.zero);
			Renderer[] allRenderers = gameObject.GetComponentsInChildren<Renderer>();
			foreach(Renderer curRenderer in allRenderers) {
				// Ignore particle systems for depth calculations
				if (curRenderer is ParticleSystemRenderer) {
					continue;
				}
				curBounds.Encapsulate(curRenderer.bounds);
			}
			
			// The z extent is rounded up; for example, a depth of 2.3 gives 3.
			return Mathf.CeilToInt (curBounds.size.z);
		}
	}
}
