/*
 * Runs a test screen for ZaldaVoServices calls: OnGUI draws an 18-cell grid of buttons, six per
 * row, and most cells start one service request. Update lets a keyboard key, or a gamepad stick
 * plus Fire1, trigger the same action for the cell with the matching index. PollStick moves
 * selectedIndex around the grid, and IncrementPosition tints the button whose running itemposition
 * equals it, so both input paths share one cell numbering. Start subscribes handlers to the
 * service's events, and they write each result or error as text into three strings that OnGUI
 * shows near the bottom.
 */
using UnityEngine;
using LanreTro;

public class ExampleServiceRequests : MonoBehaviour 
{
	/// <summary>
	/// Cell size is one sixth of the screen, rounded up, and is computed once when the component is
	/// created; on a 1920x1080 screen a cell is 320x180, so six columns fill the width.
	/// </summary>
	private int	width						=	(int)Mathf.Ceil(Screen.width / 6f);
	private int	height					=	(int)Mathf.Ceil(Screen.height / 6f);
	/// <summary>
	/// Grid cell highlighted for gamepad selection, kept in 0..17 by PollStick.
	/// </summary>
	private int	selectedIndex		=	1;
	/// <summary>
	/// Layout cursor for OnGUI: itemposition counts the buttons drawn so far, position is the
	/// column 0..5 and row is the grid row; OnGUI resets all three on each pass.
	/// </summary>
	private int	itemposition		=	0;
	private int	row							=	0;
	private int	position				=	0;
	/// <summary>
	/// Time before which PollStick ignores the stick, giving one step per 0.25 seconds while the
	/// stick is held.
	/// </summary>
	private float	timedelay			=	0.0f;

	string[] downloadNames = new string[]{"DownloadPackage","DownloadResource"};

	/// <summary>
	/// Labels for cells 2 onward; for most entries, the letter in parentheses is the key Update
	/// checks for the same call.
	/// </summary>
	string[] names = new string[]{"(q)LeaderBoard_GetTop50","(w)LeaderBoard_GetRange","(e)LeaderBoard_GetNearest","(r)LeaderBoard_SaveScore","(t)Game_SaveState","(y)Game_LoadState","(u)Achievement_GetAllAchievements", "(i)Achievement_SetAchievmentComplete", "(o)Analytics_ApplicationEvent", "Analytics_StartGame", "Analytics_EndGame",  "(p)Analytics_GameEvent", "(a)InAppPurchase_GetPurchasedItems","(s)InAppPurchase_GetItemsForPurchase","(d)InAppPurchase_PurchaseItem","(f)InAppPurchase_GetPurchasedItemURL"}; 


	/// <summary>
	/// Texts shown in the three bottom result columns; the event handlers overwrite them and
	/// ClearResults restores these placeholders.
	/// </summary>
	string testJNIresponse = "(no testJNI response)";
	string downloadResponse = "(no download response)";
	string databaseResponse = "(no database response)";
	
	#region events
	public Achievements achievements;
	public LeaderboardDataItem leaderboardData;
	
