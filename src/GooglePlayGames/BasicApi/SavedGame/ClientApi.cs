/*
 * Declares the saved-game contract of the Play Games plugin. A client opens a named save, reads
 * its bytes, commits new bytes together with a metadata update, lists or deletes saves, and shows
 * a picker UI. Each of these reports back through a callback carrying a status code. The open
 * calls yield an ISavedGameMetadata, which the read, commit and delete calls then take back in.
 * When two versions of a save differ, automatic opening picks one by ConflictResolutionStrategy.
 * Manual opening instead calls ConflictCallback with both versions and an IConflictResolver,
 * through which the caller chooses or supplies the version to keep.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    using GooglePlayGames.BasicApi.Events;
    using GooglePlayGames.BasicApi.Multiplayer;
    using GooglePlayGames.BasicApi.Nearby;
    using GooglePlayGames.BasicApi.SavedGame;
    using GooglePlayGames.BasicApi.Video;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Every member except Delete takes an Action callback and delivers its outcome there, paired
    /// with a status enum. Delete takes no callback, so it gives the caller no status back.
    /// ReadBinaryData, CommitUpdate and Delete all work on metadata obtained earlier from this
    /// client. CommitUpdate's callback hands back metadata describing the committed save. The
    /// picker's maxDisplayedSavedGames is unsigned, so a negative count cannot be passed.
    /// FetchAllSavedGames delivers the whole list at once with a single status.
    /// </summary>
    public interface ISavedGameClient
    {
        /// <summary>
        /// Opens the with automatic conflict resolution.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="source">Datasource for save read.</param>
        /// <param name="resolutionStrategy">Resolution strategy.</param>
        /// <param name="callback">Callback.</param>
        void OpenWithAutomaticConflictResolution(string filename,
                                                DataSource source,
                                                ConflictResolutionStrategy resolutionStrategy,
                                                Action<SavedGameRequestStatus,
                                                ISavedGameMetadata> callback);

        /// <summary>
        /// Opens the with manual conflict resolution.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="source">Datasource for save read.</param>
        /// <param name="prefetchDataOnConflict">If set to <c>true</c> prefetch data on conflict.</param>
        /// <param name="conflictCallback">Conflict callback.</param>
        /// <param name="completedCallback">Completed callback.</param>
        void OpenWithManualConflictResolution(string filename,
                                              DataSource source,
                                              bool prefetchDataOnConflict,
                                              ConflictCallback conflictCallback,
                                              Action<SavedGameRequestStatus,
                                              ISavedGameMetadata> completedCallback);

        /// <summary>
        /// Reads the binary data.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="completedCallback">Completed callback.</param>
        void ReadBinaryData(ISavedGameMetadata metadata,
                            Action<SavedGameRequestStatus, byte[]> completedCallback);

        /// <summary>
        /// Shows the select saved game UI.
        /// </summary>
        /// <param name="uiTitle">User interface title.</param>
        /// <param name="maxDisplayedSavedGames">Max displayed saved games.</param>
        /// <param name="showCreateSaveUI">If set to <c>true</c> show create save user interface.</param>
        /// <param name="showDeleteSaveUI">If set to <c>true</c> show delete save user interface.</param>
        /// <param name="callback">Callback.</param>
        void ShowSelectSavedGameUI(string uiTitle,
                                   uint maxDisplayedSavedGames,
                                   bool showCreateSaveUI,
                                   bool showDeleteSaveUI,
                                   Action<SelectUIStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Commits the update.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        /// <param name="updateForMetadata">Update for metadata.</param>
        /// <param name="updatedBinaryData">Updated binary data.</param>
        /// <param name="callback">Callback.</param>
        void CommitUpdate(ISavedGameMetadata metadata,
                          SavedGameMetadataUpdate updateForMetadata,
                          byte[] updatedBinaryData,
                          Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Fetches all saved games.
        /// </summary>
        /// <param name="source">Datasource to use</param>
        /// <param name="callback">Callback.</param>
        void FetchAllSavedGames(DataSource source,
                                Action<SavedGameRequestStatus,
                                List<ISavedGameMetadata>> callback);

        /// <summary>
        /// Delete the specified metadata.
        /// </summary>
        /// <param name="metadata">Metadata.</param>
        void Delete(ISavedGameMetadata metadata);
    }

    /// <summary>
    /// Metadata about a saved game.
    /// </summary>
    public interface ISavedGameMetadata
    {
        /// <summary>
        /// Gets a value indicating whether this <see cref="ISavedGameMetadata"/> is open.
        /// </summary>
        bool IsOpen
        {
            // Read and commit calls take metadata from the open calls. Check this flag before
            // using metadata obtained another way, such as from FetchAllSavedGames or the picker,
            // and reopen it by Filename if it is not open.
            get;
        }

        /// <summary>
        /// Gets a value indicating filename
        /// </summary>
        string Filename
        {
            // This is the same name the open calls take. Reopening a save chosen from the list or
            // the picker goes through this value.
            get;
        }

        /// <summary>
        /// Gets description.
        /// </summary>
        string Description
        {
            // This interface has no setter. A new description can only be supplied through the
            // SavedGameMetadataUpdate passed to CommitUpdate.
            get;
        }

        /// <summary>
        /// Gets a URL to an image of a screenshot, if one was provided.
        /// </summary>
        string CoverImageURL
        {
            // Holds a location rather than image bytes, so showing the cover means loading it
            // separately from the save data.
            get;
        }

        /// <summary>
        /// Gets total time played
        /// </summary>
        TimeSpan TotalTimePlayed
        {
            // This is the value the UseLongestPlaytime strategy compares between the two
            // conflicting versions. It is therefore worth updating it on every commit.
            get;
        }

        /// <summary>
        /// Gets a last modified timestamp.
        /// </summary>
        DateTime LastModifiedTimestamp
        {
            // A manual ConflictCallback can compare this value, along with TotalTimePlayed,
            // between the original and unmerged metadata to decide which version to keep.
            get;
        }
    }

    /// <summary>
    /// Interface for resolving conflicts.
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>
        /// Choose the specified metadata.
        /// </summary>
        /// <param name="chosenMetadata">Metadata.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);

        /// <summary>
        /// Resolves Manual Conflict.
        /// </summary>
        /// <param name="chosenMetadata">Chosen metadata.</param>
        /// <param name="metadataUpdate">Metadata update.</param>
        /// <param name="updatedData">Updated data.</param>
        void ResolveConflict(ISavedGameMetadata chosenMetadata,
                             SavedGameMetadataUpdate metadataUpdate,
                             byte[] updatedData);
    }

    /// <summary>
    /// Strategies for resolving conflicts
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// Uses save with longest playtime
        /// </summary>
        UseLongestPlaytime = 0,

        /// <summary>
        /// Uses the local version
        /// </summary>
        UseOriginal = 1,

        /// <summary>
        /// Uses the version from the cloud
        /// </summary>
        UseUnmerged = 2,

        /// <summary>
        /// Use when a custom manual conflict resolution is needed
        /// </summary>
        UseManual = 3,

        /// <summary>
        /// Use the last known saved game that is shared among devices
        /// </summary>
        UseLastKnownGood = 4,

        /// <summary>
        /// Use the most recently saved game that's shared among devices. WARNING! using this may mean losing progress
        /// </summary>
        UseMostRecentlySaved = 5,
    }

    /// <summary>
    /// Status code for Saved Game requests
    /// </summary>
    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// Status is ok
        /// </summary>
        Success = 1,

        /// <summary>
        /// Timeout waiting for a response
        /// </summary>
        TimeoutError = -1,

        /// <summary>
        /// Internal error
        /// </summary>
        InternalError = -2,

        /// <summary>
        /// User has signed out or not authenticated
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// Bad input used (e.g. invalid filename)
        /// </summary>
        BadInputError = -4,
    }

    /// <summary>
    /// Status code for User Interface requests
    /// </summary>
    public enum SelectUIStatus
    {
        /// <summary>
        /// User selected a saved game
        /// </summary>
        SavedGameSelected = 1,

        /// <summary>
        /// User canceled the operation
        /// </summary>
        UserClosedUI = 2,

        /// <summary>
        /// Internal Error
        /// </summary>
        InternalError = -1,

        /// <summary>
        /// Request timed out
        /// </summary>
        TimeoutError = -2,

        /// <summary>
        /// User is not authenticated
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// Bad input used
        /// </summary>
        BadInputError = -4
    }

    /// <summary>
    /// Delegate that can be passed when a conflict is found when opening a game.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver,
                                          ISavedGameMetadata original,
                                          byte[] originalData,
                                          ISavedGameMetadata unmerged,
                                          byte[] unmergedData);
}
