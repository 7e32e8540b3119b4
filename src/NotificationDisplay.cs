using System.Collections;
using UnityEngine;

/// <summary>
/// A short message shown over the screen: it stays for displayTime, fades out over fadeTime and
/// then removes itself.
/// </summary>
[AddComponentMenu("Tyrant/UI/Notification Display")]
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

		tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>();
		tk2dTextMesh[] labels = GetComponentsInChildren<tk2dTextMesh>();
		float elapsed = 0f;
		while (elapsed < fadeTime)
		{
			float alpha = 1f - elapsed / fadeTime;

			foreach (tk2dBaseSprite sprite in sprites)
			{
				Color c = sprite.color;
				c.a = alpha;
				sprite.color = c;
			}

			foreach (tk2dTextMesh label in labels)
			{
				Color c = label.color;
				c.a = alpha;
				label.color = c;
			}

			yield return null;
			elapsed += Time.deltaTime;
		}

		Destroy(gameObject);
	}
}