	/// <summary>
	/// Subscribes to the ZaldaVoServices.Events events, then resets the on-screen results.
	/// </summary>
	void Start()
	{
		// Handlers only store text, and requests start from Update or OnGUI, so subscribing in
		// Start happens before any request can be made.
		LanreTro.ZaldaVoServices.Events.OnLeaderBoardGetTop50Success += OnLeaderBoardGetTop50Success;
		LanreTro.ZaldaVoServices.Events.OnAchievementGetAllAchievementsSuccess += OnAchievementGetAllAchievementsSuccess;
		LanreTro.ZaldaVoServices.Events.OnAchievementSetAchievementCompleteSuccess += OnAchievementSetAchievementCompleteSuccess;
		LanreTro.ZaldaVoServices.Events.OnAnalyticsGameEventSuccess += OnAnalyticsGameEventSuccess;
		LanreTro.ZaldaVoServices.Events.OnDownloadFailed += OnDownloadFailed;
		LanreTro.ZaldaVoServices.Events.OnDownloadProgress += OnDownloadProgress;
		LanreTro.ZaldaVoServices.Events.OnDownloadSuccess += OnDownloadSuccess;
		LanreTro.ZaldaVoServices.Events.OnGameLoadStateSuccess += OnGameLoadStateSuccess;
		LanreTro.ZaldaVoServices.Events.OnGameSaveStateSuccess += OnGameSaveStateSuccess;
		LanreTro.ZaldaVoServices.Events.OnInAppPurchaseGetItemsForPurchaseSuccess += OnInAppPurchaseGetItemsForPurchaseSuccess;
		LanreTro.ZaldaVoServices.Events.OnInAppPurchaseGetPurchasedItemsSuccess += OnInAppPurchaseGetPurchasedItemsSuccess;
		LanreTro.ZaldaVoServices.Events.OnInAppPurchaseGetPurchasedItemURLSuccess += OnInAppPurchaseGetPurchasedItemURLSuccess;
		LanreTro.ZaldaVoServices.Events.OnInAppPurchasePurchaseItemSuccess += OnInAppPurchasePurchaseItemSuccess;
		LanreTro.ZaldaVoServices.Events.OnLeaderBoardGetNearestSuccess += OnLeaderBoardGetNearestSuccess;
		LanreTro.ZaldaVoServices.Events.OnLeaderBoardGetRangeSuccess += OnLeaderBoardGetRangeSuccess;
		LanreTro.ZaldaVoServices.Events.OnLeaderBoardSaveScoreSuccess += OnLeaderBoardSaveScoreSuccess;
		LanreTro.ZaldaVoServices.Events.OnDatabaseFailed += OnDatabaseFailed;
		ClearResults();
	}
	void OnLeaderBoardGetTop50Success(LanreTro.LeaderboardData data)
	{
		// Every leaderboard, achievement, purchase, save and analytics reply, and
		// OnDatabaseFailed's code, overwrite the same string, so only the latest reply is shown.
		databaseResponse = data.ToString();
	}
	void OnLeaderBoardGetRangeSuccess(LanreTro.LeaderboardData data)
	{
		databaseResponse = data.ToString();
	}
	void OnLeaderBoardGetNearestSuccess(LanreTro.LeaderboardData data)
	{
		databaseResponse = data.ToString();
	}
	void OnLeaderBoardSaveScoreSuccess(string res)
	{
		databaseResponse = res.ToString();
	}
	void OnAchievementGetAllAchievementsSuccess(LanreTro.Achievements data)
	{
		databaseResponse = data.ToString();
	}
	void OnAchievementSetAchievementCompleteSuccess(string res)
	{
		databaseResponse = res.ToString();
	}
	void OnInAppPurchaseGetPurchasedItemsSuccess(LanreTro.AppItems data)
	{
		databaseResponse = data.ToString();
	}
	void OnInAppPurchaseGetItemsForPurchaseSuccess(LanreTro.AppItems data)
	{
		databaseResponse = data.ToString();
	}
	void OnInAppPurchaseGetPurchasedItemURLSuccess(LanreTro.AppItems data)
	{
		databaseResponse = data.ToString();
	}
	void OnInAppPurchasePurchaseItemSuccess(bool res)
	{
		databaseResponse = res.ToString();
	}
	void OnGameSaveStateSuccess(string res)
	{
		databaseResponse = res.ToString();
	}
	void OnGameLoadStateSuccess(LanreTro.GameSaveData data)
	{
		databaseResponse = data.ToString();
	}
	void OnDatabaseFailed(string code)
	{
		databaseResponse = code.ToString();
	}
	void OnAnalyticsGameEventSuccess(string res)
	{
		databaseResponse = res.ToString();
	}
	void OnDownloadSuccess(string url, string text)
	{
		// Success, failure and progress all write downloadResponse, so whichever download event
		// arrives last is what the screen shows.
		downloadResponse = text;
	}
	void OnDownloadFailed(string url, string errorCode)
	{
		downloadResponse = errorCode;
	}
	void OnDownloadProgress(string url, int progress)
	{
		downloadResponse = progress.ToString();
	}
	
	#endregion
	
