/*
 * Declares the shared options of the Play Games API: where reads come from, popup placement,
 * leaderboard query settings, and video capture mode, overlay state and quality. It also declares
 * the delegate that reports a received invitation together with a flag saying whether to accept it
 * at once. Every member has a hand-set number, so reordering members keeps their values, but
 * editing a number changes what is sent. DataSource puts ReadCacheOrNetwork at 0, which makes it
 * the default value of an unset field. The video enums reserve -1 for Unknown so that it stays
 * apart from the real states.
 */
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Data Source for game data or Metadata.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Use a combination of cache and network data, preferring cached. This is recommended
        /// in most cases.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Only use network source, no cache.
        /// </summary>
        ReadNetworkOnly = 1,
    }

    /// <summary>
    /// Placement of popups on the screen.
    /// </summary>
    public enum Gravity
    {
        /// <summary>
        /// The popup placement values equal Android's view Gravity constants. That is why they are
        /// neither sequential nor zero-based, and they must not be renumbered.
        /// </summary>
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1,
    }

    /// <summary>
    /// Delegate called when an invitation is received.
    /// </summary>
    /// <param name="invitation">The invitation that was received.</param>
    /// <param name="shouldAutoAccept">Whether the invitation should be accepted right away.</param>
    public delegate void InvitationReceivedDelegate(
        GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);

    /// <summary>
    /// Collection of players a leaderboard covers.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Numbering starts at 1, so default(LeaderboardCollection), which is 0, is not a named
        /// member. An unset field therefore holds a value outside the list.
        /// </summary>
        Public = 1,
        Social = 2,
    }

    /// <summary>
    /// Where a leaderboard listing starts.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Like the other leaderboard enums, numbering starts at 1 and 0 is left unnamed.
        /// </summary>
        TopScores = 1,
        PlayerCentered = 2,
    }

    /// <summary>
    /// Time span of leaderboard scores.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Daily, Weekly and AllTime run 1 to 3. A zero value here means no span was chosen.
        /// </summary>
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }

    /// <summary>
    /// Capture mode when recording games.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// Unknown capture mode.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// File based capture. Video is saved to an on-disk file that can be
        /// retrieved later.
        /// </summary>
        File = 0,

        /// <summary>
        /// Not supported.
        /// </summary>
        Stream = 1,
    }

    /// <summary>
    /// Capture Overlay State.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// Unknown capture overlay state.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// The capture overlay is shown. Recording may or may not have started.
        /// </summary>
        Shown = 1,

        /// <summary>
        /// The capture overlay is shown and recording has started.
        /// </summary>
        Started = 2,

        /// <summary>
        /// Recording has stopped and a confirmation dialog to discard/save recording
        /// is shown to the user.
        /// </summary>
        Stopped = 3,

        /// <summary>
        /// The capture overlay is dismissed. If recording was ongoing before, recording has stopped.
        /// The user might have chosen to discard or save the recording.
        /// </summary>
        Dismissed = 4,
    }

    /// <summary>
    /// Video quality level when recording games.
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// Unknown quality level.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Standard definition (640x480).
        /// </summary>
        SD = 0,

        /// <summary>
        /// High definition (1280x720).
        /// </summary>
        HD = 1,

        /// <summary>
        /// Extra high definition (1280x720 or 1920x1080 with higher bitrate).
        /// </summary>
        XHD = 2,

        /// <summary>
        /// Full high definition (1920x1080).
        /// </summary>
        FullHD = 3,
    }
}
