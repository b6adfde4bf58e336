/*
 * Holds the mutable state of the player and of up to four on-screen enemies. Every numeric stat is
 * stored behind a setter that clamps it into a fixed range through GetParameterInRange. The only
 * instances are one static Player and a lazily built collection of four enemy slots, and Reset
 * either fills a slot from an EnemyData row or empties it with ID -1. Each status effect pairs an
 * AbnormalType with a remaining-turn count: ring and item guards can block a status, and a count
 * reaching 0 clears it. Combat helpers compute hit chance, randomized damage, kills, experience
 * and level-ups, using Program.Random.
 */
using System;

namespace Moe_Dun.Game {
	/// <summary>
	/// ゲーム内に登場するキャラクターのデータ
	/// </summary>
	sealed class CharacterState
	{
		#region フィールド
		/// <summary>
		/// 最低フロア
		/// </summary>
		const int minFloor = 1;
		
		/// <summary>
		/// 最大フロア
		/// </summary>
		const int maxFloor = 999;
		
		/// <summary>
		/// 最大移動ターン数
		/// </summary>
		internal const int MaxTurnLimit = 1000;
		
		/// <summary>
		/// 最小レベル
		/// </summary>
		const int playerMinLV = 1;
		
		/// <summary>
		/// 最大レベル
		/// </summary>
		const int playerMaxLV = 99;
		
		/// <summary>
		/// パラメータの最大値
		/// </summary>
		const int maxPower = 999;
		
		/// <summary>
		/// プレイヤーの初期HP
		/// </summary>
		const int playerNewHP = 20;

		/// <summary>
		/// プレイヤーの初期力
		/// </summary>
		const int playerNewPower = 5;
		
		/// <summary>
		/// 敵IDのNull値
		/// </summary>
		const int enemyNullID = -1;
		
		/// <summary>
		/// 最大同時出現数
		/// </summary>
		const int enemyMaxArrayCount = 4;
		#endregion
		
		#region キャラクター共通のパラメータ
		/// <summary>
		/// Index into EnemyData.Array for enemies, with enemyNullID (-1) marking an empty slot;
		/// Name must not be read while it holds -1, because the collection indexer rejects a
		/// negative index.
		/// </summary>
		internal int ID;
		
		/// <summary>
		/// このキャラクターのデータ名称
		/// </summary>
		internal string Name {
			get {
				return EnemyData.Array[ID].Name;
			}
		}
		
		/// <summary>
		/// Casts ID straight to the enum, so the result names an enemy only while ID is a valid row
		/// index.
		/// </summary>
		internal EnemyData.EnemyName EnemyIDName {
			get {
				return (EnemyData.EnemyName)ID;
			}
		}
		
		int lv;

		/// <summary>
		/// 最大HP
		/// </summary>
		float maxHP;

		/// <summary>
		/// 現在HP
		/// </summary>
		float nowHP;
		
		/// <summary>
		/// 力
		/// </summary>
		int power;

		/// <summary>
		/// 現在経験値
		/// </summary>
		int exp;
		
		/// <summary>
		/// 攻撃回数
		/// </summary>
		internal int AttackCount;
		
		/// <summary>
		/// 移動可能な残りターン数
		/// </summary>
		int turnLimit;
		
		int floorCount;
		
		/// <summary>
		/// Turns left for the current status, kept within 0..MaxTurnLimit by AbnormalLimitTurn,
		/// which also clears the status when this reaches 0.
		/// </summary>
		int abnormalLimitTurn;
		
		AbnormalType abnormal;
		
		/// <summary>
		/// Weapon and Ring are readonly and are reset in place by PlayerReset rather than replaced.
		/// </summary>
		internal readonly WeaponData Weapon = new WeaponData();
		
		internal readonly RingData Ring = new RingData();
		
		/// <summary>
		/// 敵キャラの場合にだけ有効
		/// 阻害マルチスペルの使用者
		/// </summary>
		internal bool IsUseSleepGuardItem;
		
		/// <summary>
		/// Item-based counterpart to the ring's paralysis flag; IsRealParalysisGuard ORs the two,
		/// and UseAbnormalGuardItemReset clears both item flags.
		/// </summary>
		internal bool IsUseParalysisGuardItem;
		#endregion
		
		#region 状態異常
		internal enum AbnormalType
		{
			Not, OneTurnStop, Posion, Sleep, Paralysis, Confusion, Miss, SkillForget
		}
    	
