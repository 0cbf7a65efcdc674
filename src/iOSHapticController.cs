using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Triggers the iPhone's impact feedback through the native plugin. It exists on iOS only: on
/// any other platform it removes itself, so instance stays null and callers skip the feedback.
/// </summary>
public class iOSHapticController : MonoBehaviour
{
	public static iOSHapticController instance;

	// Matches UIImpactFeedbackStyle: 0 light, 1 medium, 2 heavy.
	[DllImport("__Internal")]
	private static extern void _TriggerImpactFeedback(int style);

	void Awake()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			Destroy(this);
			return;
		}
		instance = this;
	}

	public void TriggerImpactMedium()
	{
		_TriggerImpactFeedback(1);
	}

	public void TriggerImpactHeavy()
	{
		_TriggerImpactFeedback(2);
	}
}
