/// <summary>
/// Declares the game's shared enumerations and interfaces: battle actions, effects, screens,
/// sounds, stats, states and other option sets, plus contracts for achievements, sprite-brush
/// creation and restart/shutdown recycling. Enums without explicit values number from zero in
/// declaration order, so reordering their members changes their integer values.
/// </summary>
public enum BattleAction
{
  Attack,
  Steal,
  Block,
}

public enum Effects
{
  None,
  Slash,
  Skull,
  Block,
  Chest,
  Steal,
}

public enum GamePlayerPrefKeys
{
  SavedGame,
  LastSelectedScenario,
  TotalStats,
  HighScores,
  SelectedPlayer,
  Tips,
}

public interface IAchievement
{
  string GetName();
  string GetMessage();
  float GetCompletionPercent();
  void Activate();
  bool IsCompleted();
  float GetTimeElapsed();
  string FormatTimeElapsed();
}

public interface IBrushCreator
{
  SpriteBrush CreateBrush();
}

public interface IRecycle
{
  void Restart();
  void Shutdown();
}

public enum Modals
{
  Battle,
  Menu,
  Choice,
  Scenario,
  Progress,
}

public enum PlatformInputTypes
{
  Mouse,
  Touch,
  Controller,
  Keyboard,
}

public enum PlayDirection
{
  Forward = 1,
  /// <summary>
  /// Forward and Rewind are fixed at 1 and -1, so casting a direction to int yields its sign.
  /// </summary>
  Rewind = -1,
}

public enum PlayerStat
{
  Level,
  Health,
  Magic,
  Money,
  Days,
}

public enum ScaleDirection
{
  Width,
  Height,
}

public enum Screens
{
  Start,
  Game,
  GameOver,
  HighScores,
  Story,
  Keyboard,
}

public enum Sizes
{
  Small,
  Medium,
  Large,
}

public enum Sounds
{
  WarriorDeath,
  WarriorDungeon,
  WarriorTheme,
  WorldTheme,
  EmptyTile,
  HitHurt,
  StartFight,
  TakeDamage,
  Select,
  WarriorWin,
  Block,
  /// <summary>
  /// None is declared last, so its value is 11 and default(Sounds) is WarriorDeath, unlike Effects,
  /// where None is zero.
  /// </summary>
  None,
}

public enum State
{
  Start,
  Game,
  Battle,
  Win,
  Lose,
  Help,
  PlayerSelect,
  Story,
  Scores,
  Town,
  ScenarioPicker,
  RandomBattle,
}

public enum Stats
{
  Kills,
  Deaths,
  Days,
  Attacks,
  Specials,
  Misses,
  HitsTaken,
  TilesExplored,
  TownsVisited,
  MonstersFound,
  BossBattles,
  OutOfTimes,
  EasyWins,
  MediumWins,
  HardWins,
  Easy,
  Medium,
  Hard,
  Gold,
  Level,
}

public enum Windows
{
  Stats,
  Message,
  Menu,
}

public enum Streamables
{
  /// <summary>
  /// All is set to -1, a value that zero-based default numbering never produces.
  /// </summary>
  All = -1,
}