    	/// <summary>
    	/// If the matching guard is active, a guarded status returns early and leaves both the
    	/// current status and its turn count untouched. Otherwise the turn count is set before the
    	/// status is stored, e.g. Sleep gets 10 turns and Poison 100. Not matches no case, so it
    	/// keeps the previous count.
    	/// </summary>
    	internal AbnormalType Abnormal {
    		get {
    			return abnormal;
    		}
    		set {
    			switch (value) {
    				case AbnormalType.Posion:
    					if (IsRealPoisonGuard) return;
    					AbnormalLimitTurn = 100;
    					break;
    				case AbnormalType.Sleep:
    					if (IsRealSleepGuard) return;
    					AbnormalLimitTurn = 10;
    					break;
    				// OneTurnStop and SkillForget have no guard check and always apply.
    				case AbnormalType.OneTurnStop:
    					AbnormalLimitTurn = 1;
    					break;
    				case AbnormalType.Paralysis:
    					if (IsRealParalysisGuard) return;
    					AbnormalLimitTurn = 3;
    					break;
					case AbnormalType.SkillForget:
    					AbnormalLimitTurn = 50;
    					break;
					case AbnormalType.Miss:
    					if (IsRealMissGuard) return;
    					AbnormalLimitTurn = 5;
    					break;
					case AbnormalType.Confusion:
    					if (IsRealConfusionGuard) return;
    					AbnormalLimitTurn = 10;
    					break;
    			}

        		abnormal = value;
    		}
    	}
    	
    	internal int AbnormalLimitTurn {
    		get {
    			return abnormalLimitTurn;
    		}
    		set {
    			// The value is clamped first, so a decrement past zero lands on 0. Reaching 0
    			// resets the status to Not, and because Not does not write back to this property
    			// there is no recursion.
    			value = GetParameterInRange(value, 0, MaxTurnLimit);
    			if (value == 0) Abnormal = AbnormalType.Not;
    			abnormalLimitTurn = value;
    		}
    	}
		#endregion
		
		#region キャラクター区別のパラメータ
		/// <summary>
		/// 表示しているキャラクターのデータ
		/// </summary>
		static System.Collections.ObjectModel.ReadOnlyCollection<CharacterState> enemyArray;
    	
    	/// <summary>
    	/// Built on first access with four empty enemy slots; afterwards the slots are refilled
    	/// through Reset rather than replaced.
    	/// </summary>
    	internal static System.Collections.ObjectModel.ReadOnlyCollection<CharacterState> EnemyArray {
    		get {
    			if (enemyArray == null) {
    				//表示のためのデータの作成
    				CharacterState[] array = new CharacterState[enemyMaxArrayCount];
    				for (int i = 0; i < enemyMaxArrayCount; i++) {
    					array[i] = new CharacterState(CharacterType.Enemy);
    				}
					enemyArray = new System.Collections.ObjectModel.ReadOnlyCollection<CharacterState>(array);
    			}
    			return enemyArray;
    		}
    	}
 		internal enum CharacterType
 		{
 			Player, Enemy
 		}
		
		/// <summary>
		/// Private, so Player and the four EnemyArray slots are the only instances.
		/// </summary>
		CharacterState(CharacterType type)
		{
			Reset(type);
		}
		
		/// <summary>
		/// このキャラクター状態のデータを初期化する
		/// </summary>
		/// <param name="enemyID">敵キャラのときに指定する、表示させる敵ID</param>
		internal void Reset(CharacterType type, int enemyID = enemyNullID)
		{
			// The player path ignores enemyID; for enemies, the default -1 empties the slot.
			switch (type) {
				case CharacterType.Enemy:
					EnemyReset(enemyID);
					break;
				case CharacterType.Player:
					PlayerReset();
					break;
			}
		}
		
		void EnemyReset(int enemyID)
		{
			if (enemyID == enemyNullID) {
				ID = enemyNullID;
				// MaxHP is clamped to at least 1, so an empty slot ends with MaxHP 1 and NowHP 0,
				// which IsDead reports as dead.
				MaxHP = 0;
				NowHP = 0;
				Power = 0;
				EXP = 0;
    			Abnormal = AbnormalType.Not;
    			AbnormalLimitTurn = 0;
    			AttackCount = 0;
			} else {
				EnemyData data = EnemyData.Array[enemyID];
				ID = data.ID;
				// MaxHP must be written before NowHP, because NowHP clamps against the current
				// MaxHP; in reverse order a slot whose previous maximum was 1 would start with 1
				// HP.
				MaxHP = data.HP;
				NowHP = data.HP;
				Power = data.Power;
				EXP = data.EXP;
				AttackCount = data.AttackCount;
			}
		}
		
