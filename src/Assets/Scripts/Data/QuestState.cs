/// <summary>
/// 퀘스트 상태 (QuestData.State)
/// </summary>
public enum QuestState
{
    Used = 0,       // 오늘의 일일 퀘스트가 아님 (목록에 보이지 않는다)
    InProgress = 1, // 진행 중
    Complete = 2,   // 완료, 보상을 받을 수 있다
    Finish = 3,     // 보상을 받았다
}
