using UnityEngine;

/// <summary>
/// The fortress panel of the guild screen's wars tab. The guild screen opens it on its right-hand
/// side, the war's, while a raid or a war event runs, or on the war event itself. Its board, slots
/// and war views are not in the build yet, so for now these show nothing.
/// </summary>
[AddComponentMenu("Tyrant/Guild/Fortress Controller")]
public class FortressController : MonoBehaviour
{
	public void StartOnRight()
	{
	}

	public void onWarEventTapped()
	{
	}
}
