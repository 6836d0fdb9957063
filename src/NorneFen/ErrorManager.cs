/*
 * Sends error reports to the game server's "report" endpoint as form posts. Awake builds that URL,
 * hooks the Unity log so that every logged exception is reported, and then sends crash reports
 * stored on the device. SendReport lets other code post a report of any type.
 */
using UnityEngine;
using System;
using System.Collections;
using NorneFen;

namespace NorneFen {
	public class ErrorManager : ManagerBase<ErrorManager> {

		public static string serverURL;
		protected override void Awake ()
		{
			serverURL = GameConfig.gameUrl;
			// Exactly one slash separates the base URL from "report": "base" and "base/" both
			// become "base/report", and an empty gameUrl gives just "report".
			if(GameConfig.gameUrl.Length > 0 && GameConfig.gameUrl[GameConfig.gameUrl.Length - 1] != '/')
			{
				serverURL += "/";
			}

			serverURL += "report";

			Debug.Log ("ErrorManager.Awake() Server URL : " + serverURL);

			// The base Awake runs only after the URL is built, and reporting starts after that, so
			// no report can go out before the URL is ready.
			base.Awake ();
			SetupExceptionHandling();
			ReportCrash();
		}

		internal void SetupExceptionHandling()
		{
			Application.logMessageReceived += HandleException;
		}

		private void HandleException(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Exception)
			{
				string reportText = "Condition : " + condition + "\nStack : " + stackTrace;
				StartCoroutine (ProcessSendReport ("Exception", Clock.UtcNow, reportText));
			}
		}

		internal void ReportCrash()
		{
			int postCount = 0;
			foreach (CrashReport report in CrashReport.reports)
			{
				// At most three crash reports are posted, and RemoveAll then clears every stored
				// report, including any past the third.
				if(++postCount > 3)
				{
					break;
				}
				StartCoroutine (ProcessSendReport ("Crash", report.time.ToUniversalTime (), report.text));
			}
			CrashReport.RemoveAll();
		}

		public void SendReport(string reportType, string reportText)
		{
			StartCoroutine (ProcessSendReport (reportType, Clock.UtcNow, reportText));
		}

		/// <summary>
		/// Posts the type, bundle version, time and text as form fields, and waits for the request
		/// before logging success or failure.
		/// </summary>
		private IEnumerator ProcessSendReport(string reportType, DateTime time, string reportText)
		{
			WWWForm form = null;
			WWW www = null;

			try {
				form = new WWWForm ();
				form.AddField ("Type", reportType);
				form.AddField ("Version", CurrentBundleVersion.version);
				form.AddField ("Time", time.ToString ());
				form.AddField ("Text", reportText);

				Debug.LogWarning ("PARTNER CODE REACHED");

				www = new WWW (serverURL, form);
			} catch (System.Exception) {
				Debug.LogWarning ("Exception");
			}

			yield return www;

			try
			{
				if (www.isDone == false || !string.IsNullOrEmpty (www.error))
				{
					Debug.LogError ("ErrorManager.ProcessSendReport() error : " + reportType);
				}
				else if (string.IsNullOrEmpty (www.error))
				{
					Debug.Log ("ErrorManager.ProcessSendReport() success : " + reportType);
				}
			} catch (System.Exception) {
			}
		}
	}
}
