/*
 * Tests the status machine base class and one transform helper against the simulated engine.
 * StepLogic gives First an OnEnter method and Second a Process coroutine, logging each call so the
 * tests can assert the order of status changes, entries and coroutine steps. Its hold flag keeps
 * ProcessSecond looping until a test clears it. The rotation test turns a parent and checks the
 * child's forward direction stays put.
 */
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
		/// <summary>
		/// Mapping Third to itself keeps the machine at Third rather than stepping past the last
		/// value.
		/// </summary>
		public override Step GetNextStatus(Step status) { return status == Step.Third ? Step.Third : base.GetNextStatus(status); }
	}

	[Fact]
	public void StatusMachineEntersByNameRunsProcessAndMovesOn()
	{
		var logic = new GameObject("Logic").AddComponent<StepLogic>();
		logic.onChangeStatus.Add((prev, next) => logic.log.Add(prev + ">" + next));
		logic.EnterLogic();
		Assert.Equal(Step.Second, logic.status);
		// While hold is set, ProcessSecond yields every frame, so the status is still Second after
		// three frames.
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
	public void AnAbsoluteRotatorKeepsItsWorldRotationWhileItsParentTurns()
	{
		var parent = new GameObject("Parent");
		var child = new GameObject("Child");
		child.transform.parent = parent.transform;
		child.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
		child.AddComponent<NorneFen.Util.AbsoluteRotator>();
		EngineHost.RunFrames(1);
		parent.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		EngineHost.RunFrames(1);
		Vector3 forward = child.transform.rotation * new Vector3(0f, 0f, 1f), expected = Quaternion.Euler(30f, 0f, 0f) * new Vector3(0f, 0f, 1f);
		Assert.True((forward - expected).magnitude < 1e-4f, forward.ToString());
	}
}