	/// <summary>
	/// Called from Start and from the clear-results cell (index 16).
	/// </summary>
	void ClearResults()
	{
		testJNIresponse = "(no testJNI response)";
		downloadResponse = "(no download response)";
		databaseResponse = "(no database response)";
	}
	/// <summary>
	/// Moves the cursor to the next cell and sets GUI.color for the button drawn next. After column
	/// 5 it wraps to column 0 of the next row, so the 7th button (itemposition 6) lands at position
	/// 0, row 1. Red marks the cell whose itemposition equals selectedIndex.
	/// </summary>
	void IncrementPosition()
	{
		itemposition++;
		position++;
	    if(position>5)
		{
			position=0;
			row++;
		}
		if( itemposition == selectedIndex )
			GUI.color = Color.red;
		else
			GUI.color = Color.white;
	}
	/// <summary>
	/// Left pixel edge of the current cell; with width 320, column 2 starts at 640.
	/// </summary>
	int X()
	{
		return position*width;
	}
	/// <summary>
	/// Top pixel edge of the current row, measured down from the top of the screen as GUI
	/// coordinates are.
	/// </summary>
	int Y()
	{
		return row*height;
	}
	/// <summary>
	/// Moves the selection one cell left or right, or six cells (one row) up or down, when an axis
	/// passes 0.9. Horizontal and vertical can both apply in one poll, and each restarts the 0.25 s
	/// delay. Up subtracts 6 because row 0 is drawn at the top.
	/// </summary>
	void PollStick()
	{
		if(timedelay > Time.time)
			return;
		if( Input.GetAxis("Horizontal") > 0.9f)
		{
			selectedIndex++;
			timedelay = Time.time + 0.25f;
		}
		if( Input.GetAxis("Horizontal") < -0.9f)
		{
			selectedIndex--;
			timedelay = Time.time + 0.25f;
		}
		if( Input.GetAxis("Vertical") > 0.9)
		{
			selectedIndex = selectedIndex - 6;
			timedelay = Time.time + 0.25f;
		}
			
		if( Input.GetAxis("Vertical") < -0.9)
		{
			selectedIndex = selectedIndex + 6;
			timedelay = Time.time + 0.25f;
		}
		// A single poll can lower the index by at most 7 (1 + 6), so adding 18 once is enough to
		// make it non-negative. For example, 2 - 6 = -4 becomes 14.
		if( selectedIndex < 0)
			selectedIndex = selectedIndex + 18;
		// Wraps overflow back into 0..17: 17 + 1 = 18 becomes 0, and 15 + 6 = 21 becomes 3,
		// keeping the column and wrapping to the top row.
		selectedIndex = selectedIndex %18;
	}
	/// <summary>
	/// Returns true when Fire1 is pressed past 0.9 while the given cell is selected, at most once
	/// per 0.25 s. timebutton is shared by all indices, so once one cell fires, later checkButton
	/// calls in the same Update return false.
	/// </summary>
	bool checkButton(int index)
	{
		if(Time.time - timebutton < 0.25f )
		    return false;
		bool down =  Input.GetAxis("Fire1") > 0.9f && selectedIndex == index;
		if(down)
			timebutton=Time.time;
		return down;
	}
	string valueFire1 = string.Empty;
	float timebutton=0f;
	string mousepos = string.Empty;
	string inputString = string.Empty;

