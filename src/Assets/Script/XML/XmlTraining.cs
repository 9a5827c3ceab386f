/*
 * Training setup: opponent leader type and health, mana for both sides, gold and gem, plus units
 * and cards for each side. Units use XmlChallenge.EntityData, and XmlChallenge reuses cardData.
 */
using System.Collections.Generic;

public class XmlTraining : XmlBundle
{
	public int opponentLeaderType;
	public int opponentLeaderHealth;
	public int myMana;
	public int opponentMana;
	public int gold;
	public int gem;

	// 상대유닛
	public List<XmlChallenge.EntityData> opponentEntityDatas = new List<XmlChallenge.EntityData>();
	// 내유닛
	public List<XmlChallenge.EntityData> myEntityDatas = new List<XmlChallenge.EntityData>();
	// 상대 카드
	public List<cardData> opponentCardDatas = new List<cardData>();
	// 내 카드
	public List<cardData> myCardDatas = new List<cardData>();

	public class cardData
	{
		public int id;
		public int type;
	}
}
