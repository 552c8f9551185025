/*
 * Saves a character's type, name, outfit and face choices as JSON through LitJson, and reads them
 * back. Outfits are stored as one string in which every key is prefixed by ';'. Faces are stored
 * as ';'-separated "step,value" pairs. The Get methods split these strings back into a list and a
 * dictionary. JsonMapper writes the public fields, so renaming a field changes the saved format
 * and breaks older records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class TallenorCharacterRecordData
	{
		public string characterType = String.Empty;
		public string clothesContentString = String.Empty;
		public string faceContentString = String.Empty;
		public string characterName = String.Empty;

		public TallenorCharacterRecordData() {
		}

		/// <summary>
		/// The JSON must be an object, or the IDictionary cast throws. A missing key falls back to
		/// a default: the type becomes "None" and the other strings become empty.
		/// </summary>
		public TallenorCharacterRecordData (string pRecordData) {
			JsonData dressData = JsonMapper.ToObject(pRecordData);
			IDictionary dressDict = (IDictionary)dressData;
			this.characterType = dressDict.Contains("characterType") ? dressData["characterType"].ToString() : "None";
			this.clothesContentString = dressDict.Contains("clothesContentString") ? dressData["clothesContentString"].ToString() : String.Empty;
			this.faceContentString = dressDict.Contains("faceContentString") ? dressData["faceContentString"].ToString() : String.Empty;
			this.characterName = dressDict.Contains("characterName") ? dressData["characterName"].ToString() : String.Empty;
		}

		public TallenorCharacterRecordData (string pType, List<string> pClothesContent) {
			this.characterType = pType;
			this.clothesContentString = String.Empty;
			// Each key gets a leading ';', so ["hat","shoe"] gives ";hat;shoe" and an empty list
			// gives an empty string.
			foreach(string curKeyString in pClothesContent) {
				this.clothesContentString += ";" + curKeyString;
			}
		}

		public void SetCharacterType(string pType) {
			this.characterType = pType;
		}

		public void SetClothContentString(List<string> pClothesContent) {
			this.clothesContentString = String.Empty;
			foreach(string curKeyString in pClothesContent) {
				this.clothesContentString += ";" + curKeyString;
			}
		}

		public void SetFaceDataString(string pFaceDataString) {
			this.faceContentString = pFaceDataString;
		}

		public void SetCharacterName(string pNameString) {
			this.characterName = pNameString;
		}

		public string ToJsonString() {
			return JsonMapper.ToJson(this);
		}

		public List<string> GetRecordClothesList() {
			List<string> recordClothesList = new List<string>();
			// Splitting ";hat;shoe" yields "", "hat" and "shoe". The empty piece that the leading
			// separator leaves is skipped.
			string[] clothKeys = this.clothesContentString.Split(';');
			for (int i = 0; i < clothKeys.Length; i++) {
				if (String.IsNullOrEmpty(clothKeys[i])) {
					continue;
				}
				recordClothesList.Add(clothKeys[i]);
			}
			return recordClothesList;
		}

		public Dictionary<DesignFaceStep,int> GetRecordDesignFaceData () {
			Dictionary<DesignFaceStep,int> recordFaceData = new Dictionary<DesignFaceStep, int>();
			// Each entry looks like "Name,3". Name must parse as a DesignFaceStep value and the
			// number as an int, or Parse throws. If a step appears twice, the later value wins.
			string[] faceDataKeys = this.faceContentString.Split(';');
			for (int i = 0; i < faceDataKeys.Length; i++) {
				if (String.IsNullOrEmpty(faceDataKeys[i])) {
					continue;
				}
				string[] pair = faceDataKeys[i].Split(',');
				if (String.IsNullOrEmpty(pair[0])) {
					continue;
				}
				DesignFaceStep key = (DesignFaceStep)Enum.Parse(typeof(DesignFaceStep), pair[0]);
				if (recordFaceData.ContainsKey(key)) {
					recordFaceData.Remove(key);
				}
				int value = Int32.Parse(pair[1]);
				recordFaceData.Add(key, value);
			}
			return recordFaceData;
		} 

		public GameCharacterTypes GetRecordCharacterType() {
			// Throws unless characterType is the name of a GameCharacterTypes member. The "None"
			// default counts only if that enum defines it.
			return (GameCharacterTypes)Enum.Parse(typeof(GameCharacterTypes), this.characterType);
		}

		public string GetRecordCharacterName() {
			return this.characterName;
		}
	}
}
