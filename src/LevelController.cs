/*
 * Lazily created singleton that holds the ordered scene list and finds the current scene by name
 * through FindLevelName.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelController {
	List<string> levels;
	
	private static LevelController instance;
	
	private int startLevelIndex;
	
	public LevelController(){
		levels = new List<string>();
		levels.Add("BlockCity");
		levels.Add("BlockSubway");
		levels.Add("BlockJunkyard");
		// Set from whichever scene is loaded when Instance is first read; it is -1 if that scene
		// is not listed.
		startLevelIndex = levels.FindIndex(FindLevelName);
	}
	
	public static LevelController Instance
	{
		get 
		{ 
			if (instance == null) instance = new LevelController(); 
			return instance;
		}
	}

	public void OnAllEnemiesDidDie()
	{
		int currentIndex = levels.FindIndex(FindLevelName);
		// The last scene loads nothing. An unlisted scene gives -1, which loads "BlockCity".
		if(currentIndex + 1 < levels.Count) Application.LoadLevel(levels[currentIndex + 1]);
	}

	private static bool FindLevelName(string levelName){
		return levelName == Application.loadedLevelName;
	}

	public bool IsStartLevel(){
		int currentIndex = levels.FindIndex(FindLevelName);
		return (currentIndex == startLevelIndex);
	}

	public bool IsFinalLevel(){
		int currentIndex = levels.FindIndex(FindLevelName);
		// An unlisted scene gives -1 + 1 = 0, so false.
		return (currentIndex + 1 == levels.Count);
	}
}
