/*
 * Keeps a stack of open popups and lays them out in depth. Popups enter through LoadPopup, which
 * instantiates and caches one instance per template name, or through OpenPopup and the obsolete
 * AttachPopup. The last entry in the list is the foremost popup. Each open or close reruns
 * UpdatePopups, which restacks z positions, shows only the top popup plus any marked to display in
 * background, and moves the shared shadow. HUDOverlayToggle is raised with false when the first
 * popup opens and with true when none remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DorvaDex {
	public class PopupManager : AbstractManager, IPopupManager {

		#region fields
		/// <summary>
		/// Open popups in stacking order; the last element is the foremost.
		/// </summary>
		private List<SynapsePopup> popupList;
		/// <summary>
		/// Popups registered by template name or attach name, used for reuse and by Flush.
		/// </summary>
		private Dictionary<string, SynapsePopup> popupMap;
		#endregion

		#region events
		public Action<bool> HUDOverlayToggle;
		#endregion

		#region properties
		public int BasePopupDepth {
			get;
			set;
		}
		public Rect CameraBounds
		{
			get;
			private set;
		}
		public GameObject PopupShadow
		{
			get;
			private set;
		}
		public Transform PopupParent
		{
			get;
			private set;
		}
		#endregion

		#region AbstractManager
		public override void PreInit() {
			// Starting z for the bottom popup; each further popup goes lower by its depth plus 10.
			BasePopupDepth = -500;
		}
		public override void Startup() {
			_status = TManagerStatus.Started;
			
			// The popup methods rely on Startup having run, since both collections are created
			// here.
			popupList = new List<SynapsePopup>();
			popupMap = new Dictionary<string, SynapsePopup>();
		}
		public override void Shutdown() {
			Flush ();
			_status = TManagerStatus.Shutdown;
		}
		#endregion

		public void SetCameraBounds(Rect cameraBounds) {
			CameraBounds = cameraBounds;
		}
		public void SetPopupShadow(GameObject popupShadow) {
			PopupShadow = popupShadow;
		}
		public void SetPopupParent(Transform popupParent) {
			PopupParent = popupParent;
		}

		/// <summary>
		/// Popups loaded by LoadPopup are destroyed outright and others go through ClosePopup; both
		/// collections are then cleared even if a close was refused.
		/// </summary>
		public void Flush() {
			foreach (SynapsePopup popup in popupMap .Values) {
				if(popup != null) {
					if(popup.WasDynamicLoaded) {
						GameObject.Destroy (popup.gameObject);
					}
					else {
						ClosePopup (popup);
					}
				}
			}
			
			popupMap .Clear ();
			popupList.Clear ();
			
			if (PopupShadow != null) {
				PopupShadow.SetActive (false);
			}
		}
		public SynapsePopup LoadPopup(string popupPath) {
			// Resources.Load yields null for a missing path, in which case nothing is opened and
			// null is returned.
			GameObject popupPrefab = Resources .Load <GameObject> (popupPath);
			if (popupPrefab == null) {
				return null;
			}
			
			return LoadPopup (popupPrefab);
		}
		public SynapsePopup LoadPopup(GameObject popupTemplate) {
			SynapsePopup popup;
			// Keyed by template name, so loading the same template twice reopens the cached
			// instance rather than making a second copy.
			if (popupMap.ContainsKey (popupTemplate.name)) {
				popup = popupMap [popupTemplate.name];
			}
			else {
				GameObject popupObj = GameObject.Instantiate(popupTemplate) as GameObject;
				popup = popupObj .GetComponent <SynapsePopup> ();
				if(popup == null) {
					popup = popupObj .AddComponent <SynapsePopup> ();
				}
				popup .init(this);
				
				// Marks the instance as created here so Flush destroys it instead of closing it.
				popup.WasDynamicLoaded = true;
				
				popupMap.Add (popupTemplate.name, popup);
			}
			
			OpenPopup (popup);
			
			return popup;
		}
		[Obsolete ("This is meant for backwards compatibility only")]
		public void AttachPopup(string name, GameObject obj) {
			SynapsePopup popup = obj.GetComponent<SynapsePopup>();
			if(popup == null) {
				popup = obj.AddComponent<SynapsePopup>();
			}
			// Overwrites any popup already stored under this name; it is not marked dynamic, so
			// Flush only closes it.
			popupMap[name] = popup;
			popup.init(this);
			
			this.OpenPopup(popup);
		}
		private SynapsePopup getPopup(string name) {
			if(popupMap != null && popupMap.ContainsKey(name)) {
				return popupMap[name];
			}
			return null;
		}

		/// <summary>
		/// Unity calls this after a scene loads; it resends the HUD state, true when no popup is
		/// open.
		/// </summary>
		void OnLevelWasLoaded(int level) {
			if (HUDOverlayToggle != null) {
				HUDOverlayToggle ((popupList == null || popupList.Count == 0));
			}
		}

		public void OpenPopup(SynapsePopup popup) {
			// Hides the HUD only when the first popup opens.
			if ((popupList == null) || (popupList .Count == 0)) {
				if (HUDOverlayToggle != null) {
					HUDOverlayToggle (false);
				}
			}

			// Reopening a popup already in the list keeps its place rather than moving it to the
			// top.
			if (!popupList.Contains (popup))
			{
				popupList.Add (popup);
			}
			if( popup.AllowReparenting)
			{
				popup.transform.parent = PopupParent;
			}
			popup.OnOpen();
			
			UpdatePopups ();
		}
		public void CloseAllPopups() {
			while (popupList.Count > 0) {
				int count = popupList.Count;
				CloseActivePopup ();
				// A refused close leaves the count unchanged; stopping here prevents an endless
				// loop on a popup that will not close.
				if (popupList.Count == count) {
					break;
				}
			}
		}
		public void CloseActivePopup() {
			if (popupList.Count > 0) {
				ClosePopup (popupList[popupList.Count-1]);
			}
		}
		public void ClosePopup(SynapsePopup popup) {
			// A null AllowCloseCheck allows the close; a false result leaves the popup open and
			// the list untouched.
			if (popup.AllowCloseCheck == null || popup.AllowCloseCheck()) {
				popupList.Remove (popup);
				popup.OnClose ();
				UpdatePopups ();
			}
			// Runs even when the close was refused, so the HUD is shown whenever the list is
			// empty.
			if ((popupList == null) || (popupList .Count == 0)) {
				if (HUDOverlayToggle != null) {
					HUDOverlayToggle (true);
				}
			}
		}
		public void UpdatePopups() {
			int popupNum = BasePopupDepth;

			int zPos = popupNum;
			foreach (SynapsePopup curPopup in popupList) {
				// Only z changes; x and y are kept.
				curPopup.transform.position = new Vector3(curPopup.transform.position.x, curPopup.transform.position.y, popupNum);
				zPos = popupNum;
				
				// Example: with base -500 and two popups of depth 5, they sit at -500 and -515.
				popupNum -= curPopup.getDepth () + 10;
				
				// Only the last popup, plus any flagged DisplayInBackground, stays active.
				if ((popupList .Last() != curPopup) && (!curPopup.DisplayInBackground)) {
					curPopup.gameObject.SetActive (false);
				}
				else {
					curPopup.gameObject.SetActive (true);
				}
			}

			if (PopupShadow != null) {
				if(popupList.Count > 0) {
					// zPos holds the last popup's z, so in the example the shadow goes to -514,
					// one unit off the foremost popup.
					PopupShadow.transform.position = new Vector3(PopupShadow.transform.position.x, PopupShadow.transform.position.y, zPos+1);
					
					PopupShadow.SetActive (true);
				}
				else {
					PopupShadow.SetActive (false);
				}
			}
		}
		public bool IsPopupOpen() {
			return ((popupList != null) && (popupList.Count > 0));
		}
		public bool IsInForemostPopup(Transform transform) {
			// GetComponentInParent also checks the transform itself, so the nearest popup up the
			// hierarchy is compared with the foremost one.
			SynapsePopup associatedGroup = transform.GetComponentInParent<SynapsePopup>();
			return ((IsPopupOpen()) && (associatedGroup == popupList.Last()));
		}
	}
}
