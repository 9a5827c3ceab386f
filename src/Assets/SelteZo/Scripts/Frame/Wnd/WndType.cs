//***********************************************************
// WndType
//  Wnd 의 종류. Wnd.SetType() 에서 정하고 FindChild / ShowChild 등의 키로 쓴다.
//  UIManager.Create 는 "u/" + type + "Wnd" 번들을 읽으므로 그 24 개는 클래스 이름과 같아야 한다.
//  (이름이 클래스와 다른 것: FriendsSerach = FriendsSearchWnd, BookRange = RangeWnd,
//   BookUnitInfo = UnitInfoWnd, LobbyEvent = EventWnd, LobbyEventPopUp = EventPopUpWnd,
//   GameTraining = GameTrainingTutorialWnd, LobbyNationWnd / OpponentSummonCardInfoWnd 는 Wnd 까지 이름)
//***********************************************************
public enum WndType
{
	//***********************************************************
	// 기본
	//***********************************************************
	None = 0,
	/// <summary>
	/// Every member carries an explicit number, so moving lines changes no value, but reusing a
	/// number would make two names equal.
	/// </summary>
	Top = 1,

	//***********************************************************
	// TopWnd 직속 (TopWnd.prefabs)
	//***********************************************************
	Message = 2,
	Busy = 3,
	Title = 4,
	Loading = 5,

	//***********************************************************
	// 타이틀
	//***********************************************************
	Update = 6,
	TitleBack = 7,
	LoginSelect = 8,
	Terms = 9,

	//***********************************************************
	// 로딩
	//***********************************************************
	LoadingTip = 10,
	DeckSelect = 11,

	//***********************************************************
	// UIManager 가 번들 "u/" + type + "Wnd" 로 만드는 24 개 (이름 = 클래스 이름 - "Wnd")
	//***********************************************************
	Lobby = 12,
	Book = 13,
	MyCard = 14,
	Leader = 15,
	Game = 16,
	Shop = 17,
	Creator = 18,
	PackOpen = 19,
	Quest = 20,
	QuestComplete = 21,
	Report = 22,
	Help = 23,
	Ranking = 24,
	Present = 25,
	Profile = 26,
	Intro = 27,
	Roulette = 28,
	RotationShop = 29,
	Training = 30,
	Challenge = 31,
	Friends = 32,
	FriendlyMatch = 33,
	Reserve = 34,
	/// <summary>
	/// SeasonReward (35) closes the bundle-loaded block that starts at Lobby (12): 35 minus 12 plus
	/// 1 gives the 24 entries named above.
	/// </summary>
	SeasonReward = 35,

	//***********************************************************
	// 로비
	//***********************************************************
	Option = 36,
	OptionGame = 37,
	OptionInfo = 38,
	OptionAccount = 39,
	WebView = 40,
	LobbyWebView = 41,
	MaintenanceWebView = 42,
	GooglePlayGames = 43,
	/// <summary>
	/// Spelled as written; any string built from this member by ToString is Representaive.
	/// </summary>
	Representaive = 44,
	PlayerInfo = 45,
	PlayerGold = 46,
	PlayerGem = 47,
	PlayerFragment = 48,
	Coupon = 49,
	NoticeWealth = 50,
	LobbyTutorial = 51,
	LobbyTutorialAI = 52,
	LobbyTutorialIndicate = 53,
	LobbyTutorialQuestNPC = 54,
	LobbyTutorialReward = 55,
	LobbyTutorialNickNameNPC = 56,
	LobbyNickname = 57,
	/// <summary>
	/// The name already ends in Wnd, so appending Wnd to it would give LobbyNationWndWnd.
	/// </summary>
	LobbyNationWnd = 58,
	LobbyEvent = 59,
	LobbyEventPopUp = 60,
	VisitRewardBoard = 61,

