/// <summary>
/// 퀘스트 지급 종류 (XmlQuestGive.QuestGive.type) 중 QuestGiveManager.QuestType 에 없는 것
/// </summary>
public enum QuestGive
{
    PassRankUp = 15, // 랭크 승급 (실버, 골드, 플래티넘, 다이아몬드)
    PlayFriendlyMatch = 16, // 친선전
}
