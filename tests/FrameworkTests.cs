using System;
using System.Collections;
using System.Collections.Generic;
using NorneFen;
using NorneFen.Logic;
using PopStarArcade;
using UnityEngine;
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

	[Fact]
	public void UserDataScoreNotifiesAndBestScoreFollowsMaximum()
	{
		LoadScene("Title");
		var userData = GameManager.instance.userData;
		var recorder = new Recorder();
		DataManager.instance.RegisterObserver(userData, "score", recorder);
		DataManager.instance.RegisterObserver(userData, "bestScore", recorder);
		GameManager.instance.AddScore(30);
		GameManager.instance.AddScore(-10);
		Assert.Equal(new[] { "score=0", "bestScore=0", "bestScore=30", "score=30", "score=20" }, recorder.log);
		Assert.Equal(30, userData.bestScore);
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

	[Fact]
	public void AnimatedUpdatePushesValuesOverTime()
	{
		LoadScene("Title");
		var userData = GameManager.instance.userData;
		var recorder = new Recorder();
		DataManager.instance.RegisterObserver(userData, "score", recorder);
		userData.UpdateData("score", 0, 100, 0.5f, 1f);
		EngineHost.Wait(0.4f);
		Assert.Equal(new[] { "score=0" }, recorder.log);
		EngineHost.Wait(0.6f);
		Assert.InRange(recorder.log.Count, 5, 40);
		EngineHost.Wait(1f);
		Assert.Equal("score=100", recorder.log[recorder.log.Count - 1]);
	}
}
