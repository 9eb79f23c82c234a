/*
 * A toggleable on-screen monitor that shows the frame rate and four memory readings. Toggle
 * creates the component on a static object or destroys it. Start attaches an FPS recorder to the
 * same object, and each time that recorder reports a new rate, every memory recorder takes a
 * sample. When the device setting allows, OnGUI draws each current value, with its maximum in
 * brackets, in the lower fifth of the screen.
 */
using System.Text;
using UnityEngine;

public class PerformanceMonitor : MonoBehaviour
{
	private static PerformanceMonitor instance;

	private SwitchableFpsRecorder fpsRecorder;

	public MemoryRecorder[] memoryRecorders = new MemoryRecorder[4]
	{
		new HeapUsedRecorder(),
		new TotalReservedRecorder(),
		new MonoHeapUsedRecorder(),
		new MonoHeapSizeRecorder()
	};

	public static bool Toggle()
	{
		if (instance)
		{
			Object.Destroy(instance);
		}
		else
		{
			instance = AppUtils.GetOrCreateStaticGameObject<PerformanceMonitor>("MemoryMonitor");
		}
		return instance;
	}

	private void Start()
	{
		// Uses instance rather than this component's own object, so Start relies on Toggle having
		// set instance first.
		fpsRecorder = NGUITools.AddMissingComponent<SwitchableFpsRecorder>(instance.gameObject);
		fpsRecorder.OnFpsUpdated += HandleFpsUpdated;
	}

	private void HandleFpsUpdated(float fps)
	{
		for (int i = 0; i < memoryRecorders.Length; i++)
		{
			MemoryRecorder memoryRecorder = memoryRecorders[i];
			memoryRecorder.Capture();
		}
	}

	public void OnGUI()
	{
		if (DeviceSettings.ShowPerformance)
		{
			GUILayout.BeginArea(new Rect((float)Screen.width * 0.1f, (float)Screen.height * 0.8f, (float)Screen.width * 0.8f, (float)Screen.height * 0.2f));
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("FPS: " + fpsRecorder.Fps.ToString("F1"));
			for (int i = 0; i < memoryRecorders.Length; i++)
			{
				MemoryRecorder memoryRecorder = memoryRecorders[i];
				stringBuilder.Append(" " + memoryRecorder.ShortKey + ":" + memoryRecorder.Current.ToString("F1") + "(" + memoryRecorder.Max.ToString("F1") + ")");
			}
			GUILayout.Label(stringBuilder.ToString());
			GUILayout.Label("Device class: " + LODUtils.ToString(WolfDevice.GeneralLOD));
			GUILayout.EndArea();
		}
	}
}
