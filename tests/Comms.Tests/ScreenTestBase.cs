using System.IO;
using UnityEngine;
using Xunit;

namespace Comms.Tests
{
	/// <summary>
	/// The game started to its home world, with the means to press its screens' buttons through the
	/// NGUI stand-in and to look at their widgets; the dialogs still open are closed at the end, and
	/// the log is kept in screen-test-log.txt in the temporary folder.
	/// </summary>
	public abstract class ScreenTestBase : GameTest
	{
		protected ScreenTestBase()
		{
			StartServer();
			StartGame();
			RunFrames(5);
			if (!ShowsNewsPopup && Config.NewsHandle.GetPinnedStories(null).Exists(story => story.popup))
			{
				RunUntil(() => RootUI.Instance.GetCurrentDialog() is NewsFeed);
				Click(RootUI.Instance.GetCurrentDialog(), "Frame/Close");
			}
		}

		/// <summary>
		/// The news popup that the home world shows once, on arrival, is closed as the player would
		/// close it, unless the test class looks at it.
		/// </summary>
		protected virtual bool ShowsNewsPopup
		{
			get { return false; }
		}

		public override void Dispose()
		{
			lock (log)
			{
				File.WriteAllLines(Path.Combine(Path.GetTempPath(), "screen-test-log.txt"), log);
			}
			try
			{
				if (RootUI.HasInstance())
				{
					// A dialog that a queue opens once the others close is closed too.
					RunUntil(() =>
					{
						RootUI.Instance.CloseAllDialogs();
						return RootUI.Instance.GetComponentsInChildren<SABaseDialog>(true).Length == 0;
					});
				}
			}
			finally
			{
				base.Dispose();
			}
		}

		protected override void OnLog(string condition, string stackTrace, LogType type)
		{
			lock (log)
			{
				log.Add("[" + type + "] " + condition + (type == LogType.Exception || type == LogType.Error ? " " + stackTrace : string.Empty));
			}
		}

		/// <summary>
		/// Presses the object as NGUI does when it is clicked.
		/// </summary>
		protected void Click(GameObject target)
		{
			Assert.True(target.activeInHierarchy, target.name + " is not shown");
			UICamera.Notify(target, "OnClick", null);
			RunFrames(2);
		}

		protected void Click(Component root, string path)
		{
			Click(Find(root, path));
		}

		protected static GameObject Find(Component root, string path)
		{
			Transform found = root.transform.Find(path);
			Assert.True(found != null, root.name + " has no " + path);
			return found.gameObject;
		}

		protected static string Label(Component root, string path)
		{
			return Find(root, path).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// The dialog on top, which must be of the type.
		/// </summary>
		protected static T Current<T>() where T : SABaseDialog
		{
			SABaseDialog current = RootUI.Instance.GetCurrentDialog();
			Assert.True(current is T, "the dialog on top is " + (current == null ? "none" : current.GetType().Name) + ", not " + typeof(T).Name);
			return (T)current;
		}

		/// <summary>
		/// Presses and releases the pointer on the screen point over this place of the world.
		/// </summary>
		protected void Touch(float x, float y)
		{
			Vector3 point = ScreenPoint(x, y);
			Input.SetMouse(point, true);
			RunFrames(1);
			Input.SetMouse(point, false);
			RunFrames(2);
		}

		protected void Tap(TileEntity entity)
		{
			Touch(entity.CenterPosition.x, entity.CenterPosition.y);
		}

		protected static Vector3 ScreenPoint(float x, float y)
		{
			return WorldView.Current.Camera.theCamera.WorldToScreenPoint(TileViewUtils.ModelToView(new Vector3(x, y, 0f)));
		}

		protected void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				PlayerLoop.RunFrame();
				System.Threading.Thread.Sleep(1);
			}
		}
	}
}
