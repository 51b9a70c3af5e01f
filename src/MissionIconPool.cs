/*
 * Caches sprites loaded from Unity Resources, keyed by the full asset path, behind a lazily
 * created shared instance; Mission.GetMissionIcon goes through it so each path is loaded once per
 * run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MissionIconPool
{
	static MissionIconPool instance;

	Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

	public static MissionIconPool Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new MissionIconPool();
			}
			return instance;
		}
	}

	public Sprite GetIcon(string path)
	{
		Sprite sprite;
		if (!cache.TryGetValue(path, out sprite))
		{
			// Remove the folder structure to the Torrotec/Resources path, and strip the file extension
			string resourcePath = path.Split(new string[] { "Resources/" }, StringSplitOptions.None)[1].Split(new string[] { "." }, StringSplitOptions.None)[0];
			// For "Assets/Art/Resources/Icons/m1.png" the text after the first "Resources/" is
			// "Icons/m1.png", cut at the first dot to "Icons/m1"; a path without "Resources/"
			// makes the [1] index throw.
			sprite = Resources.Load<Sprite>(resourcePath);
			// A null load result is cached as well, so a missing asset is not looked up again.
			cache[path] = sprite;
		}
		return sprite;
	}
}