		void PlayerReset()
		{
			// The player starts at level 1 with 20 max and current HP, 5 power, floor 1 and the
			// full 1000-turn limit.
			LV = playerMinLV;
			MaxHP = playerNewHP;
			NowHP = playerNewHP;
			Power = playerNewPower;
			EXP = 0;
			FloorCount = minFloor;
			TurnLimit = MaxTurnLimit;
			IsFindStairs = false;
			Abnormal = AbnormalType.Not;
			AbnormalLimitTurn = 0;
			Weapon.Reset();
			Ring.Reset();
			UseAbnormalGuardItemReset();
		}
		
		/// <summary>
		/// 敵を倒したときの処理
		/// </summary>
		/// <returns>倒した表示メッセージ</returns>
		internal string DefeatChara(CharacterState target)
		{
			// Experience always goes to the static Player, not to this instance.
			CharacterState player = Player;
			string returnMess = "";
			if (player != target) {
				// Name and EXP are read before Reset, because Reset sets ID to -1 and EXP to 0
				// when it empties the slot.
				target.NowHP = 0;
				returnMess = target.Name + "を倒した\n" + player.PlusEXP(target);
				target.Reset(CharacterType.Enemy);
			} else {
				// The player cannot be defeated here; HP is set to 1 instead.
				target.NowHP = 1;
				returnMess = "あなたのHPが1になってしまった";
			}
			return returnMess;
		}
		
		/// <summary>
		/// 経験値増やしてさらにレベルアップ処理も担当してる
		/// </summary>
		/// <param name="enemy">倒した敵の情報</param>
		internal string PlusEXP(CharacterState enemy)
		{
			string message = "あなたは" + enemy.EXP + "の経験値を得た\n";
			// The EXP setter caps the total at 50000.
			EXP += enemy.EXP;
			// At most one level is gained per call, and EXP is reset to 0, so any surplus is lost.
			// Example: at LV 1, Next is (1+1)*5 = 10; gaining 12 EXP gives LV 2 with EXP 0, and
			// the next threshold becomes (2+4)*5 = 30.
			if (EXP >= Next && !IsMaxLV) {
				// HPUpNumber and PowerUpNumber roll a new random value on every read, so each is
				// read once into a local to keep the message and the applied increase equal.
				int hpUpNumber = HPUpNumber;
				int powUpNumber = PowerUpNumber;
				EXP = 0;
				message += "レベルが上がった\n";
				message += "最大HPが" + hpUpNumber + "上がった　";
				message += "力が" + powUpNumber + "上がった";
				LV++;
				MaxHP += hpUpNumber;
				Power += powUpNumber;
			}
			return message;
		}
		
		/// <summary>
		/// Clears only the item-based sleep and paralysis guards; ring guards stay as they are.
		/// </summary>
		internal void UseAbnormalGuardItemReset()
		{
			IsUseParalysisGuardItem = false;
			IsUseSleepGuardItem = false;
		}
		#endregion
		#region パラメータ
		internal int LV {
    		get {
    			return lv;
    		}
    		set {
    			lv = GetParameterInRange(value, playerMinLV, playerMaxLV);
    		}
    	}
    	
    	internal float MaxHP {
    		get {
    			return maxHP;
    		}
    		set {
    			// Clamped to 1..999, so MaxHP never reaches 0; raising it does not raise NowHP.
    			maxHP = GetParameterInRange(value, 1f, maxPower);
    		}
    	}
    	
    	internal float NowHP {
    		get {
    			return nowHP;
    		}
    		set {
    			// Clamped to 0..MaxHP as MaxHP stands at the moment of writing.
    			nowHP = GetParameterInRange(value, 0f, MaxHP);
    		}
    	}
    	
    	internal int Power {
    		get {
    			return power;
    		}
    		set {
    			power = GetParameterInRange(value, 0, maxPower);
    		}
    	}
    	
    	internal int EXP {
    		get {
    			return exp;
    		}
    		set {
    			exp = GetParameterInRange(value, 0, 50000);
    		}
    	}
		
		/// <summary>
		/// 値を最小値と最大値の範囲に収める
		/// </summary>
		T GetParameterInRange<T>(T value, T min, T max) where T : IComparable
		{
			// Works through CompareTo, so the same helper serves int and float stats: a value
			// below min becomes min, and one above max becomes max.
			if (value.CompareTo(min) < 0) value = min;
			else if (value.CompareTo(max) > 0) value = max;
			return value;
		}

