/*
 * Opens the SQLite file under StreamingAssets/DB/game.db through a helper. It creates and seeds
 * testTable when FindTable returns 0; otherwise it updates the row whose id is '001'.
 */
using UnityEngine;
using TabTale.Zenmenia;

public class Test1 : MonoBehaviour {

	int counts;
	bool isExist;
	void Start () 
	{
		string dbStr = "data source=" + Application.streamingAssetsPath + "/DB/game.db";
		TallenorSqliteDBHelper db = new TallenorSqliteDBHelper(dbStr);

		counts = db.FindTable("testTable",dbStr);

		print(counts);
		if(counts  == 0)
		{
			print(counts);

			db.CreateTable("testTable",new string[] {"test_config_id","test_config_data"},new string[] {"text","text"});

			// The values carry their own single quotes, as do the update values and key below.
			db.InsertInto("testTable",new string[] {"'001'","'111111'"});
			db.InsertInto("testTable",new string[] {"'002'","'222222'"});

		}else
		{
			db.UpdateInto ("testTable",new string[] {"test_config_id","test_config_data"},
				new string[] {"'001_001'","'111111_001'"},"test_config_id","'001'");
		}


		// Closing comes last, after whichever branch ran.
		db.CloseSqlConnection();
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
