using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine with its own persistent data folder.</summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Host.Reset();
		Host.PersistentDataPath = dataPath;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
	}

	/// <summary>Runs a coroutine on a fresh object and steps frames until it ends.</summary>
	protected static void RunCoroutine(IEnumerator routine, float maxSeconds = 30f)
	{
		bool done = false;
		new GameObject("Runner").AddComponent<CoroutineRunner>().StartCoroutine(Then(routine, () => done = true));
		Assert.True(Host.RunUntil(() => done, maxSeconds), "coroutine did not finish");
	}

	/// <summary>Steps frames while a request's loading circle covers the screen, as a player waits for it to go.</summary>
	protected static void WaitWhileLoading(float maxSeconds = 300f)
	{
		Assert.True(Host.RunUntil(() => Host.FindByPath("UI_LoadingCircle(Clone)") == null, maxSeconds), "the loading circle stayed");
	}

	static IEnumerator Then(IEnumerator routine, Action then)
	{
		yield return routine;
		then();
	}
}

public class CoroutineRunner : MonoBehaviour { }
