using System;
using System.Collections;
using System.Collections.Generic;
using NorneFen;
using NorneFen.Logic;
using PopStarArcade;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FrameworkTests : EngineTest
{
	class Recorder : IDataObserver
	{
		public List<string> log = new List<string>();
		public void OnUpdateData(IDataContainer container, string dataName, object dataValue, Type dataType)
		{
			log.Add(dataName + "=" + dataValue);
		}
	}

	public enum Step { None, First, Second, Third }

	class StepLogic : LogicStatusBase<Step>
	{
		public List<string> log = new List<string>();
		public bool hold = true;
		void OnEnterFirst() { log.Add("OnEnterFirst"); }
		IEnumerator ProcessSecond() { log.Add("ProcessSecond"); while (hold) yield return null; log.Add("ProcessSecond done"); }
		public override Step GetNextStatus(Step status) { return status == Step.Third ? Step.Third : base.GetNextStatus(status); }
	}

	[Fact]
	public void StatusMachineEntersByNameRunsProcessAndMovesOn()
	{
		var logic = new GameObject("Logic").AddComponent<StepLogic>();
		logic.onChangeStatus.Add((prev, next) => logic.log.Add(prev + ">" + next));
		logic.EnterLogic();
		Assert.Equal(Step.Second, logic.status);
		EngineHost.RunFrames(3);
		Assert.Equal(Step.Second, logic.status);
		logic.hold = false;
		EngineHost.RunFrames(2);
		Assert.Equal(Step.Third, logic.status);
		Assert.Equal(new[] { "None>None", "None>First", "OnEnterFirst", "First>Second", "ProcessSecond", "ProcessSecond done", "Second>Third" }, logic.log);
	}

	[Fact]
	public void EnterStatusStopsTheRunningProcess()
	{
		var logic = new GameObject("Logic").AddComponent<StepLogic>();
		logic.EnterLogic();
		logic.EnterStatus(Step.Third);
		logic.hold = false;
		EngineHost.RunFrames(3);
		Assert.DoesNotContain("ProcessSecond done", logic.log);
		Assert.Equal(Step.Third, logic.status);
	}

	static GameObject BuildEffect()
	{
		var effect = new GameObject("Effect");
		effect.SetActive(false);
		effect.AddComponent<ParticleSystem>();
		var high = new GameObject("High").AddComponent<ParticleSystem>();
		high.transform.parent = effect.transform;
		effect.AddComponent<PerfParticleSystem>().options.Add(new PerfParticleSystem.Option { particleSystem = high, minLevel = 2 });
		effect.SetActive(true);
		return high.gameObject;
	}

	[Fact]
	public void PerfLevelIsStoredAndHandedToHandlers()
	{
		LoadScene("Title");
		var high = BuildEffect();
		Assert.False(high.activeSelf);
		PerfManager.instance.optionLevel = 2;
		Assert.True(high.activeSelf);

		EngineHost.Reset();
		Scenes.RegisterAll();
		LoadScene("Title");
		Assert.Equal(2, PerfManager.instance.optionLevel);
		Assert.True(BuildEffect().activeSelf);
	}

	class Items : ItemManagerBase<ItemType>
	{
		protected override void Awake() { base.Awake(); SetTemplateList(ItemType.Coin, typeof(ItemTemplate)); currentType = ItemType.Coin; }
		public override bool AddItem(ItemTemplate template, int count) { return false; }
	}

	[Fact]
	public void TemplatesAreFoundAndItemCountStaysAtZeroOrMore()
	{
		LoadScene("Title");
		var items = new GameObject("Items");
		items.SetActive(false);
		foreach (var name in new[] { "Red gem", "Gem", "Gems" })
		{
			var t = items.AddComponent<ItemTemplate>();
			t.itemName = name;
			t.itemId = name.Length;
		}
		items.SetActive(true);
		var manager = items.AddComponent<Items>();
		var gem = manager.GetTemplateByName("Gem")[0];
		Assert.Same(gem, manager.GetTemplateByGuid(gem.guid));
		Assert.Equal(new[] { "Red gem" }, Array.ConvertAll(manager.GetTemplateById(7), t => t.itemName));
		Assert.Equal(new[] { "Gem", "Gems", "Red gem" }, Array.ConvertAll(manager.FindAllByName("gem"), t => t.itemName));

		var instance = new NorneFen.ItemInstance(gem);
		var recorder = new Recorder();
		instance.RegisterObserver("itemCount", recorder);
		instance.itemCount = 2;
		instance.itemCount = -3;
		Assert.Equal(0, instance.itemCount);
		Assert.Equal(new[] { "itemCount=0", "itemCount=2", "itemCount=0" }, recorder.log);
	}

	[Fact]
	public void LauncherTakesItsCloneFromThePool()
	{
		LoadScene("Title");
		var parent = new GameObject("Parent");
		var launcherObject = new GameObject("Launcher");
		launcherObject.SetActive(false);
		launcherObject.transform.parent = parent.transform;
		launcherObject.AddComponent<Launcher>().objectToLaunch = new GameObject("Spark");
		launcherObject.SetActive(true);
		Assert.False(launcherObject.activeSelf);
		var spark = parent.transform.GetChild(1).gameObject;
		Assert.True(spark.activeSelf);

		ObjectCacheManager.instance.Return(spark, 0.5f);
		EngineHost.Wait(0.6f);
		Assert.False(spark.activeSelf);
		launcherObject.SetActive(true);
		Assert.True(spark.activeSelf);
		Assert.Equal(2, parent.transform.childCount);
	}

	[Fact]
	public void AnimatedUpdatePushesValuesOverTime()
	{
		LoadScene("Title");
		var item = new NorneFen.ItemInstance(null);
		var recorder = new Recorder();
		item.RegisterObserver("itemCount", recorder);
		item.UpdateData("itemCount", 0, 100, 0.5f, 1f);
		EngineHost.Wait(0.4f);
		Assert.Equal(new[] { "itemCount=0" }, recorder.log);
		EngineHost.Wait(0.6f);
		Assert.InRange(recorder.log.Count, 5, 40);
		EngineHost.Wait(1f);
		Assert.Equal("itemCount=100", recorder.log[recorder.log.Count - 1]);
	}

	[Fact]
	public void ScoreAndBestScoreNotifyTheirObservers()
	{
		LoadScene("Title");
		var data = GameManager.instance.userData;
		var recorder = new Recorder();
		DataManager.instance.RegisterObserver(data, "score", recorder);
		DataManager.instance.RegisterObserver(data, "bestScore", recorder);
		GameManager.instance.AddScore(30);
		GameManager.instance.AddScore(-10);
		Assert.Equal(new[] { "score=0", "bestScore=0", "bestScore=30", "score=30", "score=20" }, recorder.log);
		Assert.Equal(30, data.bestScore);
	}

	[Fact]
	public void SavedValueIsReadBackAfterARestart()
	{
		LoadScene("Title");
		DataStorageManager.instance.SaveString("best", "120");
		EngineHost.Reset();
		Scenes.RegisterAll();
		LoadScene("Title");
		var value = DataStorageManager.instance.LoadString("best");
		Assert.True(value.isValid);
		Assert.Equal(120, value.number);
	}

	[Fact]
	public void GoBackHistoryReturnsToThePreviousScene()
	{
		LoadScene("Title");
		Navigation.instance.GoForward();
		EngineHost.Frame();
		Navigation.instance.GoForward();
		EngineHost.Wait(1f);
		Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
		Assert.True(Navigation.instance.GoBackHistory());
		EngineHost.Wait(1f);
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		Assert.True(Navigation.instance.GoBackHistory());
		EngineHost.Wait(1f);
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
		Assert.Empty(EngineHost.loggedErrors);
	}
}
