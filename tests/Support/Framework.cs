using System;
using System.Collections.Generic;
using System.IO;
using Shared;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// Tests of the framework's scene, room, UI, touch, text and storage: levels holding a DefaultScene
	/// (or a Room named after the level) as their scene files would; texts come from tests/Data/Framework.
	/// </summary>
	public abstract class FrameworkTest : GameTest
	{
		protected static UiManager Ui { get { return SingletonBehavior<UiManager>.Instance; } }
		protected static SceneLoader Loader { get { return SingletonBehavior<SceneLoader>.Instance; } }
		protected static RoomManager Rooms { get { return SingletonBehavior<RoomManager>.Instance; } }

		protected FrameworkTest()
		{
			Host.AddResourceFolder(DataFolder());
		}

		static string DataFolder([System.Runtime.CompilerServices.CallerFilePath] string support = "")
		{
			return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(support)), "Data", "Framework");
		}

		/// <summary>A level whose scene object (named as the level) carries a T scene and what build adds.</summary>
		protected static void Level<T>(string name, Action<T> build = null) where T : Scene
		{
			Host.RegisterLevel(name, () => {
				T scene = new GameObject(name).AddComponent<T>();
				if (build != null) build(scene);
			});
		}

		protected static void Level(string name) { Level<DefaultScene>(name); }

		/// <summary>A room level: a Room named after the level.</summary>
		protected static void RoomLevel(string name)
		{
			Host.RegisterLevel(name, () => new GameObject(name).AddComponent<Room>());
		}

		protected static void Open(string level)
		{
			Application.LoadLevel(level);
			Host.Step();
		}

		/// <summary>The game started again over the same PlayerPrefs file: a new world, the level opened anew.</summary>
		protected void Restart(string level)
		{
			NewWorld();
			Level(level);
			Open(level);
		}

		protected static Vector2 UiPoint(Component target)
		{
			return Ui.getUiCamera().GetComponent<Camera>().WorldToScreenPoint(target.transform.position);
		}

		/// <summary>A UI screen of type T (layer UI), not yet pushed.</summary>
		protected static T Screen<T>(string name) where T : UiObject
		{
			GameObject screen = new GameObject(name);
			screen.layer = LayerMask.NameToLayer("UI");
			return screen.AddComponent<T>();
		}
	}

	/// <summary>
	/// A scene object answering touches (a SceneTouchHandler with a collider) that writes down what
	/// the touch manager hands it.
	/// </summary>
	public class FrameworkTouchProbe : SceneTouchHandler
	{
		public int Priority;
		public readonly List<string> Calls = new List<string>();

		public static FrameworkTouchProbe Create(string name, Vector3 position, float size, int priority)
		{
			GameObject probe = new GameObject(name);
			probe.transform.position = position;
			probe.AddComponent<BoxCollider>().size = new Vector3(size, size, 0.2f);
			FrameworkTouchProbe handler = probe.AddComponent<FrameworkTouchProbe>();
			handler.Priority = priority;
			return handler;
		}

		public override void onTouchesBegan(List<TouchData> touchData) { Calls.Add("began " + touchData.Count); }
		public override void onTouchesMoved(List<TouchData> touchData) { Calls.Add("moved " + touchData.Count); }
		public override void onTouchesEnded(List<TouchData> touchData) { Calls.Add("ended " + touchData.Count); }
		public override void onTouchesCanceled(List<TouchData> touchData) { Calls.Add("canceled"); }
		public override int getTouchPriority() { return Priority; }
	}
}
