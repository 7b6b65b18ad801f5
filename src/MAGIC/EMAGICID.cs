/*
 * Maps each member name to an int and, through its EnumMember attribute, to the text a
 * DataContractSerializer writes and reads in place of the name. For every attributed member that
 * text is the member's own integer written in decimal. Values fall into blocks that start at 0,
 * 40, 50, 100, 300, 500, 600, 700, 800, 2000, 5000, 5100, 5200, 7000, 10000 and 20000, with single
 * pinned values at 390, 10050 and 10100. Each block begins with an explicit "= N" or the start of
 * the enum, and later members get the previous value plus one. A member's integer therefore
 * depends on its position after the last explicit assignment, while its serialized string is typed
 * by hand. The two stay equal only as long as members keep their order.
 */
namespace MAGIC
{
	/// <summary>
	/// 魔法ID.
	/// テーブルデータに使ってます。
	/// 直に入力しないで下さい
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	public enum EMAGICID
	{
		/// <summary>何もしない</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("0"))]
		NONE,
		
		/// <summary>パンチ</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("1"))]
		MG_Punch_1,
		
		/// <summary>キック</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("2"))]
		MG_Kick_1,
		
		/// <summary>
		/// Gets 3 by implicit numbering, one past MG_Kick_1 at 2. Nothing ties the typed string "3"
		/// to that position. If a member were inserted above, this member's int would become 4
		/// while the text written for it stayed "3", so text and number would disagree from then
		/// on.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("3"))]
		MG_Headbad_1,
		
		/// <summary>突進</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("4"))]
		MG_Rush_1,
		
		/// <summary>
		/// Gets 5 implicitly, after MG_Rush_1 at 4. Enum.ToString returns the member name, not this
		/// attribute string, so code that builds table keys must go through the serializer, or use
		/// the integer, to get "5".
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5"))]
		MG_Charge_1,
		
		/// <summary>ブロック</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("6"))]
		MG_Block_1,
		
		/// <summary>
		/// The second of a numbered pair: MG_Block_1 is 6 and this is 7. The _1/_2 suffix is part
		/// of the name only; the value comes from the position.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7"))]
		MG_Block_2,
		
		
		/// <summary>回復</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("8"))]
		MG_Heal_1,
		
		
		/// <summary>斬る</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("9"))]
		MG_Slash_1,
		
		/// <summary>
		/// Together with MG_Slash_1 (9) and MG_Slash_3 (11), forms a run of three consecutive
		/// codes, 9 to 11. Suffix n maps to 8 + n only while the three stay adjacent.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("10"))]
		MG_Slash_2,
		
		/// <summary>
		/// Closes the slash run at 11. MG_Parry_1 follows directly at 12, with no spacer value
		/// between the groups.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("11"))]
		MG_Slash_3,
		
		
		/// <summary>いなす</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("12"))]
		MG_Parry_1,
		
		/// <summary>
		/// Parry codes run 12, 13, 14. This one is 12 + 1 from the position after MG_Parry_1.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("13"))]
		MG_Parry_2,
		
		/// <summary>
		/// The last parry code, 14. The next member starts the lettered strike trios at 15.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("14"))]
		MG_Parry_3,
		
		/// <summary>
		/// Opens four lettered strike trios, N, G, L and W in that order, each three consecutive
		/// codes: 15–17, 18–20, 21–23 and 24–26. The first code of a trio is 15 + 3 × (letter
		/// index). For example, W has index 3, so 15 + 9 = 24.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("15"))]
		MG_N_Strike_1,
		
		/// <summary>
		/// N trio, second step: 16.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("16"))]
		MG_N_Strike_2,
		
		/// <summary>
		/// N trio, third step: 17. The G trio starts right after at 18.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("17"))]
		MG_N_Strike_3,
		
		
		/// <summary>
		/// Start of the G trio: 15 + 3 × 1 = 18.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("18"))]
		MG_G_Strike_1,
		
		/// <summary>
		/// G trio, second step: 19.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("19"))]
		MG_G_Strike_2,
		
		/// <summary>
		/// G trio, last step: 20.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("20"))]
		MG_G_Strike_3,
		
		
		/// <summary>
		/// Start of the L trio: 15 + 3 × 2 = 21.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("21"))]
		MG_L_Strike_1,
		
		/// <summary>
		/// L trio, second step: 22.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("22"))]
		MG_L_Strike_2,
		
		/// <summary>
		/// L trio, last step: 23.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("23"))]
		MG_L_Strike_3,
		
		
		/// <summary>
		/// Start of the W trio: 15 + 3 × 3 = 24. The strike trios use four letters. The EX members
		/// at 40–44 and the stance triples at 56–70 use five, with an E as well, and each group
		/// lists its letters in a different order.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("24"))]
		MG_W_Strike_1,
		
		/// <summary>
		/// W trio, second step: 25.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("25"))]
		MG_W_Strike_2,
		
		/// <summary>
		/// W trio, last step: 26. MG_DODGE_1 then takes 27, and nothing holds 28 to 39, so casting
		/// an int in that range gives an undefined value.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("26"))]
		MG_W_Strike_3,
		
		
		/// <summary>避ける</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("27"))]
		MG_DODGE_1,
		
		/// <summary>無属性EX</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("40"))]
		MG_N_EX_01 = 40,
		
		/// <summary>地属性EX</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("41"))]
		MG_G_EX_01,
		
		/// <summary>雷属性EX</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("42"))]
		MG_L_EX_01,
		
		/// <summary>炎属性EX</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("43"))]
		MG_E_EX_01,
		
		/// <summary>水属性EX</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("44"))]
		MG_W_EX_01,
		
		/// <summary>自己回復</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("45"))]
		MG_SELFHEAL,
		
		/// <summary>
		/// The explicit "= 50" skips 46 to 49, which follow MG_SELFHEAL at 45. Because of this pin,
		/// adding members after MG_SELFHEAL can't push MG_Unbending and the rest of the 50s block
		/// off their stored strings unless more than four are added.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("50"))]
		MG_SECOND_ORIGIN = 50,
		
		
		
		/// <summary>不退転の決意</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("51"))]
		MG_Unbending,
		
		/// <summary>有罪確定</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("52"))]
		MG_Conviction,
		
		/// <summary>
		/// Implicit 53, three past the pinned 50 (MG_Unbending 51, MG_Conviction 52).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("53"))]
		MG_Watch,
		
		/// <summary>疾風</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("54"))]
		MG_Gale,
		
		/// <summary>
		/// Implicit 55, the last single member before the stance triples.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("55"))]
		MG_Concentration,
		
		/// <summary>
		/// Opens five triples of Dance, HeavyArmor and ChaosDance for the letters N, L, G, W and E,
		/// covering 56 to 70. A member's code is 56 + 3 × (letter index) + (0, 1 or 2). For
		/// example, MG_E_ChaosDance is 56 + 3 × 4 + 2 = 70.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("56"))]
		MG_N_Dance,
		/// <summary>重装の構え</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("57"))]
		MG_N_HeavyArmor,
		/// <summary>
		/// N triple, ChaosDance step: 56 + 2 = 58.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("58"))]
		MG_N_ChaosDance,
		
		/// <summary>
		/// L triple, Dance step: 56 + 3 = 59. The letter order here (N, L, G, W, E) is not the
		/// strike order (N, G, L, W), so indexes can't be shared between the two groups.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("59"))]
		MG_L_Dance,
		/// <summary>重装の構え</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("60"))]
		MG_L_HeavyArmor,
		/// <summary>
		/// L triple, ChaosDance step: 61.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("61"))]
		MG_L_ChaosDance,
		
		/// <summary>
		/// G triple, Dance step: 56 + 6 = 62.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("62"))]
		MG_G_Dance,
		/// <summary>重装の構え</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("63"))]
		MG_G_HeavyArmor,
		/// <summary>
		/// G triple, ChaosDance step: 64.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("64"))]
		MG_G_ChaosDance,
		
		/// <summary>
		/// W triple, Dance step: 56 + 9 = 65.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("65"))]
		MG_W_Dance,
		/// <summary>重装の構え</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("66"))]
		MG_W_HeavyArmor,
		/// <summary>
		/// W triple, ChaosDance step: 67.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("67"))]
		MG_W_ChaosDance,
		
		/// <summary>
		/// E triple, Dance step: 56 + 12 = 68.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("68"))]
		MG_E_Dance,
		/// <summary>重装の構え</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("69"))]
		MG_E_HeavyArmor,
		/// <summary>
		/// E triple, ChaosDance step: 70, the highest value before the jump to 100.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("70"))]
		MG_E_ChaosDance,
		
		
		
		/// <summary>
		/// The explicit "= 100" leaves 71 to 99 unused and starts a block that runs without gaps to
		/// 130.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("100"))]
		MG_KaryuNoTekken_1 = 100,
		
		/// <summary>
		/// Implicit 101. Every member through MG_RaienRyuga (130) is numbered by position from the
		/// pin above.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("101"))]
		MG_KaryuNoHoko_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("102"))]
		MG_KaryuNoYokugeki_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("103"))]
		MG_KaryuNoKagitsume_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("104"))]
		MG_KaryuNoEnchu_1,
		
		/// <summary>
		/// Implicit 105, the sixth entry after the 100 pin.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("105"))]
		MG_KaryuNoAkugeki_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("106"))]
		MG_KaryuNoSaiga_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("107"))]
		MG_KaryuNoKenkaku_1,
		
		/// <summary>
		/// Implicit 108, the last of nine entries that share a name stem, 100 to 108.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("108"))]
		MG_KaryuNoKouen_1,
		
		
		/// <summary>
		/// Implicit 109. The blank lines around it in the source don't affect numbering.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("109"))]
		MG_GurenKaryuKen_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("110"))]
		MG_GurenBakuenjin_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("111"))]
		MG_GurenHououken_1,
		
		/// <summary>
		/// Implicit 112. The next three names after it also carry the Raienryu stem (113, 114), and
		/// 115 continues the Guren stem.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("112"))]
		MG_ModeRaienryu_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("113"))]
		MG_RaienryuNoHoko_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("114"))]
		MG_RaienryuNoGekitetsu_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("115"))]
		MG_GurenBakuraijin_1,
		
		
		
		/// <summary>
		/// Implicit 116. It is followed by 117 and 118, which share its stem.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("116"))]
		MG_ModeEnryuou_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("117"))]
		MG_EnryuouNoHouken_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("118"))]
		MG_EnryuouNoHoko_1,
		
		
		
		/// <summary>
		/// Implicit 119. Compare MG_Dragonforce at 718: the names differ only in spelling and
		/// letter case, but the codes are unrelated.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("119"))]
		MG_DoragonForce_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("120"))]
		MG_ShitienRyuNoChikara_1,
		
		/// <summary>
		/// Implicit 121. Other Unison members sit at 325 and 523, each placed by its own block's
		/// position rather than at a fixed offset.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("121"))]
		MG_Unison_Natsu_1,
		
		/// <summary>炎ダッシュ</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("122"))]
		MG_FireDash_1,
		
		
		/// <summary>挑発</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("123"))]
		MG_Provok,
		
		
		/// <summary>
		/// Implicit 124, added after the named entries that end at 123.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("124"))]
		MG_KaryuNoTotsugeki,
		
		[System.Runtime.Serialization.EnumMember(Value = ("125"))]
		MG_HoenKen,
		
		
		/// <summary>
		/// Implicit 126. The _FULL members land at different offsets in their blocks: N at 100 +
		/// 26, L at 300 + 26, G at 500 + 24, E at 600 + 25 and W at 700 + 25. A FULL code can't be
		/// computed from a block base.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("126"))]
		MG_N_FULL,
		
		
		
		
		/// <summary>
		/// Implicit 127. The next three codes, 128 to 130, end the 100 block.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("127"))]
		MG_Rengoku,
		
		[System.Runtime.Serialization.EnumMember(Value = ("128"))]
		MG_RaienRyugeki,
		
		[System.Runtime.Serialization.EnumMember(Value = ("129"))]
		MG_RaienRyusou,
		
		/// <summary>
		/// Implicit 130, the highest code in the 100 block. 131 to 299 are unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("130"))]
		MG_RaienRyuga,
		
		
		
		/// <summary>
		/// The explicit "= 300" opens a block that runs without gaps to 328.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("300"))]
		MG_LucyKick_1 = 300,
		
		[System.Runtime.Serialization.EnumMember(Value = ("301"))]
		MG_EtoileFlug_1,
		
		/// <summary>
		/// Opens the summon run, 302 to 313. In this run the ordering places MG_SummonCapricorn_1
		/// (310) before MG_SummonAquarius_1 (311).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("302"))]
		MG_SummonAries_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("303"))]
		MG_SummonTaurus_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("304"))]
		MG_SummonGemini_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("305"))]
		MG_SummonCancer_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("306"))]
		MG_SummonLeo_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("307"))]
		MG_SummonBargo_1,
		
		/// <summary>
		/// Implicit 308, the seventh summon entry (302 + 6).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("308"))]
		MG_SummonScorpion_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("309"))]
		MG_SummonSajitarius_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("310"))]
		MG_SummonCapricorn_1,
		
		/// <summary>
		/// Implicit 311. The matching MG_DressAquarius_1 is 322, eleven codes later.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("311"))]
		MG_SummonAquarius_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("312"))]
		MG_SummonNicola_1,
		
		/// <summary>
		/// Implicit 313. MG_SummonHolorogium_1_G at 390 repeats this stem but is pinned separately,
		/// 77 codes higher, so neither value is derived from the other.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("313"))]
		MG_SummonHolorogium_1,
		
		/// <summary>
		/// Opens the dress run, 314 to 322. It has nine entries and no Capricorn entry, so the gap
		/// to the summon counterpart changes along the run: Aries is 302 → 314 (+12), but Aquarius
		/// is 311 → 322 (+11).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("314"))]
		MG_DressAries_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("315"))]
		MG_DressTaurus_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("316"))]
		MG_DressGemini_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("317"))]
		MG_DressCancer_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("318"))]
		MG_DressLeo_1,
		
		/// <summary>
		/// Implicit 319, the sixth dress entry (314 + 5).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("319"))]
		MG_DressBargo_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("320"))]
		MG_DressScorpion_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("321"))]
		MG_DressSajitarius_1,
		
		/// <summary>
		/// Implicit 322, the last dress entry.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("322"))]
		MG_DressAquarius_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("323"))]
		MG_UranoMetria_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("324"))]
		MG_FairlySphere_1,
		
		/// <summary>
		/// Implicit 325, three past the dress run.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("325"))]
		MG_Unison_Lucy_1,
		
		/// <summary>
		/// Implicit 326, the FULL member of the 300 block.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("326"))]
		MG_L_FULL,
		
		[System.Runtime.Serialization.EnumMember(Value = ("327"))]
		MG_LeonMeiden,
		
		/// <summary>
		/// Implicit 328, the highest code in the 300 block. 329 to 389 are unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("328"))]
		MG_AquaStorm,
		
		
		/// <summary>
		/// The explicit "= 390" puts this single member apart from the 300 block. 391 to 499 are
		/// unassigned after it.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("390"))]
		MG_SummonHolorogium_1_G = 390,
		
		
		
		
		/// <summary>
		/// The explicit "= 500" opens a block that runs without gaps to 527.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("500"))]
		MG_Shield_1 = 500,
		
		[System.Runtime.Serialization.EnumMember(Value = ("501"))]
		MG_Lance_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("502"))]
		MG_Floor_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("503"))]
		MG_Icegazer_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("504"))]
		MG_Hammer_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("505"))]
		MG_Icecannon_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("506"))]
		MG_Prison_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("507"))]
		MG_BattleAx_1,
		
		/// <summary>
		/// Implicit 508, the ninth entry after the 500 pin.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("508"))]
		MG_Hisou_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("509"))]
		MG_Sevendances_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("510"))]
		MG_Deathsize_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("511"))]
		MG_Freezelancer_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("512"))]
		MG_Iceimpact_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("513"))]
		MG_Lampert_1,
		
		/// <summary>
		/// Implicit 514, 500 + 14 by position.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("514"))]
		MG_Gungnir_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("515"))]
		MG_ColdExcaliver_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("516"))]
		MG_Icebringer_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("517"))]
		MG_IchigoRanbu_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("518"))]
		MG_Vamprace_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("519"))]
		MG_Silver_1,
		
		/// <summary>
		/// Implicit 520. It is the first of three entries, 520 to 522, that share a name stem.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("520"))]
		MG_IceDemonZeronoTachi_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("521"))]
		MG_IceMagicZeronoBowBow_1,
		
		[System.Runtime.Serialization.EnumMember(Value = ("522"))]
		MG_IceMagicZeronoKaiken_1,
		
		
		/// <summary>
		/// Implicit 523, the Unison member of the 500 block.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("523"))]
		MG_Unison_Glay_1,
		
		/// <summary>
		/// Implicit 524, the FULL member of the 500 block. It sits one code earlier in its block
		/// than the E and W FULL members sit in theirs.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("524"))]
		MG_G_FULL,
		
		
		
		/// <summary>
		/// Implicit 525. This entry and the next two follow the FULL member, ending the block at
		/// 527.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("525"))]
		MG_IceWall,
		
		[System.Runtime.Serialization.EnumMember(Value = ("526"))]
		MG_IceLabi,
		
		/// <summary>
		/// Implicit 527, the highest code in the 500 block. 528 to 599 are unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("527"))]
		MG_HeavyKnights,
		
		
		
		/// <summary>
		/// The explicit "= 600" opens a block that runs without gaps to 628.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("600"))]
		MG_Armorofthetemple = 600,
		
		[System.Runtime.Serialization.EnumMember(Value = ("601"))]
		MG_SwordoftheTenring_Circulation,
		
		[System.Runtime.Serialization.EnumMember(Value = ("602"))]
		MG_SwordofTeningu_Ryoran,
		
		[System.Runtime.Serialization.EnumMember(Value = ("603"))]
		MG_Tenwa_3rdsword,
		
		[System.Runtime.Serialization.EnumMember(Value = ("604"))]
		MG_Tenwa_Pentagramsword,
		
		
		
		/// <summary>
		/// Implicit 605, the sixth entry after the 600 pin.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("605"))]
		MG_Kurobanearmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("606"))]
		MG_Kurowa_Tsukimitofu,
		
		[System.Runtime.Serialization.EnumMember(Value = ("607"))]
		MG_FlameEmperorsarmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("608"))]
		MG_Giantarmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("609"))]
		MG_Kongoarmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("610"))]
		MG_Purgatoryarmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("611"))]
		MG_ThunderEmperorsarmor,
		
		/// <summary>
		/// Implicit 612. The next member (613) shares its stem.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("612"))]
		MG_Flyingarmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("613"))]
		MG_Flying_soundspeedclaws,
		
		[System.Runtime.Serialization.EnumMember(Value = ("614"))]
		MG_Yonensclothes,
		
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("615"))]
		MG_Armorofthestar,
		
		[System.Runtime.Serialization.EnumMember(Value = ("616"))]
		MG_Meisei_lightparticlesword,
		
		[System.Runtime.Serialization.EnumMember(Value = ("617"))]
		MG_Fairyarmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("618"))]
		MG_KaiKingsarmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("619"))]
		MG_Swordredcherryblossoms,
		
		/// <summary>
		/// Implicit 620. The next member (621) shares its stem.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("620"))]
		MG_TenichiGodsarmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("621"))]
		MG_TenichiGod_Hoshisai,
		
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("622"))]
		MG_Bulkarmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("623"))]
		MG_ArmoroftheWindGod,
		
		
		
		/// <summary>
		/// Implicit 624, just before the FULL member.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("624"))]
		MG_Redblacktwinblade,
		
		
		/// <summary>
		/// Implicit 625, the FULL member of the 600 block.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("625"))]
		MG_E_FULL,
		
		[System.Runtime.Serialization.EnumMember(Value = ("626"))]
		MG_Shoenzan,
		
		[System.Runtime.Serialization.EnumMember(Value = ("627"))]
		MG_KongoTate,
		
		/// <summary>
		/// Implicit 628, the highest code in the 600 block. 629 to 699 are unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("628"))]
		MG_YoseiStarStorm,
		
		
		
		/// <summary>
		/// The explicit "= 700" opens a block that runs without gaps to 726.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("700"))]
		MG_Tenryusroar = 700,
		
		/// <summary>
		/// Implicit 701. MG_Heal_1 is 8; the names differ only by the suffix, so choosing the wrong
		/// one writes a different code.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("701"))]
		MG_Heal,
		
		[System.Runtime.Serialization.EnumMember(Value = ("702"))]
		MG_Arms,
		
		[System.Runtime.Serialization.EnumMember(Value = ("703"))]
		MG_vernier,
		

		/// <summary>
		/// Implicit 704. MG_Kurobanearmor (605) and the others with armor in their names are
		/// separate codes, and case alone doesn't group them.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("704"))]
		MG_armor,

		[System.Runtime.Serialization.EnumMember(Value = ("705"))]
		MG_IlArms,
		
		[System.Runtime.Serialization.EnumMember(Value = ("706"))]
		MG_Ilbernia,
		
		[System.Runtime.Serialization.EnumMember(Value = ("707"))]
		MG_Irumerer,
		
		[System.Runtime.Serialization.EnumMember(Value = ("708"))]
		MG_Tenryuswings,
		
		[System.Runtime.Serialization.EnumMember(Value = ("709"))]
		MG_Streetskyworn,
		
		[System.Runtime.Serialization.EnumMember(Value = ("710"))]
		MG_Tenryunoclaw,
		
		[System.Runtime.Serialization.EnumMember(Value = ("711"))]
		MG_TenryunoTang,
		
		[System.Runtime.Serialization.EnumMember(Value = ("712"))]
		MG_Lase,
		
		[System.Runtime.Serialization.EnumMember(Value = ("713"))]
		MG_Relase,
		
		/// <summary>
		/// Implicit 714. MG_KnightofGod_Range at 723 shares the stem but is nine codes later.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("714"))]
		MG_KnightofGod,
		
		/// <summary>
		/// Implicit 715. MG_Godscrown_Range at 724 is nine codes later, the same spacing as the
		/// KnightofGod pair.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("715"))]
		MG_Godscrown,
		
		[System.Runtime.Serialization.EnumMember(Value = ("716"))]
		MG_TenryunoWave,
		
		[System.Runtime.Serialization.EnumMember(Value = ("717"))]
		MG_KazoraKosa,
		
		[System.Runtime.Serialization.EnumMember(Value = ("718"))]
		MG_Dragonforce,
		
		[System.Runtime.Serialization.EnumMember(Value = ("719"))]
		MG_Whitemoon,
		
		[System.Runtime.Serialization.EnumMember(Value = ("720"))]
		MG_Fissureartillery,
		
		
		
		/// <summary>
		/// Implicit 721, 21 codes after MG_Tenryusroar (700), whose stem it extends.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("721"))]
		MG_Tenryusroar_flight,
		
		[System.Runtime.Serialization.EnumMember(Value = ("722"))]
		MG_Godofgod,
		
		[System.Runtime.Serialization.EnumMember(Value = ("723"))]
		MG_KnightofGod_Range,
		
		[System.Runtime.Serialization.EnumMember(Value = ("724"))]
		MG_Godscrown_Range,
		
		
		/// <summary>
		/// Implicit 725, the FULL member of the 700 block.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("725"))]
		MG_W_FULL,
		
		/// <summary>
		/// Implicit 726, the highest code in the 700 block. 727 to 799 are unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("726"))]
		MG_GodBless,
		
		
		
		/// <summary>
		/// The explicit "= 800" opens ten codes, 800 to 809. Here Capricorn comes last (809), after
		/// Aquarius (808), the reverse of the summon run, so the offset from a summon code to its
		/// Ex code is not constant.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("800"))]
		MG_ExAries = 800,
		
		[System.Runtime.Serialization.EnumMember(Value = ("801"))]
		MG_ExTaurus,
		
		[System.Runtime.Serialization.EnumMember(Value = ("802"))]
		MG_ExGemini,
		
		[System.Runtime.Serialization.EnumMember(Value = ("803"))]
		MG_ExCancer,
		
		[System.Runtime.Serialization.EnumMember(Value = ("804"))]
		MG_ExLeo,
		
		[System.Runtime.Serialization.EnumMember(Value = ("805"))]
		MG_ExBargo,
		
		[System.Runtime.Serialization.EnumMember(Value = ("806"))]
		MG_ExScorpion,
		
		[System.Runtime.Serialization.EnumMember(Value = ("807"))]
		MG_ExSajitarius,
		
		[System.Runtime.Serialization.EnumMember(Value = ("808"))]
		MG_ExAquarius,
		
		/// <summary>
		/// Implicit 809, the highest code in the 800 block. 810 to 1999 are unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("809"))]
		MG_ExCapricorn,
		
		
		
		/// <summary>
		/// The explicit "= 2000" opens a block that runs without gaps to 2013.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("2000"))]
		MG_HolyNova = 2000,
			
		
		[System.Runtime.Serialization.EnumMember(Value = ("2001"))]
		MG_Shadowdragonslash,
		
		[System.Runtime.Serialization.EnumMember(Value = ("2002"))]
		MG_GrandShario,
		
		[System.Runtime.Serialization.EnumMember(Value = ("2003"))]
		MG_Steeldragonsword,
		
		[System.Runtime.Serialization.EnumMember(Value = ("2004"))]
		MG_SeikageRyusa,
		
		[System.Runtime.Serialization.EnumMember(Value = ("2005"))]
		MG_Waterstreamslashing,
		
		[System.Runtime.Serialization.EnumMember(Value = ("2006"))]
		MG_ThekeytotheSoufinomiya,
		
		[System.Runtime.Serialization.EnumMember(Value = ("2007"))]
		MG_Thunderdragonjaw,
		
		[System.Runtime.Serialization.EnumMember(Value = ("2008"))]
		MG_Satansoul,
		
		[System.Runtime.Serialization.EnumMember(Value = ("2009"))]
		MG_Painreliefparfum,
		
		/// <summary>
		/// Implicit 2010, the eleventh entry after the 2000 pin.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("2010"))]
		MG_TenkuOtoya,
		
		[System.Runtime.Serialization.EnumMember(Value = ("2011"))]
		MG_HugutaitenZan,
		
		/// <summary>
		/// Implicit 2012. The numeric suffix 013 is one more than the value's last digits, and the
		/// next member pairs 014 with 2013. Take the value from the position, not from the suffix.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("2012"))]
		MG_MAGIC_OTHER_013,
		
		/// <summary>
		/// Implicit 2013, the highest code in the 2000 block. 2014 to 4999 are unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("2013"))]
		MG_MAGIC_OTHER_014,
		
		
		
		/// <summary>
		/// The explicit "= 5000" opens the longest run without gaps, which reaches 5092.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5000"))]
		MG_EN_Tackle = 5000,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5001"))]
		MG_EN_Bite,
		
		/// <summary>Dive</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5002"))]
		MG_EN_Dive,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5003"))]
		MG_EN_Stamp,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5004"))]
		MG_EN_Smash,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5005"))]
		MG_EN_Scratch,
		
		/// <summary>
		/// Starts the Buster variants at 5006. Their plain counterparts are 5000 to 5004, each six
		/// codes earlier (Tackle 5000 → 5006).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5006"))]
		MG_EN_Bustertackle,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5007"))]
		MG_EN_Busterbite,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5008"))]
		MG_EN_Busterdive,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5009"))]
		MG_EN_Busterstamp,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5010"))]
		MG_EN_Bustersmash,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5011"))]
		MG_EN_Busterclutch,
		
		/// <summary>Heavy Tackle</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5012"))]
		MG_EN_Heavytackle,
		
		/// <summary>
		/// Implicit 5013. The Heavy variants begin at MG_EN_Heavytackle, 5012, which is twelve past
		/// the plain tackle at 5000.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5013"))]
		MG_EN_Heavybite,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5014"))]
		MG_EN_Heavydive,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5015"))]
		MG_EN_Heavystamp,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5016"))]
		MG_EN_Heavymash,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5017"))]
		MG_EN_Heavyclatch,
		
		/// <summary>
		/// Implicit 5018, the first of three entries (5018 to 5020).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5018"))]
		MG_EN_Mysterioussoundwave,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5019"))]
		MG_EN_Ultrasonicwaves,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5020"))]
		MG_EN_Diffusionmonsterwave,
		
		
		/// <summary>
		/// Implicit 5021, the first of three entries (5021 to 5023). A plain, a stronger and a
		/// spread form follow each other here, and the roar group at 5024 to 5026 has the same
		/// layout.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5021"))]
		MG_EN_Mucus,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5022"))]
		MG_EN_SuperMucous,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5023"))]
		MG_EN_Diffusionmucus,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5024"))]
		MG_EN_Roar,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5025"))]
		MG_EN_Largeroar,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5026"))]
		MG_EN_Spreadinglargeroar,
		
		/// <summary>
		/// Implicit 5027, one of the single entries before the sealing pair at 5029 and 5030.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5027"))]
		MG_EN_Devil,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5028"))]
		MG_EN_DiffusionMiasma,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5029"))]
		MG_EN_Sealingsystem,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5030"))]
		MG_EN_Spreadsealingsystem,
		
		/// <summary>
		/// Implicit 5031. The next member (5032) is its Buster counterpart.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5031"))]
		MG_EN_ArmorBreak,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5032"))]
		MG_EN_BusterArmorBreak,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5033"))]
		MG_EN_Getangry,
		
		/// <summary>ばーさーく</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5034"))]
		MG_EN_Bersaku,
		
		/// <summary>ハイパーチャージ</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5035"))]
		MG_EN_Hypercharge,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5036"))]
		MG_EN_Inspiration,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5037"))]
		MG_EN_Drumming,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5038"))]
		MG_EN_Walkrry,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5039"))]
		MG_EN_Protect,
		
		/// <summary>鉄壁</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5040"))]
		MG_EN_Ironwall,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5041"))]
		MG_EN_Enhancedarmor,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5042"))]
		MG_EN_Support,
		
		/// <summary>鉄壁の構え</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5043"))]
		MG_EN_Ironwallorder,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5044"))]
		MG_EN_Enhancedarmoredorder,
		
		/// <summary>目ビーム</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5045"))]
		MG_EN_EyeBeam,
		

		/// <summary>
		/// Holds 5046 by position even though its prefix is MG_ rather than MG_EN_. Removing or
		/// moving it would lower every member from MG_EN_Slash (5047) to MG_EN_VENOM_CLOW (5092) by
		/// one while their strings stayed the same.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5046"))]
		MG_Spare01,
		
		
		/// <summary>斬る</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5047"))]
		MG_EN_Slash,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5048"))]
		MG_EN_SvSlash,
		
		/// <summary>
		/// Starts five S/M/L triples, each three consecutive codes: Heal 5049–5051, HealAll
		/// 5052–5054, DOWNALL 5055–5057, UPALL 5058–5060 and DARKALL_ATK 5061–5063.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5049"))]
		MG_EN_Heal_S,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5050"))]
		MG_EN_Heal_M,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5051"))]
		MG_EN_Heal_L,
		
		/// <summary>
		/// Start of the HealAll triple at 5052. Its L step is 5052 + 2 = 5054.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5052"))]
		MG_EN_HealAll_S,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5053"))]
		MG_EN_HealAll_M,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5054"))]
		MG_EN_HealAll_L,
		
		/// <summary>
		/// Start of the DOWNALL triple at 5055.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5055"))]
		MG_EN_DOWNALL_S,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5056"))]
		MG_EN_DOWNALL_M,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5057"))]
		MG_EN_DOWNALL_L,
		
		/// <summary>
		/// Start of the UPALL triple at 5058.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5058"))]
		MG_EN_UPALL_S,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5059"))]
		MG_EN_UPALL_M,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5060"))]
		MG_EN_UPALL_L,
		
		/// <summary>
		/// Start of the DARKALL_ATK triple at 5061. Its L step, 5063, ends the triples.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5061"))]
		MG_EN_DARKALL_ATK_S,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5062"))]
		MG_EN_DARKALL_ATK_M,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5063"))]
		MG_EN_DARKALL_ATK_L,
		
		/// <summary>
		/// Implicit 5064. The next member, at 5065, shares its stem.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5064"))]
		MG_EN_REVENGE,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5065"))]
		MG_EN_REVENGE_SOUL,
		
		
		/// <summary>
		/// Implicit 5066. It begins two START/ATTACK pairs: CALL at 5066–5067 and BOMB at
		/// 5068–5069.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5066"))]
		MG_EN_CALL_GIMMIK_START,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5067"))]
		MG_EN_CALL_GIMMIK_ATTACK,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5068"))]
		MG_EN_BOMB_GIMMIK_START,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5069"))]
		MG_EN_BOMB_GIMMIK_ATTACK,
		
		/// <summary>
		/// Implicit 5070. S and M block codes take 5070 and 5071, with no L step.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5070"))]
		MG_EN_BLOCK_S_ALL,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5071"))]
		MG_EN_BLOCK_M_ALL,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5072"))]
		MG_EN_DRAIN,
		
		/// <summary>魔力ガードS</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5073"))]
		MG_EN_GUARD_MAGIC_S,
		
		/// <summary>魔力ガードＭ</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5074"))]
		MG_EN_GUARD_MAGIC_M,
		
		/// <summary>魔力ガードＬ</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5075"))]
		MG_EN_GUARD_MAGIC_L,
		
		/// <summary>ポイズンエッジ</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5076"))]
		MG_EN_POISON_EDGE,
		
		/// <summary>ドレインエッジ</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5077"))]
		MG_EN_DRAIN_EDGE,
		
		/// <summary>ガードブレーク</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5078"))]
		MG_EN_GUARD_BRAKE,
		
		/// <summary>ポイズンスプラッシュ</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5079"))]
		MG_EN_POISON_SPLASH,
		
		/// <summary>群狩り</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5080"))]
		MG_EN_PREDATOR,
		
		/// <summary>遠吠え1</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5081"))]
		MG_EN_WOLF_CALL_01,
		
		/// <summary>遠吠え2</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5082"))]
		MG_EN_WOLF_CALL_02,
		
		/// <summary>
		/// Starts four numbered entries, 5083 to 5086. Here suffix n gives 5082 + n, which holds
		/// only while they stay adjacent.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5083"))]
		MG_EN_CALL_01,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5084"))]
		MG_EN_CALL_02,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5085"))]
		MG_EN_CALL_03,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5086"))]
		MG_EN_CALL_04,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5087"))]
		MG_EN_Summon_02,
		
		/// <summary>
		/// Implicit 5088. The next member (5089) shares the stem.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5088"))]
		MG_EN_ANTIMAGIC,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5089"))]
		MG_EN_ANTIMAGIC_FILED,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5090"))]
		MG_EN_POISON_PRESURE,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5091"))]
		MG_EN_POISON_MIST,
		
		/// <summary>
		/// Implicit 5092, the highest code in the 5000 block. 5093 to 5099 are unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5092"))]
		MG_EN_VENOM_CLOW,
		
		/// <summary>
		/// The explicit "= 5100" opens a block that runs without gaps to 5139.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5100"))]
		MG_EN_Dragonrivalry = 5100,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5101"))]
		MG_EN_Dragonartillery,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5102"))]
		MG_EN_DragonNightDifferiveArtillery,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5103"))]
		MG_EN_Wizardcanceller,
		
		/// <summary>
		/// Implicit 5104. From here on this block uses the MG_ prefix without EN, so the prefix
		/// doesn't tell which block a member is in.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5104"))]
		MG_Blacken,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5105"))]
		MG_IceStrike,
		
		/// <summary>ブリザード</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5106"))]
		MG_Blizzard,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5107"))]
		MG_Crush,
		
		/// <summary>氷の吐息</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5108"))]
		MG_Blizzardbreath,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5109"))]
		MG_Icedevilsexcitement,
		
		/// <summary>氷の魔人の激怒</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5110"))]
		MG_Theangeroftheicedevil,
		
		/// <summary>ブン回し</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5111"))]
		MG_Swing,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5112"))]
		MG_Stepon,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5113"))]
		MG_Hellscreams,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5114"))]
		MG_Groan,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5115"))]
		MG_Gointo,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5116"))]
		MG_Sucktheatmosphere,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5117"))]
		MG_Gianttentacles,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5118"))]
		MG_Giantocclusion,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5119"))]
		MG_Underwave,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5120"))]
		MG_GreatLiberationofMagicalPower,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5121"))]
		MG_Haddywings,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5122"))]
		MG_Dragondive,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5123"))]
		MG_Dragonbreath,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5124"))]
		MG_Eternalflare,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5125"))]
		MG_Thepowerofthedragonking,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5126"))]
		MG_Teleport,
		
		/// <summary>
		/// Implicit 5127. It is not the same code as MG_EN_Summon_02 (5087).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5127"))]
		MG_Summon,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5128"))]
		MG_Reflector,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5129"))]
		MG_Magicselfrestorationdevice,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5130"))]
		MG_Magicdefensemissile,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5131"))]
		MG_Aegisgate,
		
		/// <summary>
		/// Starts eight entries that share a stem, 5132 to 5139.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5132"))]
		MG_AbyssShield,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5133"))]
		MG_AbyssGate,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5134"))]
		MG_AbyssBanish,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5135"))]
		MG_AbyssFlare,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5136"))]
		MG_AbyssCrow,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5137"))]
		MG_AbyssRore,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5138"))]
		MG_AbyssField,
		
		/// <summary>
		/// Implicit 5139, the highest code in the 5100 block. 5140 to 5199 are unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5139"))]
		MG_AbyssPhoton,
		
		
		
		/// <summary>
		/// The explicit "= 5200" opens the gimmick block, which runs without gaps to 5359. Each
		/// group of names lists its plain steps first, then its CHARGE steps, then its FIRE steps.
		/// The GRIFON group, for example, is 5200, 5201, 5202.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5200"))]
		MG_GRIFON_GIMMIK_A = 5200,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5201"))]
		MG_GRIFON_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5202"))]
		MG_GRIFON_GIMMIK_FIRE_A,
		
		
		/// <summary>
		/// A three-member group, 5203 to 5205, like GRIFON before it and GOBLIN_F after it.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5203"))]
		MG_GOBLIN_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5204"))]
		MG_GOBLIN_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5205"))]
		MG_GOBLIN_GIMMIK_FIRE_A,
		
		
		/// <summary>
		/// A three-member group, 5206 to 5208.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5206"))]
		MG_GOBLIN_F_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5207"))]
		MG_GOBLIN_F_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5208"))]
		MG_GOBLIN_F_GIMMIK_FIRE_A,
		
		
		/// <summary>
		/// Starts the first six-member group, 5209 to 5214, with A and B, then CHARGE A and B, then
		/// FIRE A and B. Here the fifth slot (5213) is FIRE_A.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5209"))]
		MG_BIRD_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5210"))]
		MG_BIRD_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5211"))]
		MG_BIRD_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5212"))]
		MG_BIRD_GIMMIK_CHARGE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5213"))]
		MG_BIRD_GIMMIK_FIRE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5214"))]
		MG_BIRD_GIMMIK_FIRE_B,
		
		
		/// <summary>
		/// A six-member group, 5215 to 5220, laid out like BIRD.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5215"))]
		MG_KILLERWOLF_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5216"))]
		MG_KILLERWOLF_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5217"))]
		MG_KILLERWOLF_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5218"))]
		MG_KILLERWOLF_GIMMIK_CHARGE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5219"))]
		MG_KILLERWOLF_GIMMIK_FIRE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5220"))]
		MG_KILLERWOLF_GIMMIK_FIRE_B,
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("5221"))]
		MG_VULCAN_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5222"))]
		MG_VULCAN_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5223"))]
		MG_VULCAN_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5224"))]
		MG_VULCAN_GIMMIK_CHARGE_B,
		
		/// <summary>
		/// Implicit 5225, the fifth slot of its group. That slot holds FIRE_A in BIRD and
		/// KILLERWOLF, so code written for those groups can't assume a FIRE_A member here.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5225"))]
		MG_VULCAN_ICE_ROCK,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5226"))]
		MG_VULCAN_GIMMIK_FIRE_B,
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("5227"))]
		MG_EVILWOLF_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5228"))]
		MG_EVILWOLF_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5229"))]
		MG_EVILWOLF_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5230"))]
		MG_EVILWOLF_GIMMIK_CHARGE_B,
		
		/// <summary>
		/// Implicit 5231, also the fifth slot, which this group gives to a name outside the FIRE
		/// pattern.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5231"))]
		MG_EVILWOLF_EVIL_CHARGE,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5232"))]
		MG_EVILWOLF_GIMMIK_FIRE_B,
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("5233"))]
		MG_FLOG_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5234"))]
		MG_FLOG_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5235"))]
		MG_FLOG_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5236"))]
		MG_FLOG_GIMMIK_CHARGE_B,
		
		/// <summary>
		/// Implicit 5237, the fifth slot of a six-member group (5233 to 5238).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5237"))]
		MG_FLOG_SUPER_JUMP,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5238"))]
		MG_FLOG_GIMMIK_FIRE_B,
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("5239"))]
		MG_REGION_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5240"))]
		MG_REGION_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5241"))]
		MG_REGION_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5242"))]
		MG_REGION_GIMMIK_CHARGE_B,
		
		/// <summary>
		/// Implicit 5243, the fifth slot of a six-member group (5239 to 5244).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5243"))]
		MG_REGION_SUPER_DIVE,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5244"))]
		MG_REGION_GIMMIK_FIRE_B,
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("5245"))]
		MG_REZARD_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5246"))]
		MG_REZARD_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5247"))]
		MG_REZARD_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5248"))]
		MG_REZARD_GIMMIK_CHARGE_B,
		
		/// <summary>
		/// Implicit 5249, the fifth slot of a six-member group (5245 to 5250).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5249"))]
		MG_REZARD_DAITOSSHIN,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5250"))]
		MG_REZARD_GIMMIK_FIRE_B,
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("5251"))]
		MG_BIGGOBLIN_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5252"))]
		MG_BIGGOBLIN_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5253"))]
		MG_BIGGOBLIN_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5254"))]
		MG_BIGGOBLIN_GIMMIK_CHARGE_B,
		
		/// <summary>
		/// Implicit 5255. This group ends with two names outside the FIRE pattern, 5255 and 5256,
		/// instead of FIRE steps.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5255"))]
		MG_BIGGOBLIN_DAIGOREI,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5256"))]
		MG_BIGGOBLIN_ZOEN,
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("5257"))]
		MG_MONOEYE_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5258"))]
		MG_MONOEYE_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5259"))]
		MG_MONOEYE_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5260"))]
		MG_MONOEYE_GIMMIK_CHARGE_B,
		
		
		/// <summary>
		/// Implicit 5261. This group keeps the FIRE_A/FIRE_B layout in its last two slots.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5261"))]
		MG_MONOEYE_GIMMIK_FIRE_A,
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("5262"))]
		MG_MONOEYE_GIMMIK_FIRE_B,
		
		
		/// <summary>
		/// Starts the first nine-member group, 5263 to 5271, with three letters for each of the
		/// plain, CHARGE and FIRE kinds. Its FIRE_C is 5263 + 8 = 5271.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5263"))]
		MG_DERIORA_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5264"))]
		MG_DERIORA_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5265"))]
		MG_DERIORA_GIMMIK_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5266"))]
		MG_DERIORA_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5267"))]
		MG_DERIORA_GIMMIK_CHARGE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5268"))]
		MG_DERIORA_GIMMIK_CHARGE_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5269"))]
		MG_DERIORA_GIMMIK_FIRE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5270"))]
		MG_DERIORA_GIMMIK_FIRE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5271"))]
		MG_DERIORA_GIMMIK_FIRE_C,
		
		/// <summary>
		/// A nine-member group, 5272 to 5280.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5272"))]
		MG_DROMANIMA_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5273"))]
		MG_DROMANIMA_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5274"))]
		MG_DROMANIMA_GIMMIK_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5275"))]
		MG_DROMANIMA_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5276"))]
		MG_DROMANIMA_GIMMIK_CHARGE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5277"))]
		MG_DROMANIMA_GIMMIK_CHARGE_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5278"))]
		MG_DROMANIMA_GIMMIK_FIRE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5279"))]
		MG_DROMANIMA_GIMMIK_FIRE_B,
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("5280"))]
		MG_DROMANIMA_GIMMIK_FIRE_C,
		
		
		/// <summary>
		/// A nine-member group, 5281 to 5289. The SOLO group at 5347 mirrors it 66 codes later.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5281"))]
		MG_EVILOGUR_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5282"))]
		MG_EVILOGUR_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5283"))]
		MG_EVILOGUR_GIMMIK_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5284"))]
		MG_EVILOGUR_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5285"))]
		MG_EVILOGUR_GIMMIK_CHARGE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5286"))]
		MG_EVILOGUR_GIMMIK_CHARGE_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5287"))]
		MG_EVILOGUR_GIMMIK_FIRE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5288"))]
		MG_EVILOGUR_GIMMIK_FIRE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5289"))]
		MG_EVILOGUR_GIMMIK_FIRE_C,
		
		
		/// <summary>
		/// A nine-member group, 5290 to 5298.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5290"))]
		MG_BLTOGRIM_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5291"))]
		MG_BLTOGRIM_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5292"))]
		MG_BLTOGRIM_GIMMIK_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5293"))]
		MG_BLTOGRIM_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5294"))]
		MG_BLTOGRIM_GIMMIK_CHARGE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5295"))]
		MG_BLTOGRIM_GIMMIK_CHARGE_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5296"))]
		MG_BLTOGRIM_GIMMIK_FIRE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5297"))]
		MG_BLTOGRIM_GIMMIK_FIRE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5298"))]
		MG_BLTOGRIM_GIMMIK_FIRE_C,
		
		
		/// <summary>
		/// A twelve-member group, 5299 to 5310. The CHARGE letters are A, B, C, E, but the values
		/// are consecutive, so CHARGE_E is 5306 and FIRE_A is 5307.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5299"))]
		MG_ACNOROGIA_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5300"))]
		MG_ACNOROGIA_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5301"))]
		MG_ACNOROGIA_GIMMIK_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5302"))]
		MG_ACNOROGIA_GIMMIK_D,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5303"))]
		MG_ACNOROGIA_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5304"))]
		MG_ACNOROGIA_GIMMIK_CHARGE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5305"))]
		MG_ACNOROGIA_GIMMIK_CHARGE_C,
		
		/// <summary>
		/// Implicit 5306. This follows CHARGE_C directly, whatever letter the name carries.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5306"))]
		MG_ACNOROGIA_GIMMIK_CHARGE_E,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5307"))]
		MG_ACNOROGIA_GIMMIK_FIRE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5308"))]
		MG_ACNOROGIA_GIMMIK_FIRE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5309"))]
		MG_ACNOROGIA_GIMMIK_FIRE_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5310"))]
		MG_ACNOROGIA_GIMMIK_FIRE_D,
		
		
		/// <summary>
		/// An eighteen-member group, 5311 to 5328, with six letters for each of the three kinds.
		/// FIRE_F is 5311 + 17 = 5328.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5311"))]
		MG_LASTBOSS_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5312"))]
		MG_LASTBOSS_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5313"))]
		MG_LASTBOSS_GIMMIK_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5314"))]
		MG_LASTBOSS_GIMMIK_D,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5315"))]
		MG_LASTBOSS_GIMMIK_E,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5316"))]
		MG_LASTBOSS_GIMMIK_F,
		
		/// <summary>
		/// Implicit 5317, the first CHARGE step (5311 + 6).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5317"))]
		MG_LASTBOSS_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5318"))]
		MG_LASTBOSS_GIMMIK_CHARGE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5319"))]
		MG_LASTBOSS_GIMMIK_CHARGE_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5320"))]
		MG_LASTBOSS_GIMMIK_CHARGE_D,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5321"))]
		MG_LASTBOSS_GIMMIK_CHARGE_E,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5322"))]
		MG_LASTBOSS_GIMMIK_CHARGE_F,
		
		/// <summary>
		/// Implicit 5323, the first FIRE step (5311 + 12).
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5323"))]
		MG_LASTBOSS_GIMMIK_FIRE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5324"))]
		MG_LASTBOSS_GIMMIK_FIRE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5325"))]
		MG_LASTBOSS_GIMMIK_FIRE_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5326"))]
		MG_LASTBOSS_GIMMIK_FIRE_D,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5327"))]
		MG_LASTBOSS_GIMMIK_FIRE_E,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5328"))]
		MG_LASTBOSS_GIMMIK_FIRE_F,
		
		
		/// <summary>
		/// An eighteen-member group, 5329 to 5346. Each member is exactly 18 above its counterpart
		/// in the group before it; for example, FIRE_A is 5323 + 18 = 5341.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5329"))]
		MG_TRUELASTBOSS_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5330"))]
		MG_TRUELASTBOSS_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5331"))]
		MG_TRUELASTBOSS_GIMMIK_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5332"))]
		MG_TRUELASTBOSS_GIMMIK_D,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5333"))]
		MG_TRUELASTBOSS_GIMMIK_E,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5334"))]
		MG_TRUELASTBOSS_GIMMIK_F,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5335"))]
		MG_TRUELASTBOSS_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5336"))]
		MG_TRUELASTBOSS_GIMMIK_CHARGE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5337"))]
		MG_TRUELASTBOSS_GIMMIK_CHARGE_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5338"))]
		MG_TRUELASTBOSS_GIMMIK_CHARGE_D,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5339"))]
		MG_TRUELASTBOSS_GIMMIK_CHARGE_E,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5340"))]
		MG_TRUELASTBOSS_GIMMIK_CHARGE_F,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5341"))]
		MG_TRUELASTBOSS_GIMMIK_FIRE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5342"))]
		MG_TRUELASTBOSS_GIMMIK_FIRE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5343"))]
		MG_TRUELASTBOSS_GIMMIK_FIRE_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5344"))]
		MG_TRUELASTBOSS_GIMMIK_FIRE_D,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5345"))]
		MG_TRUELASTBOSS_GIMMIK_FIRE_E,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5346"))]
		MG_TRUELASTBOSS_GIMMIK_FIRE_F,
		
		
		
		/// <summary>
		/// A nine-member group, 5347 to 5355. Each member is its EVILOGUR counterpart plus 66 (5281
		/// → 5347), as long as the groups in between keep their sizes.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5347"))]
		MG_EVILOGUR_SOLO_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5348"))]
		MG_EVILOGUR_SOLO_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5349"))]
		MG_EVILOGUR_SOLO_GIMMIK_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5350"))]
		MG_EVILOGUR_SOLO_GIMMIK_CHARGE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5351"))]
		MG_EVILOGUR_SOLO_GIMMIK_CHARGE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5352"))]
		MG_EVILOGUR_SOLO_GIMMIK_CHARGE_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5353"))]
		MG_EVILOGUR_SOLO_GIMMIK_FIRE_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5354"))]
		MG_EVILOGUR_SOLO_GIMMIK_FIRE_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5355"))]
		MG_EVILOGUR_SOLO_GIMMIK_FIRE_C,
		
		
		/// <summary>
		/// A four-member group, 5356 to 5359, ending the gimmick block. 5360 to 6999 are
		/// unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("5356"))]
		MG_GOBLINEROGUE_GIMMIK_A,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5357"))]
		MG_GOBLINEROGUE_GIMMIK_B,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5358"))]
		MG_GOBLINEROGUE_GIMMIK_C,
		
		[System.Runtime.Serialization.EnumMember(Value = ("5359"))]
		MG_GOBLINEROGUE_HEAVYPRESS,
		
		
		
		/// <summary>チャージ</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7000"))]
		MG_GIMMICK_CHARGE_01 = 7000,
		
		/// <summary>チャージ2</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7001"))]
		MG_GIMMICK_CHARGE_02,
		
		/// <summary>チャージ3</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7002"))]
		MG_GIMMICK_CHARGE_03,
		
		/// <summary>チャージ4</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7003"))]
		MG_GIMMICK_CHARGE_04,
		
		/// <summary>チャージ5</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7004"))]
		MG_GIMMICK_CHARGE_05,
		
		/// <summary>カウンター</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7005"))]
		MG_GIMMICK_COUNTER_01,
		
		/// <summary>
		/// Implicit 7006, following the five CHARGE codes (7000 to 7004) and the counter code at
		/// 7005.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7006"))]
		MG_DEATHBOMB,
		
		/// <summary>
		/// Implicit 7007, directly after its base member at 7006.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7007"))]
		MG_DEATHBOMB_CHARGE,
		
		/// <summary>ATKダウン</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7008"))]
		MG_ATK_DOWN,
		
		/// <summary>DEFダウン</summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7009"))]
		MG_DEF_DOWN,
		
		/// <summary>
		/// Implicit 7010, the highest code in the 7000 block. 7011 to 9999 are unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("7010"))]
		MG_ALL_DOWN,
		
		
		
		
		
		//
		// 魔法
		//
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("10000"))]
		MG_MAGIC00 = 10000,
		
		/// <summary>
		/// In this block a two-digit suffix equals value minus 10000. For example, MG_MAGIC37 is
		/// 10037. That holds only while all fifty entries stay in order after the 10000 pin.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("10001"))]
		MG_MAGIC01,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10002"))]
		MG_MAGIC02,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10003"))]
		MG_MAGIC03,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10004"))]
		MG_MAGIC04,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10005"))]
		MG_MAGIC05,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10006"))]
		MG_MAGIC06,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10007"))]
		MG_MAGIC07,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10008"))]
		MG_MAGIC08,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10009"))]
		MG_MAGIC09,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10010"))]
		MG_MAGIC10,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10011"))]
		MG_MAGIC11,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10012"))]
		MG_MAGIC12,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10013"))]
		MG_MAGIC13,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10014"))]
		MG_MAGIC14,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10015"))]
		MG_MAGIC15,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10016"))]
		MG_MAGIC16,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10017"))]
		MG_MAGIC17,
		
		/// <summary>
		/// Implicit 10018, following the suffix rule: 10000 + 18.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("10018"))]
		MG_MAGIC18,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10019"))]
		MG_MAGIC19,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10020"))]
		MG_MAGIC20,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10021"))]
		MG_MAGIC21,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10022"))]
		MG_MAGIC22,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10023"))]
		MG_MAGIC23,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10024"))]
		MG_MAGIC24,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10025"))]
		MG_MAGIC25,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10026"))]
		MG_MAGIC26,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10027"))]
		MG_MAGIC27,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10028"))]
		MG_MAGIC28,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10029"))]
		MG_MAGIC29,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10030"))]
		MG_MAGIC30,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10031"))]
		MG_MAGIC31,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10032"))]
		MG_MAGIC32,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10033"))]
		MG_MAGIC33,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10034"))]
		MG_MAGIC34,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10035"))]
		MG_MAGIC35,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10036"))]
		MG_MAGIC36,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10037"))]
		MG_MAGIC37,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10038"))]
		MG_MAGIC38,
		
		/// <summary>
		/// Implicit 10039, still 10000 + suffix.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("10039"))]
		MG_MAGIC39,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10040"))]
		MG_MAGIC40,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10041"))]
		MG_MAGIC41,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10042"))]
		MG_MAGIC42,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10043"))]
		MG_MAGIC43,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10044"))]
		MG_MAGIC44,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10045"))]
		MG_MAGIC45,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10046"))]
		MG_MAGIC46,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10047"))]
		MG_MAGIC47,
		
		[System.Runtime.Serialization.EnumMember(Value = ("10048"))]
		MG_MAGIC48,
		
		/// <summary>
		/// Implicit 10049, the last numbered entry of the run.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("10049"))]
		MG_MAGIC49,
		
		
		/// <summary>
		/// The explicit "= 10050" equals what position alone would give. It keeps this code fixed
		/// if members are added to the run above.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("10050"))]
		MG_MAGIC_BOMB_HARM = 10050,
		
		
		/// <summary>
		/// The explicit "= 10100" leaves 10051 to 10099 unassigned.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("10100"))]
		MG_MAGIC_SELF_HARM = 10100,
		
		
		
		//
		// アイテム
		//
		
		
		[System.Runtime.Serialization.EnumMember(Value = ("20000"))]
		MG_Item00 = 20000,
		
		/// <summary>
		/// Implicit 20001, one past the pin at 20000. As in the MAGIC run, the suffix matches the
		/// low digits.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("20001"))]
		MG_Item01,
		
		/// <summary>
		/// Implicit 20002, the highest member with an EnumMember attribute.
		/// </summary>
		[System.Runtime.Serialization.EnumMember(Value = ("20002"))]
		MG_Item02,
		/// <summary>
		/// Gets 20003 by position but has no EnumMember attribute, so it is not part of the data
		/// contract. A DataContractSerializer throws a SerializationException when asked to write
		/// this value, and no serialized text maps back to it.
		/// </summary>
		EM_ALL_RYUIFK_001,
		/// <summary>
		/// Implicit 20004, also outside the data contract.
		/// </summary>
		EM_ALL_RYUIFS_001,
		/// <summary>
		/// Implicit 20005, outside the data contract.
		/// </summary>
		EM_ALL_RYUPLK_001,
		/// <summary>
		/// Implicit 20006. The next member, at 20007, shares the stem with suffix 002.
		/// </summary>
		EM_SPMA_RYUCALK_001,
		/// <summary>
		/// Implicit 20007, outside the data contract.
		/// </summary>
		EM_SPMA_RYUCALK_002,
		/// <summary>
		/// Implicit 20008. The suffix 05 has no relation to the value, and the next three entries
		/// are 07 at 20009, 09 at 20010 and 10 at 20011.
		/// </summary>
		MG_NM_05,
		MG_NM_07,
		MG_NM_09,
		/// <summary>
		/// Implicit 20011, the highest value in the enum and still inside int range. Adding
		/// attributes to these last entries would mean writing each one's positional number by
		/// hand, the same as for every member above.
		/// </summary>
		MG_NM_10,
		
	}
}
