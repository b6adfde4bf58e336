/*
 * Writes the player, the enemies and the twenty inventory slots to one text file, one value per
 * line, and reads them back in the same order. The format has no keys or counts, so the WriteLine
 * calls in the save methods must match the ReadLine calls in the load methods line for line.
 * Adding, removing or reordering a field on one side shifts every value after it. Load writes
 * straight into the live objects from CharacterState and ItemState.List.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;

namespace Moe_Dun.Game
{
    /// <summary>
    /// プレイヤー、敵、アイテムのデータの保存を行うクラス
    /// </summary>
    static class SaveData
    {
        /// <summary>
        /// データ保存先のファイル名
        /// </summary>
        const string fileName = "データ.txt";
        /// <summary>
        /// データをファイルに保存する。
        /// </summary>
        internal static bool Save()
        {
            // File.Create replaces any previous save, and the relative name resolves against the
            // process's current directory.
            using (FileStream fs = File.Create(fileName))
            {
                // Disposing the writer before the stream flushes the buffered lines into the file.
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    //プレイヤーデータの保存
                    PlayerDataSave(sw);
                    //敵データの保存
                    EnemyDataSave(sw);
                    //アイテムデータの保存
                    ItemDataSave(sw);
                }
            }
            // Returns true whenever no exception escapes; I/O errors propagate to the caller.
            return true;
        }

        /// <summary>
        /// ファイルからデータを読み込む
        /// </summary>
        /// <returns></returns>
        internal static bool Load()
        {
            // Without a save file nothing is changed and false is returned.
            if (File.Exists(fileName))
            {
                using (FileStream fs = File.Open(fileName, FileMode.Open))
                {
                    // A short or malformed file throws from a Parse call partway through, after
                    // the fields read before it have already been assigned.
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        //プレイヤーデータの読み込み
                        PlayerDataLoad(sr);
                        //敵データの読み込み
                        EnemyDataLoad(sr);
                        //アイテムデータの読み込み
                        ItemDataLoad(sr);
                    }
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// プレイヤーデータの保存
        /// </summary>
        /// <param name="sw">保存先の入力先</param>
        private static void PlayerDataSave(StreamWriter sw)
        {
            CharacterState player = CharacterState.Player;
            CharacterState.WeaponData weapon = player.Weapon;
            CharacterState.RingData ring = player.Ring;

            // Player block: 12 player lines, 1 weapon line and 8 ring lines, 21 in total. Booleans
            // are written as True/False and the enum by its name, which bool.Parse and Enum.Parse
            // accept on load.
            sw.WriteLine(player.LV);
            sw.WriteLine(player.MaxHP);
            sw.WriteLine(player.NowHP);
            sw.WriteLine(player.Power);
            sw.WriteLine(player.EXP);
            sw.WriteLine(player.FloorCount);
            sw.WriteLine(player.TurnLimit);
            sw.WriteLine(player.IsFindStairs);
            sw.WriteLine(player.Abnormal);
            sw.WriteLine(player.AbnormalLimitTurn);
            sw.WriteLine(player.IsUseSleepGuardItem);
            sw.WriteLine(player.IsUseParalysisGuardItem);
            
            // Only the weapon's bonus value is stored; which item is equipped comes back through
            // IsEquip in the item block.
            sw.WriteLine(weapon.EquipWeaponPlusNumber);

            sw.WriteLine(ring.AddPower);
            sw.WriteLine(ring.IsPoisonGuard);
            sw.WriteLine(ring.IsSleepGuard);
            sw.WriteLine(ring.IsParalysisGuard);
            sw.WriteLine(ring.IsConfusionGuard);
            sw.WriteLine(ring.IsMissGuard);
            sw.WriteLine(ring.IsItemStealGuard);
            sw.WriteLine(ring.IsMagicGuard);

        }
        /// <summary>
        /// 敵データの保存
        /// </summary>
        /// <param name="sw">保存先の入力先</param>
        private static void EnemyDataSave(StreamWriter sw)
        {
            ReadOnlyCollection<CharacterState> enemys = CharacterState.EnemyArray;

            // Eight lines per enemy slot and no count, so loading assumes EnemyArray has the same
            // length it had when saved.
            for (int i = 0; i < enemys.Count; i++)
            {
                CharacterState enemy = enemys[i];
                
                sw.WriteLine(enemy.ID);
                sw.WriteLine(enemy.MaxHP);
                sw.WriteLine(enemy.NowHP);
                sw.WriteLine(enemy.Power);
                sw.WriteLine(enemy.EXP);
                sw.WriteLine(enemy.Abnormal);
                sw.WriteLine(enemy.AbnormalLimitTurn);
                sw.WriteLine(enemy.AttackCount);
            }
        }
        /// <summary>
        /// アイテムデータの保存
        /// </summary>
        /// <param name="sw">保存先の入力先</param>
        private static void ItemDataSave(StreamWriter sw)
        {
            ItemState[] items = ItemState.List;
            // Four lines per slot for all twenty slots, empty ones (ID -1) included, giving 80
            // lines.
            for (int i = 0; i < items.Length; i++)
            {
                ItemState item = items[i];
                sw.WriteLine(item.ID);
                sw.WriteLine(item.ItemType);
                sw.WriteLine(item.PlusNumber);
                sw.WriteLine(item.IsEquip);
            }
        }

        /// <summary>
        /// プレイヤーデータの読み込み
        /// </summary>
        private static void PlayerDataLoad(StreamReader sr)
        {
            CharacterState player = CharacterState.Player;
            CharacterState.WeaponData weapon = player.Weapon;
            CharacterState.RingData ring = player.Ring;

            // Must mirror PlayerDataSave line for line. Floats are parsed with the current
            // culture, the same one WriteLine used when the file was saved.
            player.LV = int.Parse(sr.ReadLine());
            player.MaxHP = float.Parse(sr.ReadLine());
            player.NowHP = float.Parse(sr.ReadLine());
            player.Power = int.Parse(sr.ReadLine());
            player.EXP = int.Parse(sr.ReadLine());
            player.FloorCount = int.Parse(sr.ReadLine());
            player.TurnLimit = int.Parse(sr.ReadLine());
            player.IsFindStairs = bool.Parse(sr.ReadLine());
            player.Abnormal = (CharacterState.AbnormalType)Enum.Parse(typeof(CharacterState.AbnormalType), sr.ReadLine());
            player.AbnormalLimitTurn = int.Parse(sr.ReadLine());
            player.IsUseSleepGuardItem = bool.Parse(sr.ReadLine());
            player.IsUseParalysisGuardItem = bool.Parse(sr.ReadLine());

            // Equipment bonuses are restored as raw values, without running the equip methods.
            weapon.EquipWeaponPlusNumber = int.Parse(sr.ReadLine());

            ring.AddPower = int.Parse(sr.ReadLine());
            ring.IsPoisonGuard = bool.Parse(sr.ReadLine());
            ring.IsSleepGuard = bool.Parse(sr.ReadLine());
            ring.IsParalysisGuard = bool.Parse(sr.ReadLine());
            ring.IsConfusionGuard = bool.Parse(sr.ReadLine());
            ring.IsMissGuard = bool.Parse(sr.ReadLine());
            ring.IsItemStealGuard = bool.Parse(sr.ReadLine());
            ring.IsMagicGuard = bool.Parse(sr.ReadLine());
            
        }
        /// <summary>
        /// 敵データの読み込み
        /// </summary>
        private static void EnemyDataLoad(StreamReader sr)
        {
            ReadOnlyCollection<CharacterState> enemys = CharacterState.EnemyArray;

            // Reads eight lines into each existing enemy slot, in array order.
            for (int i = 0; i < enemys.Count; i++)
            {
                CharacterState enemy = enemys[i];
                enemy.ID = int.Parse(sr.ReadLine());
                enemy.MaxHP = float.Parse(sr.ReadLine());
                enemy.NowHP = float.Parse(sr.ReadLine());
                enemy.Power = int.Parse(sr.ReadLine());
                enemy.EXP = int.Parse(sr.ReadLine());
                enemy.Abnormal = (CharacterState.AbnormalType)Enum.Parse(typeof(CharacterState.AbnormalType), sr.ReadLine());
                enemy.AbnormalLimitTurn = int.Parse(sr.ReadLine());
                enemy.AttackCount = int.Parse(sr.ReadLine());
            }
        }
        /// <summary>
        /// アイテムデータの読み込み
        /// </summary>
        private static void ItemDataLoad(StreamReader sr)
        {
            ItemState[] items = ItemState.List;
            for (int i = 0; i < items.Length; i++)
            {
                ItemState item = items[i];
                // Fields are assigned directly rather than through Reset(int), so the saved
                // PlusNumber and IsEquip are kept. No sort runs, so the saved slot order is kept
                // too.
                item.ID = int.Parse(sr.ReadLine());
                item.ItemType = (ItemData.ItemType)Enum.Parse(typeof(ItemData.ItemType), sr.ReadLine());
                item.PlusNumber = int.Parse(sr.ReadLine());
                item.IsEquip = bool.Parse(sr.ReadLine());
            }
        }
    }

}
