// Stand-in for Unity's engine (UnityEngine): the host's side of the engine (UnityStub.Engine: data path, seed, assets, prefabs, scene load, the frame loop, input, app events).
using UnityEngine;

namespace UnityStub
{
	public static class Engine
	{
		public static void SetDataPath(string dir)
		{
			Application.persistentDataPath = dir;
			PlayerPrefs.Unload();
		}

		public static void Seed(int seed)
		{
			UnityEngine.Random.Seed(seed);
		}

		public static void AddResourcesFolder(string dir)
		{
			Resources.AddResourcesFolder(dir);
		}

		public static void RegisterAsset(string resourcesPath, Object asset)
		{
			Resources.RegisterAsset(resourcesPath, asset);
		}

		public static void MakePrefab(GameObject go)
		{
			Scene.MakePrefab(go);
		}

		public static void LoadScene()
		{
			Scene.LoadScene();
		}

		// One frame of 1/60 s of game time
		public static void Frame()
		{
			Time.BeginFrame();
			Scene.RunStarts();
			while (Time.NextFixedStep())
			{
				Time.s_inFixedStep = true;
				try
				{
					Scene.RunFixedUpdate();
					Physics2D.Simulate(Time.fixedDeltaTime);
				}
				finally
				{
					Time.s_inFixedStep = false;
				}
			}
			Scene.RunStarts();
			Scene.RunUpdate();
			Scene.RunCoroutines();
			Holoville.HOTween.HOTween.Update(Time.deltaTime);
			ServiceLoop.Frame(Time.deltaTime);
			Scene.RunLateUpdate();
			Scene.ProcessDestroyQueue();
			Input.EndFrame();
		}

		public static void KeyDown(KeyCode k)
		{
			Input.KeyDown(k);
		}

		public static void KeyUp(KeyCode k)
		{
			Input.KeyUp(k);
		}

		public static void SetAxis(string axisName, float value)
		{
			Input.SetAxis(axisName, value);
		}

		public static void SetReachability(NetworkReachability r)
		{
			Application.internetReachability = r;
		}

		// OnApplicationPause(paused) to every active behaviour
		public static void Pause(bool paused)
		{
			Scene.ApplicationPause(paused);
		}

		public static void Quit()
		{
			Scene.ApplicationQuit();
			ServiceLoop.Quit();
			PlayerPrefs.Save();
		}
	}
}
