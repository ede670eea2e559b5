/*
 * Serializable sprite name, local position and scale for inspector tables.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteInfo {
	public string SpriteName;
	public Vector2 Position;
	public Vector2 Size;
}
