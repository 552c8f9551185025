/*
 * Attaches development scripts to scene objects with "add object component field=value" commands
 * and checks what they do: rows written to testTable in the game's SQLite database, a stroke
 * matched by the gesture recognizer, and a sprite frame cycle.
 */
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The development scripts of src/, attached from the player as a test scene would hold them.
    public class DevScriptTests
    {
        /// <summary>
        /// Reads testTable straight from game.db in insertion (rowid) order and joins the rows as
        /// "id=data" with spaces. The quotes in the expected strings are part of the stored values.
        /// </summary>
        static string Rows(string dataFolder)
        {
            using (SqliteConnection db = new SqliteConnection("data source=" + Path.Combine(dataFolder, "streaming", "DB", "game.db")))
            {
                db.Open();
                SqliteCommand query = db.CreateCommand();
                query.CommandText = "SELECT test_config_id || '=' || test_config_data FROM testTable ORDER BY rowid";
                using (SqliteDataReader reader = query.ExecuteReader())
                {
                    string rows = "";
                    while (reader.Read())
                        rows += reader.GetString(0) + " ";
                    return rows.Trim();
                }
            }
        }

        [Fact]
        public void Test1CreatesItsTableOnTheFirstRunAndUpdatesTheRowOnTheNext()
        {
            Play first = new Play().Do("add DB Test1", "wait 0.1");
            Assert.Equal("'001'='111111' '002'='222222'", Rows(first.DataFolder));

            // A second game on the same data folder finds the table already there; the script then
            // appends "_001" to both columns of row 001 and leaves row 002 unchanged.
            new Play(first.DataFolder).Do("add DB Test1", "wait 0.1");
            Assert.Equal("'001_001'='111111_001' '002'='222222'", Rows(first.DataFolder));
        }

        [Fact]
        public void TestFingerCloudRecognizesADrawnStroke()
        {
            Play play = new Play().Do("add Gestures PointCloudRegognizer Templates=res:Gestures/Line", "add Gestures DragRecognizer",
                "add Gestures TestFingerCloud", "wait 0.2", "drag Gestures 300 300 1", "wait 0.5");
            Assert.True(play.Logged("Match Line"));
        }

        [Fact]
        public void SpriteTestFlipsItsImageAtItsFrameRate()
        {
            Play play = new Play().Do("add Flip SpriteTest spriteList=res:Frames/a;res:Frames/b;res:Frames/c framesPerSecond=10");
            Image image = GameObject.Find("Flip").GetComponent<Image>();
            // At 10 frames per second each frame lasts 0.1 s: at 0.15 s the second frame b shows,
            // at 0.25 s c, and at 0.35 s it wraps back to a.
            play.Do("wait 0.15");
            Assert.Equal("b", image.sprite.name);
            play.Do("wait 0.1");
            Assert.Equal("c", image.sprite.name);
            play.Do("wait 0.1");
            Assert.Equal("a", image.sprite.name);
        }
    }
}
