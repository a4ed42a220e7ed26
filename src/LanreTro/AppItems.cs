/*
 * Maps a JSON reply of the shape {action, body:{isOK, screenId, message, application[]}} onto
 * typed objects with LitJson, and exposes its item list and the purchase outcome.
 */
using LitJson;

namespace LanreTro
{
	public class AppItems 
	{
		class AppItemsJson{
			public string action;
			public BodyElement body;
		}
		class BodyElement{
			public bool isOK;
			public string screenId;
			public string message;
			public AppItem[] application;
		}

		private AppItemsJson existingCollection;
		
		public AppItems (string jsonString)
		{
			existingCollection = JsonMapper.ToObject <AppItemsJson> (jsonString);
		}
		
		public AppItem[] GetEntries(){
			return existingCollection.body.application;
		}

		public bool GetPurchaseResult()
		{
			// True only when the body's message is exactly "CLOSEPAYMENT".
			return existingCollection.body.message.Equals("CLOSEPAYMENT");
		}
	}

	public class AppItem
	{
		public string tag;
		public string name;
		public double price;
		public string url;
	}
}
