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

}
