/*
 * Shows build details only in dev mode: after one frame, Start logs the long multi-line stamp,
 * fills both labels and shows this object, or else hides it. OnTryOpenLongStamp keeps the times of
 * the last three taps and reveals the long label's parent once three arrive within half a second.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Utils;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class BuildInfo : MonoBehaviour
{
	[SerializeField] private Text shortLabel;
	[SerializeField] private Text longLabel;
	private Queue<float> clicks = new Queue<float>();

	string shortStamp
	{
		get
		{
			return string.Format("v{0}.{1} {2}", AppInfo.CLIENT_VERSION, AppInfo.Revision, AppInfo.BuildDate);
		}
	}

	string longStamp
	{
		get
		{
			return "Client Version: " + AppInfo.CLIENT_VERSION + 
				"\nSVN Revision: " + AppInfo.Revision + 
				"\nSVN Branch: " + AppInfo.Branch + 
				"\nUCB Build Number: " + AppInfo.BuildNumber + 
				"\nBuild Start Time: " + AppInfo.BuildDate + 
				"\nProject ID: " + AppInfo.ProjectID + 
				"\nBundle ID: " + AppInfo.BundleID + 
				"\nUnity Version: " + AppInfo.UnityVersion + 
				"\nXCode Version: " + AppInfo.XCodeVersion +
				"\nUCB Build Target: " + AppInfo.CloudBuildTargetName +
                "\n";
		}
	}

	IEnumerator Start()
	{
		yield return null;

		if (AppInfo.DevMode)
		{
            Debug.Log("--- Unity Cloud Build Info --- \n" + longStamp);
			shortLabel.text = shortStamp;
			longLabel.text = longStamp;
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void OnTryOpenLongStamp()
	{
		if (!AppInfo.DevMode) return;

		clicks.Enqueue(Time.realtimeSinceStartup);
		while (clicks.Count > 3) clicks.Dequeue();
		
		// Example: taps at 1.0, 1.2 and 1.4 s give 1.4 − 1.0 = 0.4 < 0.5, so the panel opens; a
		// fourth tap first drops the oldest time from the queue.
		if (clicks.Count == 3 && Time.realtimeSinceStartup - clicks.Peek() < 0.5f)
		{
			longLabel.transform.parent.gameObject.SetActive(true);
		}
	}
}
