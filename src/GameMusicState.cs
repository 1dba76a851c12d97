/// <summary>
/// Which states the FMOD music field should be in.
/// Used to set the game music state through GameMaster.Instance.SetGameMusicState
/// </summary>
public enum GameMusicState
{
    /// <summary>
    /// None is 0, so an unassigned GameMusicState field holds None.
    /// </summary>
    None,
    GameplayIntro,
    GameplayExploration,
    GamePlayCompetition
}
