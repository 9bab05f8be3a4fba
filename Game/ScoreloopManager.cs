using UnityEngine;
using System.Collections.Generic;

#if UNITY_BLACKBERRY
using Reign;

public class ScoreloopManager : ScoreManager
{
	public static GameObject TitleAchievementBoard;
	public static GameObject TitleAchievementBoardBackground;
	public static Renderer[] TitleIcons;
	public static TextMesh[] TitleNames;
	public static TextMesh[] TitleDescs;

	public static ScoreloopManager Singleton2 { get; private set; }
	
	private Texture BlackTexture;

	private System.Action<List<ScoreboardEntry>, bool> onComplete;
	
	protected override void Init()
	{
		base.Init();
		Debug.Log("CREATING: ScoreloopManager");
		Singleton2 = this;
		
		BlackTexture = (Texture)Resources.Load("BB10Achievements/BlackBerryAwardBackground");
		
		if (Reign.ScoreManager.IsAuthenticated)	return;

		Reign.LeaderboardDesc[] leaderboards = {
		new Reign.LeaderboardDesc { // 0 
			ID = "JL1_OVERALL"
		},
			new Reign.LeaderboardDesc { // 1
			Index = 1,
			ID = "JL1_W1L1"
		},
			new Reign.LeaderboardDesc { // 2
			Index = 2,
			ID = "JL1_W1L2"
		},
			new Reign.LeaderboardDesc { //3
			Index = 3,
			ID = "JL1_W1L3"
		},
			new Reign.LeaderboardDesc { //4
			Index = 4,
			ID = "JL1_W1L4"
		},
			new Reign.LeaderboardDesc { //5
			Index = 5,
			ID = "JL1_W1L5"
		},
			new Reign.LeaderboardDesc { //6
			Index = 6,
			ID = "JL1_W1L6"
		},
			new Reign.LeaderboardDesc { //7
			Index = 7,
			ID = "JL1_W1L7"
		},
			new Reign.LeaderboardDesc { //8
			Index = 8,
			ID = "JL1_W2L1"
		},
			new Reign.LeaderboardDesc { //9
			Index = 9,
			ID = "JL1_W2L10"
		},
			new Reign.LeaderboardDesc { //10
			Index = 10,
			ID = "JL1_W2L2"
		},
			new Reign.LeaderboardDesc { //11
			Index = 11,
			ID = "JL1_W2L3"
		},
			new Reign.LeaderboardDesc { //12
			Index = 12,
			ID = "JL1_W2L4"
		},
			new Reign.LeaderboardDesc { //13
			Index = 13,
			ID = "JL1_W2L5"
		},
			new Reign.LeaderboardDesc { //14
			Index = 14,
			ID = "JL1_W2L6"
		},
			new Reign.LeaderboardDesc { //15
			Index = 15,
			ID = "JL1_W2L7"
		},
			new Reign.LeaderboardDesc { //16
			Index = 16,
			ID = "JL1_W2L8"
		},
			new Reign.LeaderboardDesc { //17
			Index = 17,
			ID = "JL1_W2L9"
		},
			new Reign.LeaderboardDesc { //18
			Index = 18,
			ID = "JL1_W3L1"
		},
			new Reign.LeaderboardDesc { //19
			Index = 19,
			ID = "JL1_W3L10"
		},
			new Reign.LeaderboardDesc { //20
			Index = 20,
			ID = "JL1_W3L2"
		},
			new Reign.LeaderboardDesc { //21
			Index = 21,
			ID = "JL1_W3L3"
		},
			new Reign.LeaderboardDesc { //22
			Index = 22,
			ID = "JL1_W3L4"
		},
			new Reign.LeaderboardDesc { //23
			Index = 23,
			ID = "JL1_W3L5"
		},
			new Reign.LeaderboardDesc { //24
			Index = 24,
			ID = "JL1_W3L6"
		},
			new Reign.LeaderboardDesc { //25
			Index = 25,
			ID = "JL1_W3L7"
		},
			new Reign.LeaderboardDesc { //26
			Index = 26,
			ID = "JL1_W3L8"
		},
			new Reign.LeaderboardDesc { //27
			Index = 27,
			ID = "JL1_W3L9"
		},
		};
		
		Reign.AchievementDesc[] achievements = {
		new Reign.AchievementDesc {
			ID = Achievement.TapAnimals.ToString(),
			BB10_ScoreloopID = "tapanimals",
			DescOverride = "Click the animals in Cabin 200 times."
		},
		new Reign.AchievementDesc {
			ID = Achievement.Credits.ToString(),
			BB10_ScoreloopID = "credits",
			DescOverride = "Learn names of who made this game."
		},
		new Reign.AchievementDesc {
			ID = Achievement.LettersRanger.ToString(),
			BB10_ScoreloopID = "lettersranger",
			DescOverride = "Read all letters from Ranger Bob."
		},
		new Reign.AchievementDesc {
			ID = Achievement.LettersJill.ToString(),
			BB10_ScoreloopID = "lettersjill",
			DescOverride = "Read all letters from Jill Timber"
		},
		new Reign.AchievementDesc {
			ID = Achievement.RewatchCutscene.ToString(),
			BB10_ScoreloopID = "rewatchcutscene",
			DescOverride = "Re-watch a cutscene."
		},
		new Reign.AchievementDesc {
			ID = Achievement.UseSyrup15.ToString(),
			BB10_ScoreloopID = "usesyrup15",
			DescOverride = "Use 15 Syrups."
		},
		new Reign.AchievementDesc {
			ID = Achievement.UseSyrup50.ToString(),
			BB10_ScoreloopID = "usesyrup50",
			DescOverride = "Use 50 Syrups."
		},
		new Reign.AchievementDesc {
			ID = Achievement.UseSyrup100.ToString(),
			BB10_ScoreloopID = "usesyrup100",
			DescOverride = "Use 100 Syrups."
		},
		new Reign.AchievementDesc {
			ID = Achievement.Get1Painting.ToString(),
			BB10_ScoreloopID = "get1painting",
			DescOverride = "Get painting for Jack's cabin."
		},
		new Reign.AchievementDesc {
			ID = Achievement.HitAnimals10.ToString(),
			BB10_ScoreloopID = "hitanimals10",
			DescOverride = "Hit 10 animals."
		},
		new Reign.AchievementDesc {
			ID = Achievement.PlaidAll.ToString(),
			BB10_ScoreloopID = "plaidall",
			DescOverride = "Get plaid sash for every animal."
		},
		new Reign.AchievementDesc {
			ID = Achievement.GoldAll.ToString(),
			BB10_ScoreloopID = "goldall",
			DescOverride = "Get gold sash for every animal."
		},
		new Reign.AchievementDesc {
			ID = Achievement.SilverAll.ToString(),
			BB10_ScoreloopID = "silverall",
			DescOverride = "Get silver sash for every animal."
		},
		new Reign.AchievementDesc {
			ID = Achievement.BronzeAll.ToString(),
			BB10_ScoreloopID = "bronzeall",
			DescOverride = "Get bronze sash for every animal."
		},
		new Reign.AchievementDesc {
			ID = Achievement.BeatWorld1.ToString(),
			BB10_ScoreloopID = "beatworld1",
			DescOverride = "Beat World 1"
		},
		new Reign.AchievementDesc {
			ID = Achievement.BeatWorld2.ToString(),
			BB10_ScoreloopID = "beatworld2",
			DescOverride = "Beat World 2"
		},
		new Reign.AchievementDesc {
			ID = Achievement.BeatWorld3.ToString(),
			BB10_ScoreloopID = "beatworld3",
			DescOverride = "Beat World 3"
		},
		new Reign.AchievementDesc {
			ID = Achievement.BeatWorld4.ToString(),
			BB10_ScoreloopID = "beatworld4",
			DescOverride = "Beat World 4"
		},
		new Reign.AchievementDesc {
			ID = Achievement.GoalsComplete.ToString(),
			BB10_ScoreloopID = "goalscomplete",
			DescOverride = "Finish all of your errands."
		},
		new Reign.AchievementDesc {
			ID = Achievement.BuyFivePictures.ToString(),
			BB10_ScoreloopID = "buyfivepictures",
			DescOverride = "Buy five pictures."
		},
		new Reign.AchievementDesc {
			ID = Achievement.BuyAllBeards.ToString(),
			BB10_ScoreloopID = "buyallbeards",
			DescOverride = "Buy all the beards."
		},
		new Reign.AchievementDesc {
			ID = Achievement.OwnAllSyrupsAtOnce.ToString(),
			BB10_ScoreloopID = "ownallsyrupsatonce",
			DescOverride = "Own one of every syrup at once."
		},
		new Reign.AchievementDesc {
			ID = Achievement.SpendLogs5000.ToString(),
			BB10_ScoreloopID = "spendlogs5000",
			DescOverride = "Spend 5000 Logs in store."
		},
		new Reign.AchievementDesc {
			ID = Achievement.SpendLogs50000.ToString(),
			BB10_ScoreloopID = "spendlogs50000",
			DescOverride = "Spend 50000 Logs in store."
		},
		new Reign.AchievementDesc {
			ID = Achievement.SpendLogs100000.ToString(),
			BB10_ScoreloopID = "spendlogs100000",
			DescOverride = "Spend 100000 Logs in store."
		},
		new Reign.AchievementDesc {
			ID = Achievement.BeatLevel1Beard.ToString(),
			BB10_ScoreloopID = "beatlevel1beard",
			DescOverride = "Beat level with one beard on."
		},
		new Reign.AchievementDesc {
			ID = Achievement.BeatLevel3Beards.ToString(),
			BB10_ScoreloopID = "beatlevel3beards",
			DescOverride = "Beat level with three beards on."
		}
		};
		
		ScoreDesc ScoreManagerDesc = new ScoreDesc() {
			LeaderboardDescs       = leaderboards,
			AchievementDescs       = achievements,
			
			BB10_Scoreloop_ID	   = "YOUR_SCORELOOP_GAME_ID",
			BB10_Scoreloop_Secret  = "YOUR_SCORELOOP_GAME_SECRET",
			BB10_Scoreloop_Currency = "AMZ"
		};
		
		Reign.ScoreManager.Init(ScoreManagerDesc);
		Reign.ScoreManager.Authenticate(authenticateCallback);
	}