    void Update()
    {
		// Fire1's axis value and the typed characters are captured as text only for display in
		// OnGUI's debug row.
		valueFire1 = Input.GetAxis("Fire1").ToString();
		// The stick is polled before the checkButton calls, so a Fire1 press in the same frame
		// acts on the updated selection.
		PollStick();
		mousepos = Input.mousePosition.ToString();
       	inputString = Input.inputString;
			// Each index matches the cell of the same number in OnGUI. Where a key is listed
			// first, || skips checkButton on a key press, leaving the Fire1 debounce untouched.
			if (checkButton (0))
			ZaldaVoServices.DownloadPackage( "http://download.thinkbroadband.com/5MB.zip" );
		if (checkButton(1))
			ZaldaVoServices.DownloadResource( "http://www.textfiles.com/100/914bbs.txt" );
		if (Input.GetKeyUp (KeyCode.Q) || checkButton(2))
			ZaldaVoServices.LeaderBoard_GetTop50(0);
		if (Input.GetKeyUp (KeyCode.W) || checkButton(3))
			ZaldaVoServices.LeaderBoard_GetRange(0,50,0);
		if (Input.GetKeyUp (KeyCode.E) || checkButton(4))
			ZaldaVoServices.LeaderBoard_GetNearest(2000,true,0);
		if (Input.GetKeyUp (KeyCode.R) || checkButton(5))
			ZaldaVoServices.LeaderBoard_SaveScore( 10000, 0 );
		if (Input.GetKeyUp (KeyCode.T) || checkButton(6))
			ZaldaVoServices.Game_SaveState(null,1);
		if (Input.GetKeyUp (KeyCode.Y) || checkButton(7))
			ZaldaVoServices.Game_LoadState(0);
		if (Input.GetKeyUp (KeyCode.U) || checkButton(8))
			ZaldaVoServices.Achievement_GetAllAchievements(0);
		if (Input.GetKeyUp (KeyCode.I) || checkButton(9))
			ZaldaVoServices.Achievement_SetAchievementComplete("10101",0);
		if (Input.GetKeyUp (KeyCode.P) || checkButton(10))
			ZaldaVoServices.Analytics_GameEvent ("gameevent", 0);
		if (Input.GetKeyUp (KeyCode.A) || checkButton(11))
			ZaldaVoServices.InAppPurchase_GetPurchasedItems(0);
		if (Input.GetKeyUp (KeyCode.S) || checkButton(12))
			ZaldaVoServices.InAppPurchase_GetItemsForPurchase(0);
		if (Input.GetKeyUp (KeyCode.D) || checkButton(13))
			ZaldaVoServices.InAppPurchase_PurchaseItem( "16", 0 );
		if (Input.GetKeyUp (KeyCode.F) || checkButton(14))
			ZaldaVoServices.InAppPurchase_GetPurchasedItemURL( "16", 0 );
		// Cells 0, 1 and 15 to 17 have no key and respond only to the gamepad.
		if (checkButton(15))
			ZaldaVoServices.TestJNI();
		if (checkButton(16))
			ClearResults();
		if (checkButton(17))
			Application.Quit();
				
    }
	float columnWidth;
	 void OnGUI()
    {
		// Result labels split the width into thirds and sit 150 px above the bottom, with a debug
		// row (screen height, typed characters, Fire1 value) 50 px higher; on a 1080-pixel screen
		// the rows start at y 930 and 880.
		columnWidth = Screen.width / 3f;
		// OnGUI can run more than once per frame, so the grid cursor must restart at cell 0,
		// column 0, row 0 on every pass.
		itemposition = 0;
		GUI.Label (new Rect(0,Screen.height - 150,columnWidth,100),testJNIresponse);
		GUI.Label (new Rect(columnWidth,Screen.height - 150,columnWidth,100),downloadResponse);
		GUI.Label (new Rect(columnWidth*2,Screen.height - 150,columnWidth,100),databaseResponse);

		GUI.Label (new Rect(0,Screen.height - 200,columnWidth,100),Screen.height.ToString() );
		GUI.Label (new Rect(columnWidth,Screen.height - 200,columnWidth,100),inputString);
		GUI.Label (new Rect(columnWidth*2,Screen.height - 200,columnWidth,100),valueFire1);

		position=0;row=0;
		// IncrementPosition only colours the button after it, so the first cell's colour is set
		// here.
		if( itemposition == selectedIndex )
			GUI.color = Color.red;
		else
			GUI.color = Color.white;
		//row1
		if (GUI.Button ( new Rect( X(), Y(), width, height), downloadNames[0] ) )
			ZaldaVoServices.DownloadPackage( "http://download.thinkbroadband.com/5MB.zip" );
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), downloadNames[1] ) )
			ZaldaVoServices.DownloadResource( "http://www.textfiles.com/100/914bbs.txt" );
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[0] ) )
			ZaldaVoServices.LeaderBoard_GetTop50(0);
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[1] ) )
		{
			// Mouse clicks send their own test arguments, which can differ from what Update sends
			// for the same cell; GetRange gets (0,2,0) here and (0,50,0) there.
			ZaldaVoServices.LeaderBoard_GetRange(0,2,0);
		}
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[2] ) )
		{
			ZaldaVoServices.LeaderBoard_GetNearest(7,true,0);
		}
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[3] ) )
		{
			ZaldaVoServices.LeaderBoard_SaveScore( 1234, 0 );
		}
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[4] ) )
		{
			byte[] bytes = new byte[] {9, 1, 2, 3, 4};
			ZaldaVoServices.Game_SaveState(bytes, 0);
		}
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[5] ) )
		{
			ZaldaVoServices.Game_LoadState(0);
		}
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[6] ) )
		{
			ZaldaVoServices.Achievement_GetAllAchievements(0);
		}
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[7] ) )
		{
			ZaldaVoServices.Achievement_SetAchievementComplete("234",0);
		}
		IncrementPosition();
		// From this cell on, the label index is the cell index plus one: cell 10 shows names[11].
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[11] ) )
		{
			ZaldaVoServices.Analytics_GameEvent ("gameevent", 0);
		}
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[12] ) )
		{
			ZaldaVoServices.InAppPurchase_GetPurchasedItems(0);
		}
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[13] ) )
		{
			ZaldaVoServices.InAppPurchase_GetItemsForPurchase(0);
		}
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[14] ) )
		{
			ZaldaVoServices.InAppPurchase_PurchaseItem( "20", 0 );
		}
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), names[15] ) )
		{
			ZaldaVoServices.InAppPurchase_GetPurchasedItemURL( "20", 0 );
		}
		IncrementPosition();
		// The last three cells (15 to 17) show literal labels rather than names entries.
		if (GUI.Button ( new Rect( X(), Y(), width, height), "test JNI" ) )
				ZaldaVoServices.TestJNI();
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), "clear results" ) )
				ClearResults();
		IncrementPosition();
		if (GUI.Button ( new Rect( X(), Y(), width, height), "exit" ) )
			Application.Quit();
		// This final call moves itemposition to 18, which no selectedIndex can equal, so GUI.color
		// is left white.
		IncrementPosition();
		
    }
}
