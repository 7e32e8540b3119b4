using System.Collections;
using UnityEngine;

/// <summary>
/// A short message shown over the screen: it stays for displayTime, fades out over fadeTime and
/// then removes itself.
/// </summary>
[AddComponentMenu("Tyrant/UI/Notification Display")]
[RequireComponent(typeof(FadeChildren))]
public class NotificationDisplay : MonoBehaviour
{
	public tk2dTextMesh Message;

	public void Notify(string message, float displayTime, float fadeTime)
	{
		Message.text = message;
		Message.Commit();
		StartCoroutine(FadeOut(displayTime, fadeTime));
	}

	private IEnumerator FadeOut(float displayTime, float fadeTime)
	{
		yield return new WaitForSeconds(displayTime);

		FadeChildren fader = GetComponent<FadeChildren>();
		float elapsed = 0f;
		while (elapsed < fadeTime)
		{
			fader.setAlpha(1f - elapsed / fadeTime);
			yield return null;
			elapsed += Time.deltaTime;
		}

		Destroy(gameObject);
	}
}
