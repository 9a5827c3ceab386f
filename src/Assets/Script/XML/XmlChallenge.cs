/*
 * Challenge setup: opponent leader health, mana, the hard value, gold and gem, plus placed units,
 * neutral items and starting cards for both sides. Cards reuse XmlTraining.cardData, and
 * placements use the nested EntityData, which XmlTraining shares.
 */
using System.Collections.Generic;

public class XmlChallenge : XmlBundle
{
    public int opponentLeaderHealth;
    public int myMana;
    public int hard;
    public int gold;
    public int gem;

    // 내유닛
    public List<EntityData> myEntityDatas = new List<EntityData>();
    // 상대유닛
    public List<EntityData> opponentEntityDatas = new List<EntityData>();
    // 아이템
    public List<EntityData> neutralityItemDatas = new List<EntityData>();
    // 내 카드
    public List<XmlTraining.cardData> myCardDatas = new List<XmlTraining.cardData>();
    // 상대 카드
    public List<XmlTraining.cardData> opponentCardDatas = new List<XmlTraining.cardData>();

    public class EntityData
    {
        public int id;
        public int type;
        public int mapIndex;
    }
}