		internal int RealHP {
			get {
				// Truncates toward zero, e.g. NowHP 12.7 reads as 12.
				return (int)NowHP;
			}
		}
		
		/// <summary>
		/// 指輪込みの実質的な力を求めます
		/// </summary>
		internal int RealPower {
			get {
				int realPower = Power + Ring.AddPower;
				// Adding the ring bonus can exceed 999, so the sum is capped again here.
				if (realPower > maxPower) realPower = maxPower;
				return realPower;
			}
		}
		
		/// <summary>
		/// 状態異常防止加護を得ているか否かの是非を返す
		/// </summary>
		internal bool IsRealPoisonGuard {
			get {
				return Ring.IsPoisonGuard;
			}
		}
		
		/// <summary>
		/// 睡眠状態を得ぬ呪いを受けているか否かの是非を返す
		/// </summary>
		internal bool IsRealSleepGuard {
			get {
				// Sleep and paralysis guards come from either the ring or a used item; the other
				// guards come from the ring alone.
				return Ring.IsSleepGuard || IsUseSleepGuardItem;
			}
		}
		
		/// <summary>
		/// 麻痺状態を得ぬ呪いを受けているか否かの是非を返す
		/// </summary>
		internal bool IsRealParalysisGuard {
			get {
				return Ring.IsParalysisGuard || IsUseParalysisGuardItem;
			}
		}

		/// <summary>
		/// 混乱状態を得ぬ呪いを受けているか否かの是非を返す
		/// </summary>
		internal bool IsRealConfusionGuard {
			get {
				return Ring.IsConfusionGuard;
			}
		}

		/// <summary>
		/// 失敗状態を得ぬ呪いを受けているか否かの是非を返す
		/// </summary>
		internal bool IsRealMissGuard {
			get {
				return Ring.IsMissGuard;
			}
		}

		/// <summary>
		/// アイテム強奪を防ぐ呪いを受けているか否かの是非を返す
		/// </summary>
		internal bool IsRealItemStealGuard {
			get {
				return Ring.IsItemStealGuard;
			}
		}
		
		/// <summary>
		/// 魔法攻撃無効化の加護を得ているか否かの是非を返す
		/// </summary>
		internal bool IsRealMagicGuard {
			get {
				return Ring.IsMagicGuard;
			}
		}
		#endregion
		#region 行動のためのメソッド
		/// <summary>
		/// ダメージ加減や装備武器を踏まえた上での、実際に相手に与える攻撃の数値を取得する
		/// これはプレイヤー用のメソッドです
		/// </summary>
		internal int GetStrikingDamageNumber()
		{
			return GetStrikingDamageNumber(Weapon.EquipWeaponPlusNumber);
		}

		/// <summary>
		/// ダメージ加減や与ええる武器の数値を踏まえた上での、実際に相手に与える攻撃の数値を取得する
		/// </summary>
		internal int GetStrikingDamageNumber(int plusNumber)
		{
			// Uses integer arithmetic: with RealPower 10 and plusNumber 4, 10 + 10*4/20 = 12. The
			// 0.8–1.2 factor then gives 9 to 14 after truncation, and any result below 1 is raised
			// to 1.
			int num = RealPower + (RealPower * plusNumber / playerNewHP);
			num = (int)(num * GetDamagePercent());
			if (num < 1) num = 1;
			return num;
		}
		
		/// <summary>
		/// ダメージは8割から1.二割までです
		/// </summary>
		internal float GetDamagePercent()
		{
			// Random.Next excludes the upper bound, so the result is one of 0.8, 0.9, 1.0, 1.1 or
			// 1.2.
			return Program.Random.Next(8, 13) / 10f;
		}
		
		/// <summary>
		/// 攻撃したときのタゲ合わせ判定
		/// </summary>
		internal bool AttackHitCheck()
		{
			// Next(0, 100) yields 0..99 and values 11..99 hit, an 89% chance; while the Miss
			// status is active, every attack fails.
			if (Program.Random.Next(0, 100) > 10 && Abnormal != AbnormalType.Miss) {
				return true;
			} else {
				return false;
			}
		}
		#endregion
		
		#region MapParameter
		/// <summary>
		/// 現在フロアカウント
		/// </summary>
		internal int FloorCount {
			get {
				return floorCount;
			}
			set {
				// Floor numbers are clamped to 1..999.
				floorCount = GetParameterInRange(value, minFloor, maxFloor);
			}
		}
		
