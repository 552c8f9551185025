namespace GooglePlayGames.BasicApi.Multiplayer
{

    /// <summary>
    /// Delegate for match availability called when a turn-based match is available.
    /// </summary>
    /// <param name="match">Match - The match that is now available.</param>
    /// <param name="shouldAutoLaunch">Should auto launch - Whether or not the
    /// client should auto launch the game to play this match. Ignored on iOS.
    /// </param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
