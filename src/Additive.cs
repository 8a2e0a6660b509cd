/*
 * Builds and defines the status effects that sit on battle actors. GetAdditive is the single
 * factory. It drops id 0, rolls the chance for category 1, checks the target's immunity table,
 * maps the id to a subclass and icon, and then fills the shared fields from its arguments and from
 * GameData. Most subclasses work in Add/Remove pairs: Add changes totals on targetActor.additive
 * and records what it changed, and Remove takes off exactly that amount, so Add must run before
 * Remove. Other subclasses set a trigger flag and do their work in Run, finish entirely inside Add
 * and clear addList, or return a damage change from ModifyDamage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ZALLEREX;

/// <summary>
/// 追加効果（キャラクターに付与されている物）
/// </summary>
public abstract class Additive
{
    /// <summary>
    /// Master data record for this effect. GetAdditive looks it up by the raw id it was given, so
    /// alias ids such as 1203 and 2101 read their own record even though they build the same
    /// Additive1 class.
    /// </summary>
    public DataFormAdditive info;

    /// <summary>
    /// The actor that holds the effect. Every subclass here reads and writes stats through
    /// targetActor.additive, so the field must be set before Add runs; GetAdditive does this after
    /// construction.
    /// </summary>
    public IActor targetActor;

    /// <summary>
    /// Actor that applied the effect. Attack-effect subclasses pass their own holder here when they
    /// create a follow-up effect on the target they struck.
    /// </summary>
    public IActor attacker;

    /// <summary>
    /// Strength of the effect. Most subclasses read it as a percentage (addValue 20 means 20 %),
    /// and others such as Additive10, Additive13 and Additive134 read it as a flat amount.
    /// </summary>
    public int addValue;

    /// <summary>
    /// Turn count given at creation. Additive127 treats 0 as one-shot. Additive125 adds to this
    /// field on held Additive23 instances and skips them when it is negative.
    /// </summary>
    public int addTurn;

    /// <summary>
    /// Chance in percent. GetAdditive rolls it for category 1, the Run methods of several
    /// subclasses roll it again for category 3, and attack effects roll it on each hit.
    /// </summary>
    public int addRate;

    /// <summary>
    /// Set to true in Add by subclasses that count as buffs. The base class never sets it, and
    /// neither does GetAdditive.
    /// </summary>
    public bool isBuff;

    public bool isDebuff;

    /// <summary>
    /// Category passed by the caller. Category 1 is rolled once at creation in GetAdditive, and
    /// category 3 is rolled in Run each time a subclass effect fires.
    /// </summary>
    public int addCategory;

    /// <summary>
    /// When false, GetAdditive clears headUpIcon before returning, so an inactive effect is built
    /// with its values but shows no icon.
    /// </summary>
    public bool isActive;

    /// <summary>
    /// Set in Run by one-time triggered effects, such as Additive120 and Additive126, after they
    /// have fired.
    /// </summary>
    public bool isRemove;

    /// <summary>
    /// Subclasses set this to false in Add when the effect finishes its work inside Add. Examples
    /// are the instant removals in Additive129 to Additive133, the turn extension in Additive125
    /// and the instant damage in Additive128.
    /// </summary>
    public bool addList = true;

    /// <summary>
    /// Icon name assigned per id in GetAdditive. It stays empty for ids whose case sets no icon and
    /// for effects created with isActive false.
    /// </summary>
    public string headUpIcon = string.Empty;

    //ターン開始前。
    public bool trigerTurnBefore;

    //ダメージを受けた
    public bool trigerDamagedAfter;

    // 回避した
    public bool trigerEva;

    // 敵が回避した
    public bool trigerEnemyEva;

    // 死んだ
    public bool trigerDead;

    //クリティカル判定の後
    public bool trigerCri;

    //ウェーブ開始時
    public bool trigerWaveStart;

    //通常攻撃
    public bool trigerNormalAttack;

    /// <summary>
    /// Remove must undo exactly what Add changed. Subclasses keep the applied amount in a private
    /// field, or reuse addValue, so the pair cancels out even if the holder's stats change in
    /// between.
    /// </summary>
    public virtual void Add() { }
    public virtual void Remove() { }
    /// <summary>
    /// Holds the work of triggered effects. Subclasses set a triger flag in Add and put the
    /// matching action here.
    /// </summary>
    public virtual void Run() { }

    /// <summary>
    /// Called repeatedly while the effect is held. Additive119 uses it to switch its heal bonus on
    /// and off as the holder's isTired state changes.
    /// </summary>
    public virtual void Update() { }

    /// <summary>通常攻撃と氣スキル追加効果で使われるターゲット取得</summary>
    public virtual List<IActor> GetTarget() { return null; }

    /// <summary>行動より前に評価されたい追加効果</summary>
    public virtual bool AttackBefore(IAction action) { return false; }

    /// <summary>
    /// By default returns false and leaves dmg untouched. An override can change dmg through the
    /// ref parameter.
    /// </summary>
    public virtual bool GetSkillDamage(IActor target, SkillInfo skill, ref int dmg) { return false; }
    public virtual bool GetDamage(IActor target, ref int dmg) { return false; }

    /// <summary>行動の後で評価されたい追加効果</summary>
    public virtual bool AttackPost(IAction action) { return false; }



    /// <summary>ダメージ計算式中で使われる追加値（主にバフ・デバフ）</summary>
    public virtual int ModifySkillDamage(IActor target, IActor attacker, int dmg, bool isAttacker) { return 0; }
    /// <summary>
    /// Returns an amount to add to dmg, so 0 means no change and a negative value lowers the
    /// damage. isAttacker tells whether the holder is the attacking side, and the damage reducers
    /// in this file return 0 when it is true.
    /// </summary>
    public virtual int ModifyDamage(IActor target, IActor attacker, int dmg, bool isAttacker) { return 0; }

    /// <summary>クリティカル判定計算式中で使われる処理</summary>
    public virtual bool ModifyCri(IActor target, bool cri) { return cri; }

    /// <summary>対象がこの追加効果を無効化するかの判定</summary>
    private static bool CheckImmune(int id, IActor target)
    {
        // Type 0 has no immunities. Any type other than 1 to 5 and 10 also reaches the final
        // return false.
        if (target.immuneType == 0)
        {
            return false;
        }

        if (target.immuneType == 1)
        {
            // Linear scan of the table for this immune type. Tables 1 to 4 each contain every id
            // of the table before them, so a higher type among these blocks at least what a lower
            // one blocks.
            for (int i = 0; i < IMMUNE1.Length; i++)
            {
                if (IMMUNE1[i] == id)
                {
                    return true;
                }
            }
        }
        else if (target.immuneType == 2)
        {
            for (int i = 0; i < IMMUNE2.Length; i++)
            {
                if (IMMUNE2[i] == id)
                {
                    return true;
                }
            }
        }
        else if (target.immuneType == 3)
        {
            for (int i = 0; i < IMMUNE3.Length; i++)
            {
                if (IMMUNE3[i] == id)
                {
                    return true;
                }
            }
        }
        else if (target.immuneType == 4)
        {
            for (int i = 0; i < IMMUNE4.Length; i++)
            {
                if (IMMUNE4[i] == id)
                {
                    return true;
                }
            }
        }
        else if (target.immuneType == 5)
        {
            for (int i = 0; i < IMMUNE5.Length; i++)
            {
                if (IMMUNE5[i] == id)
                {
                    return true;
                }
            }
        }
        else if (target.immuneType == 10)
        {
            for (int i = 0; i < IMMUNE10.Length; i++)
            {
                if (IMMUNE10[i] == id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The tables are matched against the id exactly as passed to GetAdditive, before alias ids are
    /// mapped to classes. An alias such as 2102 is therefore matched only if it is listed itself,
    /// while its base id 2 is listed in IMMUNE4.
    /// </summary>
    private static readonly int[] IMMUNE1 = new int[] { 64, 65, 70, 128 };
    private static readonly int[] IMMUNE2 = new int[] { 24, 25, 26, 64, 65, 69, 70, 97, 128 };
    private static readonly int[] IMMUNE3 = new int[] { 22, 24, 25, 26, 64, 65, 69, 70, 97, 128, 173 };
    private static readonly int[] IMMUNE4 = new int[] { 2, 5, 9, 22, 24, 25, 26, 64, 65, 69, 70, 72, 74, 75, 83, 97, 99, 101, 103, 124, 128, 173 };
    private static readonly int[] IMMUNE5 = new int[] { 65 };
    private static readonly int[] IMMUNE10 = new int[] { 65, 70 };

    /// <summary>追加効果各インスタンスの作成</summary>
    public static Additive GetAdditive(int id, int turn, int addValue, int category, int rate, IActor target, IActor attacker, bool isActive)
    {
        // Id 0 stands for no effect and returns null before any roll, immunity check or log.
        if (id == 0)
        {
            return null;
        }

        // Chance roll for category 1 only. Random.value * 100 gives a roll from 0 to 100, and the
        // effect is dropped when the roll reaches rate. With rate 30, a roll of 45 returns null
        // and a roll of 12 continues; rate 0 always fails.
        if (category == 1 && rate <= (Random.value * 100f))
        {
            return null;
        }

        // Immunity is checked after the roll, so the immune talk box appears only for effects that
        // would otherwise have landed.
        if (CheckImmune(id, target))
        {
            target.ShowTalk(TalkBoxManager.GetImmune());
            return null;
        }

        // Maps ids to classes. Several ids share one class (1, 1203 and 2101 all build Additive1),
        // and some classes share an icon (12 and 46 both use the same name), but each instance
        // still gets its own info record below.
        Additive result;
        switch (id)
        {
            case 1:
            case 1203:
            case 2101:
                result = new Additive1();
                result.headUpIcon = "s_001";
                break;
            case 2:
            case 2102:
                result = new Additive2();
                result.headUpIcon = "s_002";
                break;
            case 4:
            case 1503:
            case 2201:
                result = new Additive4();
                result.headUpIcon = "s_004";
                break;
            case 5:
            case 2202:
                result = new Additive5();
                result.headUpIcon = "s_005";
                break;
            case 8:
            case 2501:
                result = new Additive8();
                result.headUpIcon = "s_008";
                break;
            case 9:
            case 2502:
                result = new Additive9();
                result.headUpIcon = "s_009";
                break;
            case 10:
                result = new Additive10();
                result.headUpIcon = "s_010";
                break;
            case 12:
                result = new Additive12();
                result.headUpIcon = "s_048";
                break;
            case 13:
            case 2701:
                result = new Additive13();
                result.headUpIcon = "s_013";
                break;
            case 14:
                result = new Additive14();
                break;
            case 15:
            case 1103:
                result = new Additive15();
                result.headUpIcon = "s_015";
                break;
            case 16:
            case 1403:
            case 2601:
                result = new Additive16();
                result.headUpIcon = "s_016";
                break;
            case 17:
                result = new Additive17();
                result.headUpIcon = "s_017";
                break;
            case 18:
                result = new Additive18();
                result.headUpIcon = "s_018";
                break;
            case 21:
                result = new Additive21();
                result.headUpIcon = "s_021";
                break;
            case 22:
                result = new Additive22();
                result.headUpIcon = "s_022";
                break;
            case 23:
                result = new Additive23();
                result.headUpIcon = "s_023";
                break;
            case 24:
                result = new Additive24();
                result.headUpIcon = "s_024";
                break;
            case 25:
                result = new Additive25();
                result.headUpIcon = "s_025";
                break;
            case 26:
                result = new Additive26();
                result.headUpIcon = "s_026";
                break;
            case 27:
                result = new Additive27();
                break;
            case 28:
                result = new Additive28();
                break;
            case 29:
                result = new Additive29();
                result.headUpIcon = "s_029";
                break;
            case 31:
                result = new Additive31();
                result.headUpIcon = "s_031";
                break;
            case 32:
                result = new Additive32();
                result.headUpIcon = "s_032";
                break;
            case 33:
                result = new Additive33();
                result.headUpIcon = "s_033";
                break;
            case 34:
                result = new Additive34();
                result.headUpIcon = "s_047";
                break;
            case 35:
                result = new Additive35();
                result.headUpIcon = "s_035";
                break;
            case 36:
                result = new Additive36();
                result.headUpIcon = "s_043";
                break;
            case 37:
                result = new Additive37();
                result.headUpIcon = "s_044";
                break;
            case 38:
                result = new Additive38();
                result.headUpIcon = "s_045";
                break;
            case 39:
                result = new Additive39();
                break;
            case 40:
                result = new Additive40();
                break;
            case 41:
                result = new Additive41();
                break;
            case 42:
                result = new Additive42();
                result.headUpIcon = "s_010";
                break;
            case 44:
                result = new Additive44();
                result.headUpIcon = "s_004";
                break;
            case 46:
                result = new Additive46();
                result.headUpIcon = "s_048";
                break;
            case 48:
                result = new Additive48();
                result.headUpIcon = "s_036";
                break;
            case 50:
                result = new Additive50();
                break;
            case 51:
                result = new Additive51();
                break;
            case 52:
                result = new Additive52();
                break;
            case 53:
                result = new Additive53();
                break;
            case 54:
                result = new Additive54();
                break;
            case 55:
                result = new Additive55();
                break;
            case 56:
                // Ids 56 and 57, like 66, 122, 123, 139 and 140, return null without logging. They
                // never reach the default branch.
                return null;
            case 57:
                return null;
            case 58:
                result = new Additive58();
                result.headUpIcon = "s_046";
                break;
            case 59:
                result = new Additive59();
                result.headUpIcon = "s_012";
                break;
            case 60:
                result = new Additive60();
                result.headUpIcon = "s_034";
                break;
            case 61:
                result = new Additive61();
                break;
            case 64:
                result = new Additive64();
                result.headUpIcon = "s_042";
                break;
            case 65:
                result = new Additive65();
                break;
            case 66:
                return null;
            case 67:
                result = new Additive67();
                result.headUpIcon = "s_039";
                break;
            case 69:
                result = new Additive69();
                break;
            case 70:
                result = new Additive70();
                break;
            case 72:
            case 2602:
                result = new Additive72();
                result.headUpIcon = "s_017";
                break;
            case 74:
            case 2702:
                result = new Additive74();
                result.headUpIcon = "s_014";
                break;
            case 75:
                result = new Additive75();
                result.headUpIcon = "s_014";
                break;
            case 82:
            case 2401:
                result = new Additive82();
                result.headUpIcon = "s_040";
                break;
            case 83:
            case 2402:
                result = new Additive83();
                result.headUpIcon = "s_041";
                break;
            case 84:
                result = new Additive84();
                break;
            case 91:
                result = new Additive91();
                break;
            case 94:
                result = new Additive94();
                break;
            case 96:
                result = new Additive96();
                break;
            case 97:
                result = new Additive97();
                break;
            case 99:
                result = new Additive99();
                break;
            case 101:
                result = new Additive101();
                break;
            case 103:
                result = new Additive103();
                break;
            case 107:
                result = new Additive107();
                break;
            case 111:
            case 1303:
            case 2301:
                result = new Additive111();
                result.headUpIcon = "s_019";
                break;
            case 113:
                result = new Additive113();
                break;
            case 115:
                result = new Additive115();
                result.headUpIcon = "s_038";
                break;
            case 116:
                result = new Additive116();
                break;
            case 118:
                result = new Additive118();
                break;
            case 119:
                result = new Additive119();
                break;
            case 120:
                result = new Additive120();
                break;
            case 121:
                result = new Additive121();
                break;
            case 122:
                return null;
            case 123:
                return null;
            case 124:
                result = new Additive124();
                break;
            case 125:
                result = new Additive125();
                break;
            case 126:
                result = new Additive126();
                break;
            case 127:
                result = new Additive127();
                break;
            case 128:
                result = new Additive128();
                break;
            case 129:
                result = new Additive129();
                break;
            case 130:
                result = new Additive130();
                break;
            case 131:
                result = new Additive131();
                break;
            case 132:
                result = new Additive132();
                break;
            case 133:
                result = new Additive133();
                break;
            case 134:
                result = new Additive134();
                result.headUpIcon = "s_031";
                break;
            case 135:
                result = new Additive135();
                result.headUpIcon = "s_049";
                break;
            case 136:
                result = new Additive136();
                break;
            case 137:
                result = new Additive137();
                break;
            case 138:
                result = new Additive138();
                break;
            case 139:
                return null;
            case 140:
                return null;
            case 141:
                result = new Additive141();
                break;
            case 142:
                result = new Additive142();
                break;
            case 143:
                result = new Additive143();
                break;
            case 144:
                result = new Additive144();
                break;
            case 145:
                result = new Additive145();
                break;
            case 146:
                result = new Additive146();
                break;
            case 147:
                result = new Additive147();
                break;
            case 148:
                result = new Additive148();
                break;
            case 149:
                result = new Additive149();
                break;
            case 150:
                result = new Additive150();
                break;
            case 151:
                result = new Additive151();
                break;
            case 152:
                result = new Additive152();
                break;
            case 153:
                result = new Additive153();
                break;
            case 154:
                result = new Additive154();
                break;
            case 155:
                result = new Additive155();
                break;
            case 156:
                result = new Additive156();
                break;
            case 157:
                result = new Additive157();
                break;
            case 158:
                result = new Additive158();
                result.headUpIcon = "s_050";
                break;
            case 159:
                result = new Additive159();
                result.headUpIcon = "s_051";
                break;
            case 160:
                result = new Additive160();
                break;
            case 161:
                result = new Additive161();
                break;
            case 162:
                result = new Additive162();
                break;
            case 163:
                result = new Additive163();
                break;
            case 164:
                result = new Additive164();
                break;
            case 165:
                result = new Additive165();
                break;
            case 166:
                result = new Additive166();
                break;
            case 167:
                result = new Additive167();
                break;
            case 168:
                result = new Additive168();
                break;
            case 169:
                result = new Additive169();
                break;
            case 170:
                result = new Additive170();
                break;
            case 171:
                result = new Additive171();
                break;
            case 172:
                result = new Additive172();
                result.headUpIcon = "s_037";
                break;
            case 173:
                result = new Additive173();
                result.headUpIcon = "s_053";
                break;
            case 174:
                result = new Additive174();
                break;
            case 175:
                result = new Additive175();
                break;
            case 176:
                result = new Additive176();
                break;
            case 181:
                result = new Additive181();
                break;
            case 180:
                result = new Additive180();
                break;
            case 185:
                result = new Additive185();
                break;
            case 1101:
                result = new Additive1101();
                break;
            case 1201:
                result = new Additive1201();
                break;
            case 1301:
                result = new Additive1301();
                break;
            case 1401:
                result = new Additive1401();
                break;
            case 1501:
                result = new Additive1501();
                break;
            case 1601:
                result = new Additive1601();
                break;
            case 1102:
                result = new Additive1102();
                break;
            case 1202:
                result = new Additive1202();
                break;
            case 1302:
                result = new Additive1302();
                break;
            case 1402:
                result = new Additive1402();
                break;
            case 1502:
                result = new Additive1502();
                break;
            case 1602:
                result = new Additive1602();
                break;
            case 1603:
                result = new Additive1603();
                break;
            case 1701:
                result = new Additive1701();
                break;
            case 1703:
                result = new Additive1703();
                break;
            case 2302:
                result = new Additive2302();
                break;
            case 3001:
                result = new Additive3001();
                break;
            case 3002:
                result = new Additive3002();
                break;
            default:
                // Any other unmapped id logs an error and returns null; 1702 returns null without
                // the log.
                if (id != 1702)
                {
                    Debug.LogError("no  have additive : " + id);
                }
                return null;
        }

        // The shared fields are filled only after the instance is constructed. Constructors and
        // field initializers of subclasses therefore see them unset, which is why the subclasses
        // read them in Add.
        result.info = GameData.Instance.mAdditives.Get(id);
        result.addTurn = turn;
        result.addValue = addValue;
        result.targetActor = target;
        result.addCategory = category;
        result.addRate = rate;
        result.attacker = attacker;
        result.isActive = isActive;

        // The icon is cleared last, overriding whatever the case branch assigned.
        if (!isActive)
        {
            result.headUpIcon = string.Empty;
        }

        return result;
    }
}

/// <summary> 物攻力UP(SV値) + 魔攻力UP(SV値) </summary>
public class Additive1 : Additive
{
    /// <summary>
    /// Amounts added in Add. They are kept so Remove takes off the same numbers even if attack
    /// values change while the buff is held.
    /// </summary>
    private int _value1;
    private int _value2;
    public override void Add()
    {
        isBuff = true;

        // The percentage is taken of PHYSICS_ATTACK minus the current additive.PHYSICS_ATTACK, so
        // stacked buffs do not compound. For example, PHYSICS_ATTACK 1200 with 200 from additives
        // and addValue 10 adds (1000 * 10) / 100 = 100.
        _value1 = (int)((targetActor.PHYSICS_ATTACK - targetActor.additive.PHYSICS_ATTACK) * addValue / 100f);
        targetActor.additive.PHYSICS_ATTACK += _value1;
        _value2 = (int)((targetActor.SKILL_ATTACK - targetActor.additive.SKILL_ATTACK) * addValue / 100f);
        targetActor.additive.SKILL_ATTACK += _value2;
    }
    public override void Remove()
    {
        targetActor.additive.PHYSICS_ATTACK -= _value1;
        targetActor.additive.SKILL_ATTACK -= _value2;
        // Zeroed so that a second Remove takes nothing more off.
        _value1 = 0;
        _value2 = 0;
    }


    public override void Run()
    {
    }
}

/// <summary> クリティカル率UP(数値) </summary>
public class Additive10 : Additive
{
    public override void Add()
    {
        isBuff = true;

        // Flat amount. Remove subtracts addValue again, so addValue must not change while the
        // effect is held.
        targetActor.additive.CRI_RATE += addValue;
    }
    public override void Remove()
    {
        targetActor.additive.CRI_RATE -= addValue;
    }

    public override void Run()
    {
    }
}

/// <summary> 攻撃するとき,指定の数値(%確率)でプロテクトデバフを付与する </summary>
public class Additive101 : Additive, IAdditiveAttackEffect
{
    /// <summary>
    /// Registers this instance in the holder's attackEffect list so that AddAttackEffect can be
    /// called for it. Remove takes the same instance back out.
    /// </summary>
    public override void Add()
    {
        // 通常攻撃追加効果を追加
        targetActor.additive.attackEffect.Add(this);
    }

    public override void Remove()
    {
        // 通常攻撃追加効果を削除
        targetActor.additive.attackEffect.Remove(this);
    }

    public override void Run()
    {
    }

    /// <summary>
    /// Rolls addRate on each call. On success it creates id 5 (built as Additive5) on the struck
    /// target with the same turns and value, category 1, rate 100 and the holder as attacker. Rate
    /// 100 makes the factory's own roll pass unless Random.value is exactly 1, but the target's
    /// immunity still applies, and the factory's result goes to Add whether it is null or not.
    /// </summary>
    public void AddAttackEffect(IActor target)
    {
        // 確率によっては追加
        if (addRate > (Random.value * 100))
        {
            target.additive.Add(GetAdditive(5, addTurn, addValue, 1, 100, target, targetActor, true));
        }
    }
}

/// <summary> 攻撃するとき,指定の数値(%確率)でスロウデバフを付与する </summary>
public class Additive103 : Additive, IAdditiveAttackEffect
{
    public override void Add()
    {
        // 通常攻撃追加効果を追加
        targetActor.additive.attackEffect.Add(this);
    }

    public override void Remove()
    {
        // 通常攻撃追加効果を削除
        targetActor.additive.attackEffect.Remove(this);
    }

    public override void Run()
    {
    }

    /// <summary>
    /// Same flow as Additive101, except that it creates id 9 (built as Additive9) on the struck
    /// target.
    /// </summary>
    public void AddAttackEffect(IActor target)
    {
        // 確率によっては追加
        if (addRate > (Random.value * 100))
        {
            target.additive.Add(GetAdditive(9, addTurn, addValue, 1, 100, target, targetActor, true));
        }
    }
}

/// <summary> 味方にバックライン(ヒーロー以外)がいたら速度UP(%) </summary>
public class Additive107 : Additive
{
    private int _value;
    public override void Add()
    {
        // Picks the holder's own side: userList when the holder is not an enemy, npcList when it
        // is.
        List<IActor> list;
        if (!targetActor.isEnemy)
        {
            list = targetActor.main.actorListManager.userList;
        }
        else
        {
            list = targetActor.main.actorListManager.npcList;
        }

        bool flag = false;
        foreach (IActor current in list)
        {
            // Dead allies and the holder itself do not count toward the condition.
            if (current.isDead || current == targetActor)
            {
                continue;
            }

            // One living ally of battleType 4 is enough, so the loop stops at the first match.
            if (current.battleType == 4)
            {
                flag = true;
                break;
            }
        }

        // The condition is checked only once, in Add. If no ally matches, _value stays 0 and
        // Remove subtracts nothing.
        if (flag)
        {
            // Same base as Additive1: TP_SPEED 130 with 30 from additives and addValue 20 adds 100
            // * 20 * 0.01 = 20.
            _value = (int)((targetActor.TP_SPEED - targetActor.additive.TP_SPEED) * addValue * 0.01f);
            targetActor.additive.TP_SPEED += _value;
        }
    }
    public override void Remove()
    {
        targetActor.additive.TP_SPEED -= _value;
    }
}

/// <summary> 一定の数値(%)分最大HPが増える </summary>
public class Additive1101 : Additive
{
    private int _value;
    public override void Add()
    {
        isBuff = true;

        // The percentage is taken of HP_MAX minus the current additive.HP_MAX. For example, HP_MAX
        // 1100 with 100 from additives and addValue 10 adds 100.
        _value = (int)((targetActor.HP_MAX - targetActor.additive.HP_MAX) * addValue / 100f);
        targetActor.additive.HP_MAX += _value;
        // Heals the full gap between the new maximum and the current HP, so the holder ends at
        // full HP rather than gaining only the added amount.
        int value = targetActor.HP_MAX - targetActor.HP;
        targetActor.ChangeHp(value);
        targetActor.MakeHudHeal(value);
    }
    public override void Remove()
    {
        targetActor.additive.HP_MAX -= _value;
        // Clamps HP after the maximum is lowered; without this, HP could remain above HP_MAX.
        if (targetActor.HP > targetActor.HP_MAX)
        {
            targetActor.HP = targetActor.HP_MAX;
        }
        _value = 0;
    }
}

/// <summary> ダメージを一定の数値(%)だけ下げる（ヒーロー） </summary>
public class Additive1102 : Additive
{

    /// <summary>
    /// Only the defending side is changed. Damage from an attacker of battleType 3 is lowered by
    /// addValue percent: dmg 500 with addValue 20 returns -100, and any other battleType returns 0.
    /// </summary>
    public override int ModifyDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
    {
        if (isAttacker)
        {
            return 0;
        }

        if (attacker.battleType == 3)
        {
            return (int)(-dmg * addValue * 0.01f);
        }
        return 0;

    }

    /// <summary>
    /// Skill damage follows the same rule by delegating to ModifyDamage.
    /// </summary>
    public override int ModifySkillDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
    {
        return this.ModifyDamage(target, attacker, dmg, isAttacker);

    }

}

/// <summary> Jobのヒールスキルに限っては、ヒール効果が選択した数値(%)分UP(Cr)<br></br>
///           Target: 味方たち </br>
/// </summary>
public class Additive111 : Additive
{
    private int _value;
    public override void Add()
    {
        isBuff = true;

        // Based on HEAL_POWER_BASE alone, not on the current heal power. For example, base 200
        // with addValue 15 adds 30.
        _value = (int)(targetActor.HEAL_POWER_BASE * addValue * 0.01f);
        targetActor.additive.HEAL_POWER += _value;
    }
    public override void Remove()
    {
        targetActor.additive.HEAL_POWER -= _value;
        _value = 0;
    }
}

/// <summary> 一番強い敵に攻撃した時に周りの敵に数値(%)の割合でダメージ(Cr) </summary>
public class Additive113 : Additive
{

    private int _value;
    public override void Add()
    {
        // Flat amount added to SPLASH_EVERY_RATE. It is copied to _value so Remove subtracts the
        // amount that was added.
        _value = addValue;
        targetActor.additive.SPLASH_EVERY_RATE += _value;
    }
    public override void Remove()
    {
        targetActor.additive.SPLASH_EVERY_RATE -= _value;
        _value = 0;
    }

    public override void Run()
    {
    }
}

/// <summary> 氣スキルが数値(%)分強力になっています(SV値)<br></br>
///           氣スキル強化 </br>
/// </summary>
public class Additive115 : Additive
{
    private int _value;
    public override void Add()
    {
        // Same base as the skill part of Additive1: SKILL_ATTACK minus the current
        // additive.SKILL_ATTACK, times addValue percent. Remove subtracts the stored amount and
        // zeroes it.
        _value = (int)((targetActor.SKILL_ATTACK - targetActor.additive.SKILL_ATTACK) * addValue / 100f);
        targetActor.additive.SKILL_ATTACK += _value;
    }
    public override void Remove()
    {
        targetActor.additive.SKILL_ATTACK -= _value;
        _value = 0;
    }

    public override void Run()
    {
    }
}

/// <summary> 攻撃されやすい数値UP(Cr)<br></br>
///           攻撃されやすい </br>
/// </summary>
public class Additive116 : Additive
{
    private int _value;
    public override void Add()
    {
        // Raises AGGRO_BACKLINE by the flat addValue. Remove undoes it with the stored copy.
        _value = addValue;
        targetActor.additive.AGGRO_BACKLINE += _value;
    }
    public override void Remove()
    {
        targetActor.additive.AGGRO_BACKLINE -= _value;
        _value = 0;
    }

    public override void Run()
    {
    }
}

/// <summary> SPが数値(%)分回復した状態で戦闘開始する(Cr)<br></br>
///           氣増加 </br>
/// </summary>
public class Additive118 : Additive
{
    public override void Add()
    {
        // 100 * addValue percent equals addValue, so addValue 30 adds 30 SP. This happens once in
        // Add, and since Remove is not overridden the SP stays.
        targetActor.SP += (int)(100f * addValue * 0.01f);
    }
}

/// <summary> 体力が一定以下になった時ヒールスキルの効果が増加(Cr)<br></br>
///           苦し紛れ </br>
/// </summary>
public class Additive119 : Additive
{
    private int _value;
    /// <summary>
    /// True while the bonus is applied. It stops Update from adding or removing the bonus twice in
    /// a row.
    /// </summary>
    private bool nowApply;

    public override void Add()
    {
        // The amount is fixed in Add from HEAL_POWER_BASE. Nothing is applied until Update sees
        // isTired.
        _value = (int)(targetActor.HEAL_POWER_BASE * addValue / 100f);
    }

    public override void Remove()
    {
        // The bonus is taken off only if Update had put it on.
        if (nowApply)
        {
            targetActor.additive.HEAL_POWER -= _value;
        }
    }

    public override void Update()
    {
        // Adds the bonus when isTired becomes true and takes it back when isTired becomes false.
        // Repeated calls in the same state change nothing.
        if (targetActor.isTired)
        {
            if (!nowApply)
            {
                nowApply = true;
                targetActor.additive.HEAL_POWER += _value;
            }
        }
        else if (nowApply)
        {
            nowApply = false;
            targetActor.additive.HEAL_POWER -= _value;
        }
    }
}

/// <summary> 被攻撃時敵の攻撃を一定の数値(Cr)代わりに受け、確率(%)でDefence Up状態になる<br></br>
///           挑発 </br>
/// </summary>
public class Additive12 : Additive
{
    private int _value;
    public override void Add()
    {
        // Lowers AGGRO by the flat addValue. Remove adds the same stored amount back.
        _value = addValue;
        targetActor.additive.AGGRO -= _value;
    }
    public override void Remove()
    {
        targetActor.additive.AGGRO += _value;
        _value = 0;
    }

    public override void Run()
    {
    }
}

/// <summary> 死んだ時に数値(%)分体力を回復して復活する<br></br>
///           戦士の気概 </br>
/// </summary>
public class Additive120 : Additive
{
    public override void Add()
    {
        // Marks the effect so that Run is used when the holder dies.
        trigerDead = true;
    }

    public override void Run()
    {
        // Revives the holder with addValue percent of HP_MAX; HP_MAX 2000 with addValue 30 gives
        // 600. isRemove is then set so the effect fires only once.
        targetActor.Revival((int)(targetActor.HP_MAX * addValue * 0.01f));
        isRemove = true;
    }
}

/// <summary> 毒抵抗UP(数値) </summary>
public class Additive1201 : Additive
{
    public override void Add()
    {
        isBuff = true;

        // Flat amount added to poison defense; Remove subtracts addValue.
        targetActor.additive.POISON_DEFENCE_RATE += addValue;
    }
    public override void Remove()
    {
        targetActor.additive.POISON_DEFENCE_RATE -= addValue;
    }
}

/// <summary> ダメージを一定の数値(%)だけ下げる（エネミー） </summary>
public class Additive1202 : Additive
{
    /// <summary>
    /// Same rule as Additive1102, but it applies to attackers of battleType 4.
    /// </summary>
    public override int ModifyDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
    {
        if (isAttacker)
        {
            return 0;
        }

        if (attacker.battleType == 4)
        {
            return (int)(-dmg * addValue * 0.01f);
        }
        return 0;

    }


    public override int ModifySkillDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
    {
        return this.ModifyDamage(target, attacker, dmg, isAttacker);

    }

}

/// <summary> 蒸発の火力上昇効果 </summary>
public class Additive121 : Additive
{
    public override void Add()
    {
        // Assigns a multiplier shared on gMain, so a later application replaces the value rather
        // than adding to it. For example, addValue 25 gives 1 + 0.25 * 2 = 1.5. Remove is not
        // overridden, so the value is not restored.
        targetActor.main.gMain.burninValueBonus = 1 + (addValue * 0.01f) * 2;
    }
}

/// <summary> 攻撃するとき,指定の数値(%確率)で追加効果83を付与する </summary>
public class Additive124 : Additive, IAdditiveAttackEffect
{

    public override void Add()
    {
        // 通常攻撃追加効果を追加
        targetActor.additive.attackEffect.Add(this);
    }

    public override void Remove()
    {
        // 通常攻撃追加効果を削除
        targetActor.additive.attackEffect.Remove(this);
    }

    public override void Run()
    {
    }

    /// <summary>
    /// Same flow as Additive101, but it creates id 83 (built as Additive83) on the struck target.
    /// </summary>
    public void AddAttackEffect(IActor target)
    {
        // 確率によっては追加
        if (addRate > (Random.value * 100))
        {
            target.additive.Add(GetAdditive(83, addTurn, addValue, 1, 100, target, targetActor, true));
        }
    }
}

/// <summary> 付与中の追加効果23の残りターンを数値分延長する効果 </summary>
public class Additive125 : Additive
{
    private int _value;
    public override void Add()
    {
        // Not kept as an effect itself; all of its work happens here in Add.
        addList = false;
        foreach (Additive23 current in targetActor.additive.FindAdditives<Additive23>())
        {
            // Instances with a negative addTurn are left unchanged.
            if (current.addTurn < 0)
            {
                continue;
            }
            // For example, addTurn 2 with addValue 1 becomes 3.
            current.addTurn += addValue;
        }
    }
}

/// <summary> 出撃時に味方全体のSPを回復する効果 </summary>
public class Additive126 : Additive
{
    public override void Add()
    {
        // Marks the effect so that Run is used at wave start.
        trigerWaveStart = true;
    }

    public override void Run()
    {
        // Uses GetMyTeam with the holder's isEnemy. Every actor in the returned list gets addValue
        // SP, with no isDead check here.
        List<IActor> myTeam = targetActor.main.actorListManager.GetMyTeam(targetActor.isEnemy);
        foreach (IActor current in myTeam)
        {
            current.SP += (int)(100f * addValue * 0.01f);
        }
        // One-shot: the effect asks for removal after its first wave start.
        isRemove = true;
    }
}

/// <summary> 追加効果持ち永続回復効果 </summary>
public class Additive127 : Additive
{
    public override void Add()
    {
        // Applies once right away. With addTurn 0 the effect is not kept; otherwise
        // trigerTurnBefore makes Run repeat before turns.
        Run();
        if (addTurn == 0)
        {
            addList = false;
        }
        else
        {
            trigerTurnBefore = true;
        }
    }

    public override void Remove()
    {
    }

    public override void Run()
    {
        // Category 3 rerolls the chance on every run; other categories always apply.
        if (addCategory == 3 && (addRate <= (Random.value * 100f)))
        {
            return;
        }
        // addValue passes through ModifyHealDamage, and the result may be negative. The sign
        // chooses the heal or damage popup, and the value goes to ChangeHp unchanged.
        int num = targetActor.additive.ModifyHealDamage(addValue);
        targetActor.ChangeHp(num);
        if (num >= 0)
        {
            targetActor.MakeHudHeal(num);
            return;
        }
        targetActor.MakeHudDamage(num);
    }
}

/// <summary> 現在HPの数値(%)分の即時ダメージを与える効果 </summary>
public class Additive128 : Additive
{
    public override void Add()
    {
        // Instant effect: it runs once in Add and is then not kept.
        Run();
        addList = false;
    }

    public override void Run()
    {
        if (addCategory == 3 && (addRate <= (Random.value * 100f)))
        {
            return;
        }
        // Based on current HP, not the maximum. For example, HP 800 with addValue 25 removes 200.
        int num = (int)(targetActor.HP * addValue * 0.01f);
        // ChangeHp takes a signed change, so the damage is passed negated while the popup gets the
        // positive amount.
        targetActor.ChangeHp(-num);
        targetActor.MakeHudDamage(num);
    }
}

/// <summary> 追加効果持ちの指定した追加効果を消す即時効果 </summary>
public class Additive129 : Additive
{
    public override void Add()
    {
        // Removes held effects by number 22 and is not kept itself. Additive130 to Additive133 do
        // the same for 23, 25, 26 and 24.
        targetActor.additive.RemoveByAddNo(22);
        addList = false;
    }
}

/// <summary>
/// Speed buff: adds the flat addValue to additive.TP_SPEED, and Remove subtracts addValue again.
/// </summary>
public class Additive13 : Additive
{
    public override void Add()
    {
        isBuff = true;

        targetActor.additive.TP_SPEED += addValue;
    }
    public override void Remove()
    {
        targetActor.additive.TP_SPEED -= addValue;
    }

    public override void Run()
    {
    }
}

/// <summary> 追加効果持ちの指定した追加効果を消す効果 </summary>
public class Additive130 : Additive
{
    public override void Add()
    {
        targetActor.additive.RemoveByAddNo(23);
        addList = false;
    }
}

/// <summary> 毎ターン毎に最大HPの数値(%)ぶん回復する効果 </summary>
public class Additive1301 : Additive
{
    public override void Add()
    {
        // Runs before each turn. No Remove override is needed, because nothing is stored on the
        // actor.
        trigerTurnBefore = true;
    }

    public override void Run()
    {
        if (addCategory == 3 && (addRate <= (Random.value * 100f)))
        {
            return;
        }
        // Heals a percentage of HP_MAX. For example, HP_MAX 1500 with addValue 4 heals 60.
        int num = (int)(targetActor.HP_MAX * addValue * 0.01f);
        targetActor.ChangeHp(num);
        targetActor.MakeHudHeal(num);
    }
}

/// <summary> ダメージを一定の数値(%)だけ下げる（エネミー） </summary>
public class Additive1302 : Additive
{
    public override int ModifyDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
    {
        if (isAttacker)
        {
            return 0;
        }

        // Same rule as Additive1102, but it applies to attackers of battleType 1.
        if (attacker.battleType == 1)
        {
            return (int)(-dmg * addValue * 0.01f);
        }
        return 0;

    }

    public override int ModifySkillDamage(IActor target, IActor attacker, int dmg, bool isAttacker)
    {
        return this.ModifyDamage(target, attacker, dmg, isAttacker);
    }

}

/// <summary> 追加効果持ちの指定した追加効果を消す効果 </summary>
public class Additive131 : Additive
{
    public override void Add()
    {
        targetActor.additive.RemoveByAddNo(25);
        addList = false;
    }
}

/// <summary> 追加効果持ちの指定した追加効果を消す効果(誘引無効付与解除) </summary>
public class Additive132 : Additive
{
    public override void Add()
    {
        targetActor.additive.RemoveByAddNo(26);
        addList = false;
    }
}

/// <summary> 追加効果持ちの指定した追加効果を消す効果 </summary>
public class Additive133 : Additive
{
    public override void Add()
    {
        targetActor.additive.RemoveByAddNo(24);
        addList = false;
    }
}

/// <summary> 状態異常抵抗UP(数値) </summary>
public class Additive134 : Additive
{
    public override void Add()
    {
        isBuff = true;

        // Raises six resistance rates by the same flat addValue. Remove must list the same six
        // fields to undo it fully.
        targetActor.additive.POISON_DEFENCE_RATE += addValue;
        targetActor.additive.CHAOS_DEFENCE_RATE += addValue;
        targetActor.additive.BLEEDING_DEFENCE_RATE += addValue;
        targetActor.additive.CANTATTACK_DEFENCE_RATE += addValue;
        targetActor.additive.CANTSKILL_DEFENCE_RATE += addValue;
        targetActor.additive.CANTTURN_DEFENCE_RATE += addValue;
    }

    public override void Remove()
    {
        targetActor.additive.POISON_DEFENCE_RATE -= addValue;
        targetActor.additive.CHAOS_DEFENCE_RATE -= addValue;
        targetActor.additive.BLEEDING_DEFENCE_RATE -= addValue;
        targetActor.additive.CANTATTACK_DEFENCE_RATE -= addValue;
        targetActor.additive.CANTSKILL_DEFENCE_RATE -= addValue;
        targetActor.additive.CANTTURN_DEFENCE_RATE -= addValue;
    }
}

/// <summary> カウント増加率減少デバフ </summary>
public class Additive135 : Additive
{
    private int _value;
    public override void Add()
    {
        // Debuff: COUNT_RATE is lowered by the stored amount, and Remove raises it back.
        isDebuff = true;
        _value = addValue;
        targetActor.additive.COUNT_RATE -= _value;
    }

    public override void Remove()
    {
        targetActor.additive.COUNT_RATE += _value;
        _value = 0;
    }
}

/// <summary> SPの回復効果（出撃時確率発動） </summary>
public class Additive136 : Additive
{
    public override void Add()
    {
        // Marks the effect so that Run is used at wave start.
        trigerWaveStart = true;
    }

    public override void Run()
    {
        // Rolls addRate regardless of category. Unlike Additive126, it gives SP only to the holder
        // and never sets isRemove.
        if (addRate <= (Random.value * 100f))
        {
            return;
        }
        targetActor.SP += (int)(100f * addValue * 0.01f);
    }
}

/// <summary> 死亡時、ランダムな敵1体に物攻力の数値(%)分のダメージを与える効果 </summary>
public class Additive137 : Additive
{
    public override void Add()
    {
        // Marks the effect so that Run is used when the holder dies.
        trigerDead = true;
    }

    public override void Run()
    {
        if (addCategory == 3 && (addRate <= (Random.value * 100f)))
        {
            return;
        }
        List<IActor> list;
        // Targets the opposite side: userList when the holder is an enemy, npcList otherwise.
        if (targetActor.isEnemy)
        {
            list = targetActor.main.actorListManager.userList;
        }
        else
        {
            list = targetActor.main.actorListManager.npcList;
        }
        List<IActor> list2 = new List<IActor>();
        foreach (IActor current in list)
        {
            if (current.isDead)
            {
                continue;
            }
            list2.Add(current);
        }

        // With no living opponents, no damage is dealt.
        if (list2.Count <= 0)
        {
            return;
        }
        // Random index over the living opponents. For example, with 4 of them and Random.value
        // 0.6, index 2 is hit.
        IActor actor = list2[(int)(list2.Count * Random.value)];
        // Damage is based on the holder's PHYSICS_ATTACK. For example, 400 with addValue 50 deals
        // 200.
        int num = (int)(targetActor.PHYSICS_ATTACK * addValue * 0.01f);
        actor.ChangeHp(-num);
        actor.MakeHudDamage(num);
    }
}
