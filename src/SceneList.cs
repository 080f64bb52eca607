/*
 * Defines a fixed set of scene identifiers, each wrapping a scene name string; the private
 * constructor keeps new instances from being made elsewhere.
 */
using UnityEngine;

public sealed class SceneList : Gokit.SceneListBase
{
	SceneList(string value) : base(value) { }

	public static readonly SceneList wheel  = new SceneList ("scene_wheel");
	public static readonly SceneList menu   = new SceneList ("scene_menu");
	public static readonly SceneList play   = new SceneList ("scene_play");
	public static readonly SceneList bonus_01   = new SceneList ("bonus_01");
};