	//***********************************************************
	// 내 카드, 도감, 리더
	//***********************************************************
	DeckList = 62,
	DeckEdit = 63,
	CardList = 64,
	MyCardTutorial = 65,
	MyCardShowBig = 66,
	MyCardSell = 67,
	BookCardList = 68,
	BookUnit = 69,
	BookCard = 70,
	BookRange = 71,
	BookUnitInfo = 72,

	//***********************************************************
	// 상점
	//***********************************************************
	ShopPack = 73,
	ShopPackPopUp = 74,
	ShopTicket = 75,
	ShopTicketPopUp = 76,
	ShopGem = 77,
	ShopLeader = 78,
	ShopTutorial = 79,
	RefoundNotice = 80,

	//***********************************************************
	// 퀘스트, 랭킹, 친구, 프로필, 룰렛
	//***********************************************************
	QuestTutorial = 81,
	HighRankDeck = 82,
	HighRankDeckShowBig = 83,
	RankingTutorial = 84,
	MyFriends = 85,
	MyFriendsInfo = 86,
	/// <summary>
	/// ToString of this member yields FriendsSerach, so any name built from it must use that
	/// spelling.
	/// </summary>
	FriendsSerach = 87,
	FriendsAccept = 88,
	FriendsRequest = 89,
	ProfileNation = 90,
	RouletteTutorial = 91,
	RotationShopShowBig = 92,

	//***********************************************************
	// 훈련, 도전
	//***********************************************************
	TrainingChapter01 = 93,
	TrainingChapter02 = 94,
	TrainingNPC = 95,
	ChallengeBeginning = 96,
	ChallengeIntermediate = 97,
	ChallengeAdvanced = 98,
	ChallengeTutorial = 99,

	//***********************************************************
	// 도움말 (HelpWnd 가 HelpPlayMode ~ HelpShop 을 ++ 로 돈다: 이 순서로 붙여 둘 것)
	//***********************************************************
	HelpPlayMode = 100,
	HelpCard = 101,
	HelpRule = 102,
	HelpRank = 103,
	HelpPlayerLevel = 104,
	HelpGameMoney = 105,
	HelpBook = 106,
	HelpMyDeck = 107,
	HelpQuest = 108,
	HelpMyLeader = 109,
	/// <summary>
	/// HelpShop (110) ends the range begun at HelpPlayMode (100): 110 minus 100 plus 1 makes 11
	/// pages, and 111 already belongs to the battle block, so there is no free number right after
	/// this one.
	/// </summary>
	HelpShop = 110,

	//***********************************************************
	// 게임(전투)
	//***********************************************************
	AttackJudgement = 111,
	Buff = 112,
	CardInfo = 113,
	CardSummon = 114,
	DetailInfo = 115,
	DisableFrame = 116,
	DrawCard = 117,
	Emotion = 118,
	EntityLevel = 119,
	FieldUnit = 120,
	GameChallenge = 121,
	GameChallengeTutorial = 122,
	GameTraining = 123,
	GameTrainingTutorialSpeech = 124,
	HandCard = 125,
	HandCardIcon = 126,
	ImportantNotice = 127,
	LongTouchShow = 128,
	Mana = 129,
	MatchingNotice = 130,
	NetWorkIndicator = 131,
	Notice = 132,
	OpponentCardInfo = 133,
	OpponentDrawCard = 134,
	OpponentSummonCardInfoWnd = 135,
	PingLevel = 136,
	PrologAndEndingSpeech = 137,
	QuantityInfo = 138,
	QuickTip = 139,
	RandomSkill = 140,
	Respawn = 141,
	Result = 142,
	ResultPoint = 143,
	SelectedIndicator = 144,
	Skill = 145,
	StartCard = 146,
	TempUnit = 147,
	Time = 148,
	TurnComplete = 149,
	TurnNotice = 150,
	/// <summary>
	/// Versus (151) is the highest value; the battle block runs from 111 to 151, 41 entries.
	/// </summary>
	Versus = 151,
}
