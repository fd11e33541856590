using UnityEngine;
using System;

/// <summary>
/// The start: registers a builder for each level the game loads, opens the title level and runs
/// the engine's loop with the console.
/// </summary>
public static class Program {

	public static void Main(string[] args){
		RegisterLevels ();
		Engine.LoadLevelNow (TitleLevel.Name);
		Engine.RunConsole (Console.In, !Console.IsInputRedirected);
	}

	public static void RegisterLevels(){
		Engine.RegisterLevel (TitleLevel.Name, TitleLevel.Build);
		Engine.RegisterLevel ("PlayerOptions", LobbyLevel.Build);
		Engine.RegisterLevel ("Game", GameLevel.Build);
	}
}
