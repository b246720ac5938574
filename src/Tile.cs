using System;
using UnityEngine;

[Serializable]
public class Tile {

	public int id;
	public Vector2 position;
	public bool visited;
	public bool isMonster;
	public bool isDead;
	public bool isTown;
	public bool isCastle;
	public bool empty;
	public bool remove;
	public int surroundedBy;

	/// <summary>
	/// The scenario brush for the tile's present state: water 0, unexplored land 1, castle 2,
	/// town 3, monster 4, dead monster 5, explored land 6 + surroundedBy. Until visited a town or
	/// monster looks like unexplored land; the castle always shows.
	/// </summary>
	public int brushID {
		get {
			if (empty) {
				return 0;
			}
			if (isCastle) {
				return 2;
			}
			if (!visited) {
				return 1;
			}
			if (isTown) {
				return 3;
			}
			if (isMonster) {
				return isDead ? 5 : 4;
			}
			return 6 + surroundedBy;
		}
	}
}
