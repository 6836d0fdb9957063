/*
 * Defines undoable game actions and how they go to and from JSON. Writing goes through MakeJson(),
 * which stores the actionType name and then lets the subclass add its fields. Reading goes through
 * CreateFromJson, which parses that name, builds the matching subclass and passes the dictionary
 * to its ParseJson.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

using NorneFen;
using NorneFen.GGame;

namespace PopStarArcade
{
	public enum GameActionType
	{
		Pop,

		Gem,

		Weather,

		Time,

		Break,
	}

	public abstract class GameAction
	{
		public abstract GameActionType actionType { get; }

		// audioClip 사운드가 있는경우 매개체를 전달한다.
		public abstract IEnumerator ProcessUndo(AudioClip audioClip);

		public abstract void MakeJson(Dictionary<string, object> actionDict);
		public abstract bool ParseJson(Dictionary<string, object> actionDict);

		/// <summary>
		/// Froms the json.
		/// </summary>
		/// <param name="actionDicts">Action dicts.</param>
		/// <param name="gameActions">Game actions.</param>
		public static void FromJson(List<object> actionDicts, List<GameAction> gameActions)
		{
			// The output list is cleared first, so earlier contents never mix with loaded actions.
			gameActions.Clear();

			foreach (Dictionary<string, object> actionDict in actionDicts)
			{
				var action = CreateFromJson(actionDict);
				// One bad entry empties the whole list, so a load is all or nothing.
				if (action == null)
				{
					gameActions.Clear();
					return;
				}

				gameActions.Add(action);
			}
		}

		public static List<object> ToJson(List<GameAction> gameActions)
		{
			List<object> jsons = new List<object>();

			foreach (var action in gameActions)
			{
				jsons.Add(action.MakeJson());
			}

			return jsons;
		}
		
		/// <summary>
		/// Froms the json.
		/// </summary>
		/// <returns>The json.</returns>
		/// <param name="actionDict">Action dict.</param>
		public static GameAction CreateFromJson(Dictionary<string, object> actionDict)
		{
			GameActionType actionType = GameActionType.Pop;

			if (!MiniJSON.Util.ParseEnum(actionDict, "actionType", ref actionType))
			{
				return null;
			}

			GameAction action = null;

			switch (actionType)
			{
			// Only Pop maps to a class here; any other parsed type leaves action null, and the
			// method returns null.
			case GameActionType.Pop:
				action = new GameActionPop();
				break;
			}

			if (action == null || !action.ParseJson(actionDict))
			{
				// Parse failed
				return null;
			}


			return action;
		}

		/// <summary>
		/// Creates the json.
		/// </summary>
		/// <returns>The json.</returns>
		public Dictionary<string, object> MakeJson()
		{
			var actionDict = new Dictionary<string, object>();

			// The type name is stored as a string so CreateFromJson can read it back with
			// ParseEnum.
			actionDict.Add("actionType", actionType.ToString());

			MakeJson(actionDict);

			return actionDict;
		}
	}
}
