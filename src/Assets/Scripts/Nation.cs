/*
 * Holds a fixed list of two-letter Type members and a static comparison that orders Transforms by
 * the text of the first UILabel found on each. The comparison has the Comparison<Transform> shape,
 * so it can be handed to a grid's custom sort.
 */
using UnityEngine;

/// <summary>
/// 국가 컴포넌트.
/// </summary>
public class Nation : MonoBehaviour
{
	/// <summary>
	/// Values count up from 0 in declaration order, except that BZ is fixed at 37, so no member has
	/// the value 36 and every member from BZ on sits one above its position.
	/// </summary>
	public enum Type
	{
		AD, AE, AF, AG, AI, AL, AM, AN, AO, AQ, AR, AS, AT, AU, AW, AX, AZ,
		BA, BB, BD, BE, BF, BG, BH, BI, BJ, BM, BN, BO, BQ, BR, BS, BT, BV,
		BW, BY, BZ = 37, CA, CD, CF, CG, CH, CI, CK, CL, CM, CN, CO, CR, CU, CV,
		CW, CY, CZ, DE, DJ, DK, DM, DO, DZ, EC, EE, EG, EH, ER, ES, ET, FI,
		FJ, FK, FM, FO, FR, GA, GB, GD, GE, GG, GH, GI, GL, GM, GN, GQ, GR,
		GS, GT, GU, GW, GY, HK, HN, HR, HT, HU, ID, IE, IL, IM, IN, IO, IQ,
		IR, IS, IT, JE, JM, JO, JP, KE, KG, KH, KI, KM, KN, KP, KR, KW, KY,
		KZ, LA, LB, LC, LI, LK, LR, LS, LT, LU, LV, LY, MA, MC, MD, ME, MG,
		MH, MK, ML, MM, MN, MO, MP, MQ, MR, MS, MT, MU, MV, MW, MX, MY, MZ,
		NA, NE, NF, NG, NI, NL, NO, NP, NR, NU, NZ, OM, PA, PE, PF, PG, PH,
		PK, PL, PM, PN, PR, PS, PT, PW, PY, QA, RO, RS, RU, RW, SA, SB, SC,
		SD, SE, SG, SH, SI, SK, SL, SM, SN, SO, SR, SS, ST, SV, SX, SY, SZ,
		TC, TG, TH, TJ, TL, TM, TN, TO, TR, TT, TV, TW, TZ, UA, UG, US, UY,
		UZ, VA, VC, VE, VG, VI, VN, VU, WF, WS, XK, YE, ZA, ZM, ZW	
	}

	public Nation ()
	{
	}
	
	/// <summary>
	/// Alphabetic Sort()
	/// UIGrid가 가진 Childs는 UITable가 가진 Childs와 달리 UILabel을 가져서 정렬해야 한다.
	/// </summary>
	/// <returns>The for alphabetic sort.</returns>
	public static int AlphabeticSort(Transform s1, Transform s2)
	{
		// GetComponentInChildren also checks the Transform itself, so a label placed directly on
		// it counts.
		UILabel uiLabel1 = s1.GetComponentInChildren<UILabel>();
		UILabel uiLabel2 = s2.GetComponentInChildren<UILabel>();
		// Transforms without a label sort after those with one, and two without a label compare as
		// equal.
		if (uiLabel1 == null && uiLabel2 != null)
		{ return 1; }
		else if (uiLabel1 != null && uiLabel2 == null)
		{ return -1; }
		else if (uiLabel1 == null && uiLabel2 == null)
		{ return 0; }
		
		// string.CompareTo uses the current culture; for example, "Apple" against "Banana" gives a
		// negative value, so "Apple" comes first.
		return uiLabel1.text.CompareTo(uiLabel2.text);
	}
}
