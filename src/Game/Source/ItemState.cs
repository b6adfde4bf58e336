/*
 * Keeps the player's inventory as one shared static array of twenty ItemState slots, where a slot
 * with ID -1 counts as empty. It also carries out what the game does with an item: equipping and
 * removing weapons and rings, reading, waving, drinking, throwing and discarding. Equip and remove
 * calls write bonuses into the player's WeaponData and RingData and clear IsEquip on the other
 * items of the same type, so equipping one leaves the rest of that type unmarked. Every consuming
 * action ends in ItemDelete, which empties the slot and re-sorts the whole array, so slot indexes
 * shift after any pickup or discard. Each action returns the message text to show.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Moe_Dun.Game
{
    /// <summary>
    /// アイテムのデータを扱うクラス
    /// </summary>
    class ItemState
    {
        /// <summary>
        /// 所持できるアイテムの最大数
        /// </summary>
        const int MaxArrayCount = 20;
        /// <summary>
        /// nullの意味で扱う数字
        /// </summary>
        const int nullNumber = -1;
        /// <summary>
        /// Backing store for List. It stays null until List is first read, then holds the same
        /// twenty objects for the rest of the run, reordered in place by ItemSort.
        /// </summary>
        static ItemState[] array;

        /// <summary>
        /// このアイテムが持つID
        /// </summary>
        internal int ID;
        /// <summary>
        /// このアイテムが持つ列挙型のIDを返す
        /// </summary>
        internal ItemData.ItemName IDName { get { return (ItemData.ItemName)ID; } }
        /// <summary>
        /// アイテムの種類
        /// </summary>
        internal ItemData.ItemType ItemType;
        /// <summary>
        /// 武器や杖や装備品、巻物の強さ
        /// </summary>
        internal int PlusNumber;
        /// <summary>
        /// 装備しているかしていないか
        /// </summary>
        internal bool IsEquip;
        /// <summary>
        /// アイテムの名前を返す
        /// </summary>
        internal string Name { get { if (IsNull) return "なし"; else return ItemData.Array[ID].Name; } }
        /// <summary>
        /// フレーバーテキストを返す
        /// </summary>
        internal string Message { get { if (IsNull) return ""; else return ItemData.Array[ID].Message; } }
        /// <summary>
        /// アイテムをなしと判断するかしないかを返す
        /// </summary>
        internal bool IsNull { get { return ID == nullNumber; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ItemState() { Reset(); }
        /// <summary>
        /// データの解放
        /// </summary>
        internal void Reset()
        {
            // Undo equipment effects while ID, ItemType and IsEquip still describe this item.
            // RemoveAction dispatches on those fields, so clearing them first would leave the
            // player's weapon or ring bonuses in place. On a freshly constructed object IsEquip is
            // still false, so nothing on the player is touched.
            RemoveAction();
            // ID -1 is what IsNull tests. From here Name returns the empty-slot text and ItemSort
            // moves this slot behind every real item.
            this.ID = nullNumber;
            this.ItemType = ItemData.ItemType.Not;
            this.PlusNumber = 0;
            this.IsEquip = false;
        }
        /// <summary>
        /// データの入力
        /// </summary>
        /// <param name="id">アイテムの種類</param>
        internal void Reset(int id)
        {
            // id indexes ItemData.Array directly, so it must lie in 0..Count-1; ID is then copied
            // from the entry itself.
            ItemData itemData = ItemData.Array[id];
            ID = itemData.ID;
            ItemType = itemData.Type;

            // Random.Next's upper bound is exclusive, so books get 1–3 uses, sticks 5–10 charges
            // and weapons +1 to +9. Every other type keeps whatever PlusNumber this slot already
            // held.
            switch (ItemType)
            {
                case ItemData.ItemType.Book: PlusNumber = Program.Random.Next(1, 4); break;
                case ItemData.ItemType.Stick: PlusNumber = Program.Random.Next(5, 11); break;
                case ItemData.ItemType.Weapon: PlusNumber = Program.Random.Next(1, 10); break;
            }

            // A newly filled slot starts unequipped.
            IsEquip = false;
        }
        /// <summary>
        /// アイテムを装備するする際の動作をする
        /// </summary>
        /// <returns>装備したことによるメッセージ</returns>
        internal string EquipAction()
        {
            // An item already marked as equipped is left unchanged, and only the re-equip message
            // is returned.
            if (!IsEquip)
            {
                // Stays true only for weapons and rings; every other type falls to the default
                // branch and gets the cannot-equip message.
                bool check = true;
                //プレイヤーにしか装備できないので
                CharacterState target = CharacterState.Player;

                switch (ItemType)
                {
                    case ItemData.ItemType.Weapon: EquipWeaponAction(target.Weapon); break;
                    case ItemData.ItemType.Ring: EquipRingAction(target.Ring); break;
                    default: check = false; break;
                }

                return EquipOKOrNot(check);
            }
            else return this + "を装備し直しました";
        }
        /// <summary>
        /// プレイヤーにこの武器を装備させる
        /// </summary>
        /// <param name="weapon">装備させる対象</param>
        private void EquipWeaponAction(CharacterState.WeaponData weapon)
        {
            // Clearing must come first. The removal loop sets IsEquip false on every weapon in
            // List, this one included, so setting IsEquip before it would be undone. After that,
            // the player's weapon bonus becomes this item's PlusNumber; for example, a +4 weapon
            // sets EquipWeaponPlusNumber to 4.
            RemoveWeaponAction(weapon);
            IsEquip = true;
            weapon.EquipWeaponPlusNumber = PlusNumber;
        }
        /// <summary>
        /// プレイヤーにこの指輪を装備させる
        /// </summary>
        /// <param name="ring">装備させる対象</param>
        private void EquipRingAction(CharacterState.RingData ring)
        {
            // Same order as for weapons: every ring is unmarked and the player's RingData is reset
            // before this ring's effect is written.
            RemoveRingAction(ring);
            IsEquip = true;

            // Each ring sets one guard flag, with two kinds of exception. AbnormalGuardRing sets
            // all five status guards at once, and the two power rings set AddPower to 5 or 10. A
            // ring ID not listed here is marked equipped with no effect.
            switch (IDName)
            {
                case ItemData.ItemName.PoisionGuardRing: ring.IsPoisonGuard = true; break;
                case ItemData.ItemName.SleepGuardRing: ring.IsSleepGuard = true; break;
                case ItemData.ItemName.ConfusionGuardRing: ring.IsConfusionGuard = true; break;
                case ItemData.ItemName.ParalysisGuardRing: ring.IsParalysisGuard = true; break;
                case ItemData.ItemName.MissGuardRing: ring.IsMissGuard = true; break;
                case ItemData.ItemName.AbnormalGuardRing: ring.IsPoisonGuard = ring.IsSleepGuard = ring.IsConfusionGuard = ring.IsParalysisGuard = ring.IsMissGuard = true; break;
                case ItemData.ItemName.PowerUpRing0: ring.AddPower = 5; break;
                case ItemData.ItemName.PowerUpRing1: ring.AddPower = 10; break;
                case ItemData.ItemName.StealGuardRing: ring.IsItemStealGuard = true; break;
                case ItemData.ItemName.MagicGuardRing: ring.IsMagicGuard = true; break;
            }
        }
        /// <summary>
        /// 装備OKかがメッセージ
        /// </summary>
        /// <param name="check">装備可否判定</param>
        /// <returns></returns>
        private string EquipOKOrNot(bool check) { if (check) return this + "を装備しました"; else return this + "を装備することはできません"; }
        /// <summary>
        /// アイテムを装備解除する際の動作をする
        /// </summary>
        /// <returns>解除したことによるメッセージ</returns>
        internal string RemoveAction()
        {
            // Only an equipped item changes the player. For any other item just the not-equipped
            // message comes back, and that is also what Reset() produces for empty or unequipped
            // slots.
            if (IsEquip)
            {
                //プレイヤーにしか装備できないので
                CharacterState target = CharacterState.Player;

                // Removal clears IsEquip on every item of this type, not only this one, and resets
                // the matching player slot. Other types have nothing on the player to undo.
                switch (ItemType)
                {
                    case ItemData.ItemType.Weapon: RemoveWeaponAction(target.Weapon); break;
                    case ItemData.ItemType.Ring: RemoveRingAction(target.Ring); break;
                }
                return this + "を外しました";
            }
            else return this + "を装備していないので、\n外しようがありません";
        }
        /// <summary>
        /// 武器を取り外しなさいという命令を出す
        /// </summary>
        /// <param name="weapon">命令を送る相手</param>
        private void RemoveWeaponAction(CharacterState.WeaponData weapon)
        {
            //取り外しの命令を出す
            ItemState[] items = List;
            // Compares against this item's own ItemType, which is Weapon on every call from the
            // weapon paths.
            for (int i = 0; i < items.Length; i++) if (items[i].ItemType == ItemType) items[i].IsEquip = false;
            weapon.Reset();
        }
        /// <summary>
        /// 指輪を取り外しなさいという命令を出す
        /// </summary>
        /// <param name="ring">命令を送る相手</param>
        private void RemoveRingAction(CharacterState.RingData ring)
        {
            //取り外しの命令を出す
            ItemState[] items = List;
            // Unmarking all rings, not only this one, keeps the list in step with the single
            // RingData on the player.
            foreach (ItemState item in items) if (item.ItemType == ItemType) item.IsEquip = false;
            ring.Reset();
        }
        /// <summary>
        /// アイテムを道具欄から捨て、所持状況を更新させる
        /// </summary>
        internal string DeleteAction(ref bool check)
        {
            // check tells the caller whether anything was thrown away; an empty slot leaves the
            // inventory untouched.
            check = !IsNull;
            if (check)
            {
                // The name must be captured before ItemDelete, because Reset turns this object
                // into an empty slot whose text is the empty-slot name.
                string backMessage = ToString();
                ItemDelete(this);
                return backMessage + "を捨てました";
            }
            else return "何かを捨てようとしましたが、\n何も手に取っていないので、\n捨てようがありません";
        }
        /// <summary>
        /// アイテムを使用する際の動作をする
        /// </summary>
        /// <param name="target">目標</param>
        internal string UseAction(ref bool check, CharacterState target)
        {
            // check reports whether a real item was chosen. For types not in the switch below, the
            // returned message stays empty.
            check = !IsNull;
            if (check)
            {
                string message = "";

                // Weapons and rings used directly hurt the player and are consumed. Books and
                // sticks spend one charge and stay in the list. UseItem types are always consumed.
                switch (ItemType)
                {
                    case ItemData.ItemType.Weapon: message = UseWeaponAction(); break;
                    case ItemData.ItemType.Ring: message = UseRingAction(); break;
                    case ItemData.ItemType.Book: message = UseBookAction(); break;
                    case ItemData.ItemType.Stick: message = UseStickAction(target); break;
                    case ItemData.ItemType.UseItem: message = UseUseItemAction(); break;
                }
                return message;
            }
            else
            {
                return "何かを使おうとしましたが、\n何も手に取っていないので、\n使いようがありません";
            }
        }
        /// <summary>
        /// 武器を使う際の動作
        /// </summary>
        private string UseWeaponAction()
        {
            string message = "";
            // The weapon is turned on the player. Damage is the player's striking damage with this
            // item's plus value, it is subtracted from the player's own HP, and then the item is
            // removed.
            CharacterState target = CharacterState.Player;
            //ダメージを求める
            int damage = target.GetStrikingDamageNumber(PlusNumber);

            message += "あなたは" + this + "を自分に向けて使ったっ！\n";
            message += "あなた「よーし！武器を食べるぜぇっ！」パクっ\n";
            message += "あなた「うわあなんだこれは！よく見たら武器じゃないか！」\n";
            message += "あなたは" + damage + "のダメージを受けた";

            //ダメージを与える
            target.NowHP -= damage;
            //アイテムを捨てる
            ItemDelete(this);
            return message;
        }
        /// <summary>
        /// 指輪を使う際の動作
        /// </summary>
        private string UseRingAction()
        {
            string message = "";
            // Same as using a weapon, with the ring's PlusNumber as the bonus. The ring is
            // consumed whether or not it was worn, and because ItemDelete runs Reset, a worn
            // ring's effect is removed first.
            CharacterState target = CharacterState.Player;
            //ダメージを求める
            int damage = target.GetStrikingDamageNumber(PlusNumber);

            message += "あなたは" + this + "を自分に向けて使ったっ！\n";
            message += "あなた「よーし！指輪を飲むぞ！」パクっ\n";
            message += "あなた「しまった！指輪を飲んでしまった！」\n";
            message += "あなたは" + damage + "のダメージを受けた";

            //ダメージを与える
            target.NowHP -= damage;
            //アイテムを捨てる
            ItemDelete(this);
            return message;
        }
        /// <summary>
        /// 巻物を使う際の動作
        /// </summary>
        private string UseBookAction()
        {
            // PlusNumber counts remaining reads here. The book is not deleted, so a used-up book
            // stays in the list and shows [0].
            string message = Name + "を読んだ\n";

            //プラス値の回数分使える
            if (PlusNumber > 0)
            {
                // Each effect book applies its status to every enemy on the floor through
                // SetAbnormalAll. NormalBook only shows text but still uses a charge.
                switch (IDName)
                {
                    case ItemData.ItemName.NormalBook: message += "あなた「・・・なんも書かれとらん」"; break;
                    case ItemData.ItemName.ConfusionBook: message += SetAbnormalAll(CharacterState.AbnormalType.Confusion, "を混乱させた"); break;
                    case ItemData.ItemName.ParalysisBook: message += SetAbnormalAll(CharacterState.AbnormalType.Paralysis, "を麻痺させた"); break;
                    case ItemData.ItemName.SkillForgetBook: message += SetAbnormalAll(CharacterState.AbnormalType.SkillForget, "の技を封印した"); break;
                    case ItemData.ItemName.SleepBook: message += SetAbnormalAll(CharacterState.AbnormalType.Sleep, "を眠らせた"); break;
                }

                // Example: a book picked up with 3 can be read three times; the fourth read shows
                // the out-of-uses line.
                PlusNumber--;
            }
            else message += "しかし回数切れだった";

            return message;
        }
        /// <summary>
        /// 杖を振る際の動作
        /// </summary>
        private string UseStickAction(CharacterState target)
        {
            // Works like a book but on the single target passed in, and a stick starts with 5–10
            // charges.
            string message = Name + "を振った\n";

            //プラス値の回数分使える
            if (PlusNumber > 0)
            {
                switch (IDName)
                {
                    case ItemData.ItemName.NormalStick: message += "しかし何も起きなかった"; break;
                    case ItemData.ItemName.ConfusionStick: message += SetAbnormal(target, CharacterState.AbnormalType.Confusion, "を混乱させた"); break;
                    case ItemData.ItemName.ParalysisStick: message += SetAbnormal(target, CharacterState.AbnormalType.Paralysis, "を麻痺させた"); break;
                    case ItemData.ItemName.SkillForgetStick: message += SetAbnormal(target, CharacterState.AbnormalType.SkillForget, "の技を封印した"); break;
                    case ItemData.ItemName.SleepStick: message += SetAbnormal(target, CharacterState.AbnormalType.Sleep, "を眠らせた"); break;
                    case ItemData.ItemName.MissStick: message += SetAbnormal(target, CharacterState.AbnormalType.Miss, "を幻に包んだ"); break;
                    // DeleteStick skips DefeatChara when there is no target but still spends a
                    // charge, as does every wave at an empty target.
                    case ItemData.ItemName.DeleteStick: if (!target.IsNull) message += CharacterState.Player.DefeatChara(target); break;
                }

                PlusNumber--;
            }
            else message += "しかし回数切れだった";

            return message;
        }
        /// <summary>
        /// 草を飲む際の動作
        /// </summary>
        private string UseUseItemAction()
        {
            string message = Name + "を飲んだ\n";

            //プレイヤーしか草を使用できない
            CharacterState target = CharacterState.Player;

            // Grass always acts on the player. The item is deleted after the switch whatever the
            // branch, including the ones that do nothing.
            switch (IDName)
            {
                case ItemData.ItemName.NormalGrass:
                case ItemData.ItemName.SkillForgetGrass: message += "しかし何も起きなかった"; break;
                case ItemData.ItemName.HealGrass0: message += UseHealItem(0.1f, target); break;
                case ItemData.ItemName.HealGrass1: message += UseHealItem(0.3f, target); break;
                case ItemData.ItemName.HealGrass2: message += UseHealItem(0.7f, target); break;
                case ItemData.ItemName.HealGrass3: message += UseHealItem(1.0f, target); break;
                case ItemData.ItemName.HpUpGrass: message += UseHpUpItem(target); break;
                case ItemData.ItemName.PowerUpGrass: message += UsePowerUpItem(target); break;
                case ItemData.ItemName.PoisonGrass: message += SetAbnormal(target, CharacterState.AbnormalType.Posion, "は毒に侵された"); break;
                case ItemData.ItemName.SleepGrass: message += SetAbnormal(target, CharacterState.AbnormalType.Sleep, "は眠ってしまった"); break;
                case ItemData.ItemName.ConfusionGrass: message += SetAbnormal(target, CharacterState.AbnormalType.Confusion, "は混乱した"); break;
                case ItemData.ItemName.MissGrass: message += SetAbnormal(target, CharacterState.AbnormalType.Miss, "は幻に包まれた"); break;
                case ItemData.ItemName.ParalysisGrass: message += SetAbnormal(target, CharacterState.AbnormalType.Paralysis, "は麻痺した"); break;
                case ItemData.ItemName.CurePoisonGrass: message += UseCureAbnormalItem("毒", CharacterState.AbnormalType.Posion, target); break;
                case ItemData.ItemName.CureConfusionGrass: message += UseCureAbnormalItem("混乱", CharacterState.AbnormalType.Confusion, target); break;
                case ItemData.ItemName.CureMissGrass: message += UseCureAbnormalItem("幻", CharacterState.AbnormalType.Miss, target); break;
                case ItemData.ItemName.SleepGuardGrass: target.IsUseSleepGuardItem = true; message += "あなたは次のフロアに行くまで眠らなくなった"; break;
                case ItemData.ItemName.ParalysisGuardGrass: target.IsUseParalysisGuardItem = true; message += "あなたは次のフロアに行くまで麻痺しなくなった"; break;
                case ItemData.ItemName.HypericumErectum: message += UseHypericumErectum(target);  break;
                case ItemData.ItemName.Pannacotta: message += UsePannacotta(target); break;
                case ItemData.ItemName.SwordPlusNumberUpItem:
                    // Each equipped weapon gets +1 on both the player's weapon bonus and its own
                    // PlusNumber, so the value ToString shows and the value in use stay equal; for
                    // example, +4 becomes +5 on both. With no weapon equipped nothing changes, but
                    // the item is still consumed.
                    for (int i = 0; i < List.Length; i++)
                    {
                        ItemState item = List[i];

                        if (item.ItemType == ItemData.ItemType.Weapon && item.IsEquip)
                        {
                            target.Weapon.EquipWeaponPlusNumber += 1;
                            item.PlusNumber++;
                        }
                    }
                    message += "装備している少し武器が強くなった";
                    break;
            }

            ItemDelete(this);
            return message;
        }
        /// <summary>
        /// ハイパワーの草
        /// </summary>
        private string UseHpUpItem(CharacterState target)
        {
            // Raises MaxHP by 4 and leaves NowHP as it was.
            int addHp = 4;
            target.MaxHP += addHp;
            if (target != CharacterState.Player) return target.Name + "の最大HPが" + addHp + "上がった";
            else return "あなたの最大HPが" + addHp + "上がった";
        }
        /// <summary>
        /// パワーアップの草
        /// </summary>
        private string UsePowerUpItem(CharacterState target)
        {
            // Adds 2 to base Power, which is stored apart from the ring's AddPower.
            int addPower = 2;
            target.Power += addPower;
            if (target != CharacterState.Player) return target.Name + "の力が" + addPower + "上がった";
            else return "あなたの力が" + addPower + "上がった";
        }
        /// <summary>
        /// HPを1にする
        /// </summary>
        private string UseHypericumErectum(CharacterState target)
        {
            // Sets HP to exactly 1 whatever the current value.
            target.NowHP = 1;
            if (target != CharacterState.Player) return target.Name + "のHPが1になった";
            else return "あなたのHPが1になった";
        }
        /// <summary>
        /// 敵は超強化され、プレイヤーはものすごく弱くなる
        /// </summary>
        private string UsePannacotta(CharacterState target)
        {
            // On an enemy it sets max HP, HP and power to 999; on the player all three become 1.
            if (target != CharacterState.Player)
            {
                target.MaxHP = 999f;
                target.NowHP = 999;
                target.Power = 999;
                return target.Name + "が超強化されてしまった";
            }

            target.MaxHP = 1;
            target.NowHP = 1;
            target.Power = 1;
            return "あなた「何てこった！」\nあなたはものすごく弱くなってしまったっ！";
        }
        /// <summary>
        /// 回復の草を使った時の動作
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="percent">回復割合</param>
        private string UseHealItem(float percent, CharacterState target)
        {
            // The amount is a share of max HP, truncated toward zero: MaxHP 35 at 0.3 gives 10.5,
            // which is cast to 10. The message reports this computed amount.
            int healNumber = (int)(target.MaxHP * percent);
            target.NowHP += healNumber;
            return "HPが" + healNumber + "回復した";
        }
        /// <summary>
        /// 状態異常回復の草を使った時の動作
        /// </summary>
        /// <param name="abnormalName">表記する状態異常の名前</param>
        /// <param name="abnormalType">対象の状態異常</param>
        /// <param name="target">状態異常回復させる対象</param>
        /// <returns></returns>
        private string UseCureAbnormalItem(string abnormalName, CharacterState.AbnormalType abnormalType, CharacterState target)
        {
            // Cures only when the target has exactly this status. With any other status, or none,
            // the status is left alone and the nothing-happened text is returned.
            if (target.Abnormal == abnormalType)
            {
                target.Abnormal = CharacterState.AbnormalType.Not;
                if (target != CharacterState.Player) return target.Name + "の" + abnormalName + "状態が治った";
                else return "あなたの" + abnormalName + "状態が治った";
            }
            return "しかし何も起きなかった";
        }
        /// <summary>
        /// 状態異常にする動作をする
        /// </summary>
        /// <param name="abnormalType">状態異常の種類</param>
        /// <param name="backMessage">アイテムによっての独自のメッセージ</param>
        /// <returns></returns>
        private string SetAbnormal(CharacterState target, CharacterState.AbnormalType abnormalType, string backMessage)
        {
            //対象がいない場合は何もしない
            if (!target.IsNull)
            {
                //プレイヤーを技封印状態異常にはできない
                if (target == CharacterState.Player && abnormalType == CharacterState.AbnormalType.SkillForget)
                {
                    // The player can never be put under skill seal, and an enemy can never be
                    // poisoned. Both refusals return their text without a trailing newline.
                    return "しかし何も起こらなかった";
                }
                else if (target != CharacterState.Player && abnormalType == CharacterState.AbnormalType.Posion)
                {
                    return "しかし何も起こらなかった";
                }
                //状態異常にする
                else
                {
                    // A character holds one Abnormal value, so this replaces whatever status the
                    // target had before.
                    target.Abnormal = abnormalType;
                    if (target != CharacterState.Player) return target.Name + backMessage + "\n";
                    else return "あなた" + backMessage + "\n";
                }
            }
            // Empty targets add nothing, which lets SetAbnormalAll walk every enemy slot without
            // checking each one.
            return "";
        }
        /// <summary>
        /// 階にいる敵全員に対象のステータス異常を起こす
        /// </summary>
        /// <param name="abnormalType">状態異常の種類</param>
        /// <param name="backMessage">メッセージ</param>
        /// <returns></returns>
        private string SetAbnormalAll(CharacterState.AbnormalType abnormalType, string backMessage)
        {
            // Messages for each enemy are appended in array order, and each successful line ends
            // with the newline SetAbnormal adds.
            ReadOnlyCollection<CharacterState> enemys = CharacterState.EnemyArray;
            string message = "";

            for (int i = 0; i < enemys.Count; i++)
            {
                message += SetAbnormal(enemys[i], abnormalType, backMessage);
            }

            return message;
        }
        /// <summary>
        /// アイテムを投げる時の動作を続ける
        /// </summary>
        /// <param name="target">目標</param>
        internal string ThrowAction(ref bool check, CharacterState target)
        {
            // check is true only when a real item was thrown. A thrown item is always deleted,
            // whether it hits, misses or finds no target.
            check = !IsNull;
            if (check)
            {
                string message = "";
                if (!target.IsNull)
                {
                    message = ToString() + "を" + target.Name + "に投げた\n";

                    //命中している場合
                    if (CharacterState.Player.AttackHitCheck())
                    {
                        //状態異常でなければ打ち返される場合があるので、確認する
                        if (target.Abnormal != CharacterState.AbnormalType.SkillForget
                            && target.Abnormal != CharacterState.AbnormalType.Paralysis
                            && target.Abnormal != CharacterState.AbnormalType.Sleep)
                        {
                            // These three enemy kinds can bat the item back only while the target
                            // is free of seal, paralysis and sleep. When they do, the item's
                            // effect lands on the player instead; for example, a SleepGrass
                            // returned by SwordWoman puts the player to sleep.
                            switch (target.EnemyIDName)
                            {
                                //剣術担当には打ち返される
                                case EnemyData.EnemyName.BaseBallGirl:
                                case EnemyData.EnemyName.SwordWoman:
                                case EnemyData.EnemyName.SwordMaster:
                                    message += target.Name + "は打ち返してきた！";
                                    message += ItemUseAndDelete(CharacterState.Player);
                                    break;
                                //それ以外にはアイテムの使用判定がそのまま使われる
                                default: message += ItemUseAndDelete(target); break;
                            }
                        }
                        else message += ItemUseAndDelete(target);
                    }
                    else
                    {
                        // A miss wastes the item: it is deleted without any effect.
                        message += "しかし外れてしまった";
                        ItemDelete(this); 
                    }
                }
                else 
                {
                    // With nobody in front, the item is still lost.
                    message += "しかし前方に敵はいなかった";
                    ItemDelete(this);
                }
                return message;
            }
            else
            {
                // Next(0, 3) yields 0, 1 or 2, so one of the three empty-hand lines is picked at
                // random.
                switch (Program.Random.Next(0, 3))
                {
                    case 0: return "何かを投げようとしましたが、\n何も手に取っていないので、\n投げようがありません";
                    case 1: return "とりあえず投げる練習をしてみた";
                    default: return "あなた「これでも食らえ！」\nあなた「何だっ今のは！？」\nあなた「今のは消える魔球だ」";
                }
            }
        }
        /// <summary>
        /// 投げたアイテムを使用させつつアイテムを捨てる
        /// </summary>
        internal string ItemUseAndDelete(CharacterState target)
        {
            string message = "";

            // Weapons and rings hit for striking damage with their own plus value, books with -10
            // and NormalStick with -5 as the bonus. Other items apply the same effect as when
            // used, but on whoever is passed in. IDs with no branch do nothing and are still
            // deleted.
            switch (ItemType)
            {
                case ItemData.ItemType.Weapon:
                case ItemData.ItemType.Ring:
                    message += ThrowDamageItemAction(target, PlusNumber); break;
                case ItemData.ItemType.Book:
                    message += ThrowDamageItemAction(target, -10); break;
                default:
                    switch (IDName)
                    {
                        case ItemData.ItemName.NormalStick: message += ThrowDamageItemAction(target, -5); break;
                        case ItemData.ItemName.SleepStick:
                        case ItemData.ItemName.SleepGrass:
                            message += SetAbnormal(target, CharacterState.AbnormalType.Sleep, "は眠った"); break;
                        case ItemData.ItemName.ConfusionStick:
                        case ItemData.ItemName.ConfusionGrass:
                            message += SetAbnormal(target, CharacterState.AbnormalType.Confusion, "は混乱した"); break;
                        case ItemData.ItemName.SkillForgetStick:
                        case ItemData.ItemName.SkillForgetGrass:
                            message += SetAbnormal(target, CharacterState.AbnormalType.SkillForget, "の技を封印した"); break;
                        case ItemData.ItemName.ParalysisStick:
                        case ItemData.ItemName.ParalysisGrass:
                            message += SetAbnormal(target, CharacterState.AbnormalType.Paralysis, "は麻痺した"); break;
                        case ItemData.ItemName.MissStick:
                        case ItemData.ItemName.MissGrass:
                            message += SetAbnormal(target, CharacterState.AbnormalType.Miss, "は幻に包まれた"); break;
                        case ItemData.ItemName.DeleteStick: message += CharacterState.Player.DefeatChara(target); break;
                        case ItemData.ItemName.HealGrass0: message += UseHealItem(0.1f, target); break;
                        case ItemData.ItemName.HealGrass1: message += UseHealItem(0.3f, target); break;
                        case ItemData.ItemName.HealGrass2: message += UseHealItem(0.7f, target); break;
                        case ItemData.ItemName.HealGrass3: message += UseHealItem(1.0f, target); break;
                        case ItemData.ItemName.CurePoisonGrass: message += UseCureAbnormalItem("毒", CharacterState.AbnormalType.Posion, target); break;
                        case ItemData.ItemName.CureConfusionGrass: message += UseCureAbnormalItem("混乱", CharacterState.AbnormalType.Confusion, target); break;
                        case ItemData.ItemName.CureMissGrass: message += UseCureAbnormalItem("幻", CharacterState.AbnormalType.Miss, target); break;
                        case ItemData.ItemName.HypericumErectum: message += UseHypericumErectum(target); break;
                        case ItemData.ItemName.Pannacotta: message += UsePannacotta(target); break;
                        default: message += "しかし何も起こらなかった"; break;
                    }

                    break;
            }

            // Runs last so that the effect is worked out from this item's fields before Reset
            // clears them.
            ItemDelete(this);
            return message;
        }
        /// <summary>
        /// ダメージ系アイテムを投げた時の動作（武器、指輪、巻物）
        /// </summary>
        /// <param name="target">目標</param>
        /// <param name="plusNumber">アイテムの強化値</param>
        /// <returns></returns>
        private string ThrowDamageItemAction(CharacterState target, int plusNumber)
        {
            // Damage always uses the player's striking strength, even when the item bounces back
            // onto the player. The plus value is passed as given, which is negative for books and
            // plain sticks.
            CharacterState player = CharacterState.Player;
    
            //ダメージを与える
            int damage = player.GetStrikingDamageNumber(plusNumber);
            target.NowHP -= damage;

            if (target != player) return target.Name + "に" + damage + "のダメージを与えた";
            else return "あなたは" + damage + "のダメージを受けた";
        }
        /// <summary>
        /// 変換文字返す
        /// </summary>
        public override string ToString()
        {
            // Books and sticks show remaining charges in brackets and weapons a plus sign; with
            // PlusNumber 3 that gives Name[3] or Name+3. Rings and other types show the bare name,
            // and Not returns the empty-slot text without reading ItemData.
            switch (ItemType)
            {
                case ItemData.ItemType.Not: return "なし";
                case ItemData.ItemType.Book:
                case ItemData.ItemType.Stick: return ItemData.Array[ID].Name + "[" + PlusNumber + "]"; 
                case ItemData.ItemType.Weapon: return ItemData.Array[ID].Name + "+" + PlusNumber;
                case ItemData.ItemType.Ring: return ItemData.Array[ID].Name;
                default: return ItemData.Array[ID].Name;
            }

        }

        /// <summary>
        /// 所持アイテムリスト
        /// </summary>
        static internal ItemState[] List
        {
            get
            {
                // Built on first access as twenty distinct empty slots, so no entry is null and
                // List[i].IsNull can be read for any i below 20.
                if (array == null)
                {
                    ItemState[] items = new ItemState[MaxArrayCount];
                    for (int i = 0; i < MaxArrayCount; i++) items[i] = new ItemState();
                    array = items;
                }
                return array;
            }
        }
        /// <summary>
        /// 有効なアイテムの数
        /// </summary>
        static internal int HasItemCount
        {
            get
            {
                int count = 0;
                // Counts non-empty slots across all twenty entries; after a sort these are the
                // leading ones.
                for (int i = 0; i < MaxArrayCount; i++) if (!List[i].IsNull) count++;
                return count;
            }
        }
        
        /// <summary>
        /// アイテムを拾う
        /// </summary>
        static internal void ItemGet()
        {
            ItemState[] items = List;

            //アイテムをなしにした場所を取得する
            int index = 0;
            // Stops at the first empty slot. If none is found, index stays 0, but the full-list
            // check below then blocks the write.
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].IsNull)
                {
                    index = i;
                    break;
                }
            }

            
            //アイテムが満タンでなければアイテムを拾わせる
            if (!ItemMaxHasCheck())
            {
                //とりあえずランダムでアイテムを拾わせてみる
                items[index].Reset(Program.Random.Next(0, ItemData.Array.Count));
            }

            // Sorting afterwards places the new item by ID among the others, so it can end up at a
            // different index from the one it was written to.
            ItemSort();
        }
        /// <summary>
        /// 所持アイテムリストが最大まで持っているかどうかを返す
        /// </summary>
        static private bool ItemMaxHasCheck()
        {
            ItemState[] items = List;

            // The list is full exactly when no slot has ID -1.
            foreach (ItemState item in items) if (item.IsNull) return false;
            return true;
        }
        /// <summary>
        /// アイテムを捨てる
        /// </summary>
        /// <param name="item">捨てるアイテム</param>
        static internal void ItemDelete(ItemState item)
        {
            // Reset undoes equipment effects before emptying the slot, so deleting a worn weapon
            // or ring also strips its bonus from the player.
            item.Reset();
            ItemSort();
        }
        /// <summary>
        /// アイテムをソートする
        /// </summary>
        static private void ItemSort()
        {
            //IDと状態とプラス値が同じやつをソートする。そして可笑しなアイテムがあったら、なしにソートさせる。
            Array.Sort(List, (a, b) =>
            {
                // Equal IDs sort by ascending PlusNumber, which also covers two empty slots.
                // Otherwise empty slots go after any item, and items sort by ascending ID.
                // Example: IDs 5, -1, 2 become 2, 5, -1.
                if (a.ID == b.ID)
                {
                    return a.PlusNumber - b.PlusNumber;
                }
                else
                {
                    if (a.IsNull) return 1;
                    if (b.IsNull) return -1;
                    return a.ID - b.ID;
                }

            });
        }
    }
}
