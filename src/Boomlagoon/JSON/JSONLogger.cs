/*
 * Routes the JSON library's log messages and errors into Unity's console, giving the parsing code
 * one place where all of its diagnostic output is sent.
 */
using UnityEngine;
using System;

namespace Boomlagoon.JSON
{
    #region JSONLogger class
    /// <summary>
    /// Utilities class that writes log messages and errors.
    /// </summary>
    internal static class JSONLogger
    {
        /// <summary>
        /// Logs a message.
        /// </summary>
        /// <param name="str">String to log.</param>
        public static void Log(string str)
        {
            Debug.Log(str);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="str">Error to log.</param>
        public static void Error(string str)
        {
            // Uses Unity's error channel, so these entries appear as errors rather than plain
            // messages in the console.
            Debug.LogError(str);
        }
    }
    #endregion JSONLogger class
}
