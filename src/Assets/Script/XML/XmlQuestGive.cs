/*
 * List of quest entries, each giving its kind, icon, text type, completion value and reward type,
 * subtype and quantity.
 */
using System.Collections.Generic;

public class XmlQuestGive : XmlBundle
{
    public List<QuestGive> questGives = new List<QuestGive>();

    public class QuestGive
    {
        public int type;
        public int subType;
        public int kind;
        public string icon = string.Empty;
        public int textType;
        public int uiMinusValue;
        public int completeValue01;
        public int rewardType;
        public int rewardSubType;
        public int rewardQuantity;
    }
}