	private void authenticateCallback(bool succeeded)
	{
		Debug.Log ("UserID: " + Reign.ScoreManager.UserID);
		Debug.Log ("IsAuthenticated: " + Reign.ScoreManager.IsAuthenticated);
		
		if (succeeded)	Reign.ScoreManager.RequestAchievements (firstAchievementLoad);
	}

	private void firstAchievementLoad(Reign.Achievement[] achievements, bool succeeded)
	{
		ScoreloopManager.achievements = achievements;
	}
	
	public override void ReportLevelScore(WorldLevel level, int score)
	{
		base.ReportLevelScore(level, score);
		
		if (!Reign.ScoreManager.IsAuthenticated)	return;
		
		Reign.ScoreManager.ReportScore(level.ToLeaderboardId(), score, null);
	}
	
	public override void GetLeaderboard(WorldLevel level, System.Action<List<ScoreboardEntry>, bool> onComplete)
	{
		base.GetLeaderboard(level, onComplete);

		if (!Reign.ScoreManager.IsAuthenticated)	return;
		
		this.onComplete = onComplete;
		Reign.ScoreManager.RequestScores (level.ToLeaderboardId(), 0, 3, GetLeaderboardCallback);
	}
	
	private void GetLeaderboardCallback(LeaderboardScore[] scores, bool succeeded){
		if (!succeeded) {
			if (onComplete != null)
				onComplete(null, true);
			return;
		}
		
		List<ScoreboardEntry> newScores = new List<ScoreboardEntry>();
		
		foreach(Reign.LeaderboardScore score in scores) {
			ScoreboardEntry entry = new ScoreboardEntry();
			entry.score = (int)score.Score;
			entry.rank = score.Rank;
			entry.name = score.UserName;
			newScores.Add(entry);
		}
		
		if (onComplete != null)
			onComplete(newScores, false);
	}

