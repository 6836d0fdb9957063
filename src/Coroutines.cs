using System;
using UnityEngine;
using System.Collections;

public static class Coroutines 
{
	
	/// <summary>
	/// 等待直到绘制完成
	/// </summary>
	/// <returns>The one frame.</returns>
	/// <param name="function">Function.</param>
	public static IEnumerator WaitOneFrame( Action function )
	{
		// The action runs after the current frame finishes rendering, not at the start of the next
		// frame.
		yield return new WaitForEndOfFrame();
		function();
	}
	
	/// <summary>
	/// Waits for seconds.
	/// </summary>
	/// <returns>The for seconds.</returns>
	/// <param name="function">Function.</param>
	/// <param name="waitTime">Wait time.</param>
	public static IEnumerator WaitForSeconds( Action function , float waitTime )
	{
		// Uses scaled time, so with timeScale at zero the action is held back until time runs
		// again.
		yield return new WaitForSeconds(waitTime);
		function();
	}

}
