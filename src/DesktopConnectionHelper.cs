using UnityEngine;

public class DesktopConnectionHelper : MonoBehaviour {
	#region Constant Variables
	public string mGameSecreteKey;
	public string mKioskId;
	public string mPackageName;
	public string mProductName = "stick";
	public string mGameSticksVersion = "1";
	/// <summary>
	/// The platform server's address.
	/// </summary>
	public string mServerUrl = "http://localhost:8080";
	#endregion Constant Variables

	#region Member Variables
	/// <summary>
	/// Both are filled by DatabaseRequest after a "Connect" reply; mPackageName picks the app
	/// entry.
	/// </summary>
	public string mSessionId;
	public string mAppId;
	#endregion Member Variables

	#region Methods
	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start () {
		
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update () {
		
	}
	#endregion Methods
}