	private static Reign.Achievement[] achievements;
	
	private Texture getAchievementTexture(Achievement achievement)
	{
		foreach(var ach in achievements)
		{
			if (achievement.ToString().ToLower() == ach.ID.ToLower())
			{
				return ach.AchievedImage;
			}
		}
		
		return null;
	}
	
	static List<Texture> showAchievementTextureQueue = new List<Texture>();
	
	void displayAchievement(Achievement achievement)
	{
		showAchievementTextureQueue.Add(getAchievementTexture(achievement));
	}
	
	static bool showAchievement = false;
	static float showAchievementFade;
	static float showAchievementOffset;
	static Texture showAchievementTexture;

	void OnGUI()
	{
		if (showAchievement)
		{
			GUI.matrix = Matrix4x4.identity;
			
			showAchievementFade -= Time.deltaTime;
			if (showAchievementFade <= 0.01f)
			{
				showAchievement = false;
				
				showAchievementTextureQueue.RemoveAt(0);
				return;
			}
			GUI.color = Color.white * Mathf.Max((showAchievementFade >= 1.0f ? 1.0f : showAchievementFade), 0.0f);
			float screenRatio = new Vector2(Screen.width, Screen.height).magnitude/new Vector2(1280.0f, 720.0f).magnitude;
			float size = 200.0f * screenRatio;
			float imageSize = size * 0.51f;
			float imageOffset = imageSize * 0.5f;

			showAchievementOffset *= 0.95f;
			float offset = showAchievementOffset * screenRatio;

			GUI.DrawTexture(new Rect(Screen.width-size+offset, Screen.height-size, size, size), BlackTexture);
			GUI.DrawTexture(new Rect(Screen.width - size*0.5f- imageOffset+offset, Screen.height - imageSize - 24.0f * screenRatio, imageSize, imageSize), showAchievementTexture);
		}
		else if (showAchievementTextureQueue.Count>0)
		{
			showAchievementTexture = showAchievementTextureQueue[0];
			showAchievementOffset = 200.0f;
			showAchievementFade = 8.0f;
			showAchievement = true;
		}
	}