		/// <summary>
		/// 移動可能な残りターン数
		/// </summary>
		internal int TurnLimit {
			get {
				return turnLimit;
			}
			set {
				// Clamped to 0..1000, the same ceiling the player starts with.
				turnLimit = GetParameterInRange(value, 0, MaxTurnLimit);
			}
		}
	internal bool IsFindStairs;
		#endregion
		
		#region Player
		/// <summary>
		/// Created during the class's static initialization and reset in place by
		/// Reset(CharacterType.Player).
		/// </summary>
		internal static readonly CharacterState Player = new CharacterState(CharacterType.Player);
		
		internal float AutoHealNumber {
    		get {
    			if (Abnormal != AbnormalType.Posion) {
    				// Heals 1% of MaxHP per read, e.g. 0.2 for MaxHP 20. Because NowHP is a float,
    				// fractions build up until RealHP shows them; poison stops the healing.
    				return MaxHP / 100;
    			} else return 0;
    		}
    	}
		#endregion
		
		#region Enemy
		/// <summary>
		/// レベルアップによりMaxHPが何ず上がるか
		/// </summary>
		internal int HPUpNumber {
	    	get {
	    			// Random.Next excludes the upper bound, so each level adds 4 to 8.
	    			return Program.Random.Next(4, 9);
	    		}
	    	}
	    	
	    /// <summary>
	    /// レベルアップによりパワーが何ず上がるか
	    /// </summary>
	    internal int PowerUpNumber {
	    	get {
	    			// Each level adds 2 or 3.
	    			return Program.Random.Next(2, 4);
	    		}
	    	}
	    
	    /// <summary>
	    /// 次のレベルまでの必要経験値
	    /// </summary>
	    internal int Next {
	    	get {
	    			// Computes (LV + LV²) × 5, giving 10 at LV 1, 30 at LV 2 and 60 at LV 3.
	    			return (LV + LV*LV) * 5;
	    		}
	    	}
	    
	    /// <summary>
	    /// EnemyIDがNullか否か
	    /// </summary>
	    internal bool IsNull {
	    	get {
	    		return ID == enemyNullID;
	    	}
	    }
	    
	    /// <summary>
	    /// NowHPがゼロであるか否か
	    /// </summary>
	    internal bool IsDead {
	    	get {
	    		// Truncates, so any NowHP below 1 counts as dead.
	    		return (int)NowHP == 0;
	    	}
	    }
	    
	    /// <summary>
	    /// レベルが最大であるか否かを知らせる
	    /// </summary>
	    internal bool IsMaxLV {
	    	get {
	    		// True only at level 99, the top of the LV clamp.
	    		return lv == playerMaxLV;
	    	}
	    }
		#endregion
		
		#region CheckData
		internal sealed class WeaponData
		{
			int equipWeaponPlusNumber;
			
			internal int EquipWeaponPlusNumber {
    			get {
    				return equipWeaponPlusNumber;
    			}
    			set {
    				// The weapon bonus is clamped to 0..999 with the outer class's maxPower.
    				if (value < 0) value = 0;
    				else if (value > maxPower) value = maxPower;
    				equipWeaponPlusNumber = value;
    			}
    		}
			
			internal WeaponData()
			{
				Reset();
			}
			
			internal void Reset()
			{
				EquipWeaponPlusNumber = 0;
			}
		}
		
		/// <summary>
		/// 装備指輪データ
		/// </summary>
		internal sealed class RingData
		{
			/// <summary>
			/// 指輪で増加する力
			/// </summary>
			internal int AddPower;

			/// <summary>
			/// 状態異常防止指輪持ってるか否か
			/// </summary>
			internal bool IsPoisonGuard;
			internal bool IsSleepGuard;
			internal bool IsParalysisGuard;
			internal bool IsConfusionGuard;
			internal bool IsMissGuard;
			internal bool IsItemStealGuard;
			/// <summary>
			/// 魔法攻撃防止指輪もってるか否か
			/// </summary>
			internal bool IsMagicGuard;
			
			internal RingData()
			{
				Reset();
			}
			
			internal void Reset()
			{
				AddPower = 0;
				IsPoisonGuard = false;
				IsSleepGuard = false;
				IsParalysisGuard = false;
				IsConfusionGuard = false;
				IsMissGuard = false;
				IsItemStealGuard = false;
				IsMagicGuard = false;
			}
		}
		#endregion
	}
}
