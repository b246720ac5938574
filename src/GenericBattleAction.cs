using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One battle action (GameManager.battleActions[(int)action]): applies it and keeps the message of
/// its last use.
/// </summary>
public class GenericBattleAction : ScriptableObject {

	public Sprite icon;
	public Sounds sound;
	public Effects effect;
	public bool screenShake;
	public BattleAction action;

	private string message = string.Empty;

	TextManager textManager {
		get {
			return SingletonUtil.GetSingleton<TextManager>();
		}
	}

	/// <summary>
	/// Attack and Steal take max(1, level) health from the target (Steal also takes as much gold);
	/// Block heals the actor by its level. Returns the damage done.
	/// </summary>
	public int Action(Actor actor, Actor target) {
		int value = Mathf.Max(1, actor.level);
		int damage = 0;
		if (action == BattleAction.Block) {
			value = Mathf.Min(actor.level, actor.healthMax - actor.health);
			actor.health += value;
		} else {
			damage = value = Mathf.Min(value, target.health);
			target.health -= damage;
			if (action == BattleAction.Steal) {
				int gold = Mathf.Min(Mathf.Max(1, actor.level), target.money);
				target.money -= gold;
				actor.money += gold;
			}
		}

		Dictionary<string, string> tokens = new Dictionary<string, string>();
		tokens.Add("${actor}", DisplayName(actor));
		tokens.Add("${target}", DisplayName(target));
		tokens.Add("${value}", value.ToString("D2"));
		message = textManager.GetText(action + "ActionMessage", tokens);
		return damage;
	}

	/// <summary>
	/// A monster's name is a text key; a hero's name has no text and stays as typed.
	/// </summary>
	string DisplayName(Actor actor) {
		string text = textManager.GetText(actor.name);
		return text == "Undefined" ? actor.name : text;
	}

	public override string ToString() {
		return message;
	}
}
