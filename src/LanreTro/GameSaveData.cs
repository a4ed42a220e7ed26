/*
 * Parses a loaded game-state reply with LitJson and turns the encoded state in body.appSecret back
 * into bytes.
 */
using UnityEngine;
using LitJson;
using System.Text;
using System;

namespace LanreTro
{
	public class GameSaveData {
		class GameSaveDataJson{
			public string action;
			public GameData body;
		}
		class GameData{
			public string appSecret;
			public string screenId;
			public string message;
			public bool isOK;
			public int state;
			public bool isExceed;
			public bool isCompeted;
			public JsonData scoreData;
			public JsonData otherData;
			public string updateDateTime;
			public string scoreType;
		}
		
		private GameSaveDataJson existingCollection;
		
		public GameSaveData (string jsonString)
		{
			existingCollection = JsonMapper.ToObject <GameSaveDataJson> (jsonString);
		}
		
		public byte[] scoreData{
			get{
				// Three decoding steps: Base64 to bytes, those bytes to text with the default
				// encoding, then that text read as hex pairs by StringToByteArray, so text "0aff"
				// yields {0x0a, 0xff}.
				return ZaldaVoServices.StringToByteArray(System.Text.Encoding.Default.GetString (Convert.FromBase64String(existingCollection.body.appSecret)));
			}
		}
	}
}