	public override void ReportAchievement(Achievement achievement, float percentComplete)
	{
		base.ReportAchievement(achievement, percentComplete);
	
		if (!Reign.ScoreManager.IsAuthenticated)	return;
		if (percentComplete != 100.0f)		return;
		
		string achievementId = achievement.ToString();
		foreach(var ach in achievements)
		{
			if (ach.ID==achievementId && ach.IsAchieved)
			{
				Debug.Log ("Already has Achievement: " + ach.ID);
				return;
			}
		}
		
		Reign.ScoreManager.ReportAchievement (achievementId, succeeded => ReportAchievementCallback(achievement, succeeded));

	}
	private void ReportAchievementCallback(Achievement achievement, bool succeeded)
	{
		if (succeeded){		
			displayAchievement(achievement);
		}
	}

	public static bool showingAchievementBoard;
	private static float showingAchievementBoardPos;

	void Update()
	{
		if (TitleAchievementBoard==null)	return;

		float pos = 0.0f;
		if (!showingAchievementBoard)	pos = 226.0f;
		else							pos = 92.0f;					
		
		showingAchievementBoardPos += (pos-showingAchievementBoardPos)*0.1f;
		var tempVect = TitleAchievementBoard.transform.position;
		tempVect.y = showingAchievementBoardPos;
		TitleAchievementBoard.transform.position = tempVect;
	}

	public override void ShowAchievements()
	{
		base.ShowAchievements();
		
		if (!Reign.ScoreManager.IsAuthenticated)	return;
		
		Reign.ScoreManager.RequestAchievements(ShowAchievementsCallback);
	}
	
	private static int achievementOffset;
	
	private void ShowAchievementsCallback(Reign.Achievement[] achievements, bool succeeded)
	{
		if (!succeeded)	return;

		ScoreloopManager.achievements = achievements;

		achievementOffset = 0;
		
		TitleAchievementBoardBackground.SetActive(true);
		updateAchievementDisplay();
		showingAchievementBoardPos = TitleAchievementBoard.transform.position.y;
		showingAchievementBoard = true;
	}
	
	public override void HideAchievements()
	{
		base.HideAchievements();
		
		showingAchievementBoard = false;
		TitleAchievementBoardBackground.SetActive(false);
	}
	
	private void updateAchievementDisplay()
	{
		for(int i=0; i < 10; i++)
		{
			if (i+achievementOffset >= achievements.Length) {
				TitleIcons[i].renderer.enabled = false;
				TitleNames[i].text = string.Empty;
				TitleDescs[i].text = string.Empty;			
			} else {
				TitleIcons[i].renderer.enabled = true;
				int offsetI = i+achievementOffset;
				if (achievements[offsetI].IsAchieved)
				{
					TitleIcons[i].renderer.material.mainTexture = achievements[offsetI].AchievedImage;
					
					TitleNames[i].color = Color.white;
					TitleDescs[i].color = Color.white;
				} else {
					TitleIcons[i].renderer.material.mainTexture = achievements[offsetI].UnachievedImage;
					
					Color titleColor = new Color(0.8f, 0.8f, 0.8f);
					TitleNames[i].color = titleColor;
					TitleDescs[i].color = titleColor;
				}

				TitleNames[i].text = achievements[offsetI].Name;
				TitleDescs[i].text = achievements[offsetI].Desc;
			}
		}
	}

	public override void ShowNextAchievements()
	{
		base.ShowNextAchievements();
		
		if (achievementOffset+10 >= achievements.Length)	return;
		
		achievementOffset += 10;
		
		updateAchievementDisplay();
	}
	
	public override void ShowPrevAchievements()
	{
		base.ShowPrevAchievements();

		achievementOffset -= 10;
		if (achievementOffset < 0)
			achievementOffset = 0;
		
		updateAchievementDisplay();
	}
}
#endif
