/*
 * Tests the item list actions on the shared static ItemState.List. Items resets the game and seeds
 * the first slots with the given names. Each test then calls slot actions in sequence and checks
 * the returned message, the ref check flag, the slot contents and the effects on Player or
 * EnemyArray[0]. Steps within a test depend on one another, because one slot or enemy is reused.
 */
using Xunit;

namespace Moe_Dun.Game
{
    /// <summary>
    /// アイテム欄の操作（拾う・使う・投げる・装備・外す・捨てる）
    /// </summary>
    public class ItemStateTests
    {
        /// <summary>
        /// 初期状態から、アイテム欄の先頭にアイテムを並べる
        /// </summary>
        static ItemState[] Items(params ItemData.ItemName[] names)
        {
            SaveDataTests.NewGame();
            ItemState[] items = ItemState.List;
            // Slots past names.Length keep the empty state from NewGame, so Items() with no names
            // leaves the whole list empty.
            for (int i = 0; i < names.Length; i++) items[i].Reset((int)names[i]);
            return items;
        }

        [Fact]
        public void ItemGetFillsAnEmptySlotUntilTheListIsFull()
        {
            ItemState[] items = Items();
            ItemState.ItemGet();
            Assert.Equal(1, ItemState.HasItemCount);
            Assert.Equal(ItemData.Array[items[0].ID].Type, items[0].ItemType);

            // Filling every slot first lets the next ItemGet show that a full list takes nothing:
            // the count stays at items.Length and no slot changes.
            for (int i = 0; i < items.Length; i++) items[i].Reset((int)ItemData.ItemName.NormalGrass);
            ItemState.ItemGet();
            Assert.Equal(items.Length, ItemState.HasItemCount);
            Assert.All(items, item => Assert.Equal(ItemData.ItemName.NormalGrass, item.IDName));
        }

        [Fact]
        public void UseAction()
        {
            ItemState[] items = Items(ItemData.ItemName.NormalBook, ItemData.ItemName.DeleteStick, ItemData.ItemName.HealGrass1);
            CharacterState player = CharacterState.Player;
            CharacterState enemy = CharacterState.EnemyArray[0];
            bool check = false;

            //回復強の草は最大HPの3割回復する
            player.NowHP = 5;
            Assert.Contains("HPが6回復した", items[2].UseAction(ref check, enemy));
            Assert.True(check);
            Assert.Equal(11, player.RealHP);
            Assert.True(items[2].IsNull);

            //消える杖は空の敵欄には何もしない
            items[1].PlusNumber = 2;
            Assert.Equal("消える杖を振った\n", items[1].UseAction(ref check, enemy));
            Assert.Equal(1, items[1].PlusNumber);
            Assert.True(enemy.IsNull);

            //敵がいれば消し去る
            enemy.Reset(CharacterState.CharacterType.Enemy, (int)EnemyData.EnemyName.Goblin);
            // Removing a present enemy is reported as a defeat and awards EXP, as the asserts
            // below check.
            Assert.Contains("を倒した", items[1].UseAction(ref check, enemy));
            Assert.True(enemy.IsNull);
            Assert.True(player.EXP > 0);

            //命中の杖は狙った敵を幻に包む
            items[1].Reset((int)ItemData.ItemName.MissStick);
            // With a single charge, the next use empties this stick, which the out-of-charges
            // check below relies on.
            items[1].PlusNumber = 1;
            enemy.Reset(CharacterState.CharacterType.Enemy, (int)EnemyData.EnemyName.Goblin);
            items[1].UseAction(ref check, enemy);
            Assert.Equal(CharacterState.AbnormalType.Miss, enemy.Abnormal);

            //回数切れの杖と本
            Assert.Contains("回数切れ", items[1].UseAction(ref check, enemy));
            items[0].PlusNumber = 0;
            Assert.Contains("回数切れ", items[0].UseAction(ref check, enemy));
            Assert.True(check);

            //空のアイテム欄
            Assert.Contains("使いようがありません", items[19].UseAction(ref check, enemy));
            Assert.False(check);
        }

        [Fact]
        public void ThrowActionUsesUpTheItemHitOrMiss()
        {
            ItemState[] items = Items(ItemData.ItemName.Sword, ItemData.ItemName.Sword);
            CharacterState enemy = CharacterState.EnemyArray[0];
            bool check = false;

            // Throwing with no enemy in front still uses up the sword, leaving one of the two.
            Assert.Contains("前方に敵はいなかった", items[0].ThrowAction(ref check, enemy));
            Assert.True(check);
            Assert.Equal(1, ItemState.HasItemCount);

            enemy.Reset(CharacterState.CharacterType.Enemy, (int)EnemyData.EnemyName.SnowLady);
            string message = items[0].ThrowAction(ref check, enemy);
            Assert.Equal(0, ItemState.HasItemCount);
            // Either outcome is accepted because the throw can miss: a miss leaves the enemy at
            // full HP and a hit lowers it. Either way the second sword is gone.
            if (message.Contains("外れて")) Assert.Equal(enemy.MaxHP, enemy.NowHP);
            else Assert.True(enemy.NowHP < enemy.MaxHP);
        }

        [Fact]
        public void EquipAndRemove()
        {
            ItemState[] items = Items(ItemData.ItemName.Sword, ItemData.ItemName.Sword, ItemData.ItemName.AbnormalGuardRing, ItemData.ItemName.NormalGrass);
            CharacterState player = CharacterState.Player;
            items[0].PlusNumber = 3;
            items[1].PlusNumber = 7;

            Assert.Contains("を装備しました", items[0].EquipAction());
            Assert.Equal(3, player.Weapon.EquipWeaponPlusNumber);
            // Equipping the second sword unequips the first, and the player's weapon bonus follows
            // the equipped one, going from 3 to 7.
            Assert.Contains("を装備しました", items[1].EquipAction());
            Assert.False(items[0].IsEquip);
            Assert.True(items[1].IsEquip);
            Assert.Equal(7, player.Weapon.EquipWeaponPlusNumber);

            items[2].EquipAction();
            // With the ring equipped, assigning poison leaves Abnormal at Not. After the ring is
            // removed, the same assignment sticks, so the guard is applied when Abnormal is set.
            player.Abnormal = CharacterState.AbnormalType.Posion;
            Assert.Equal(CharacterState.AbnormalType.Not, player.Abnormal);

            // items[0] lost its equipped state when items[1] was equipped, so removing it fails.
            Assert.Contains("外しようがありません", items[0].RemoveAction());
            Assert.Contains("を外しました", items[1].RemoveAction());
            Assert.Contains("を外しました", items[2].RemoveAction());
            Assert.False(items[1].IsEquip || items[2].IsEquip);
            // Removing the sword resets the player's weapon bonus to 0.
            Assert.Equal(0, player.Weapon.EquipWeaponPlusNumber);
            player.Abnormal = CharacterState.AbnormalType.Posion;
            Assert.Equal(CharacterState.AbnormalType.Posion, player.Abnormal);

            Assert.Contains("装備することはできません", items[3].EquipAction());
            Assert.False(items[3].IsEquip);
        }

        [Fact]
        public void DeleteActionClosesUpTheList()
        {
            ItemState[] items = Items(ItemData.ItemName.Sword, ItemData.ItemName.NormalGrass, ItemData.ItemName.HealGrass0);
            bool check = false;

            // Deleting the middle slot moves later items up by one, so the heal grass moves to
            // slot 1 and slot 2 becomes empty.
            Assert.Equal("通常の草を捨てました", items[1].DeleteAction(ref check));
            Assert.True(check);
            Assert.Equal(ItemData.ItemName.Sword, items[0].IDName);
            Assert.Equal(ItemData.ItemName.HealGrass0, items[1].IDName);
            Assert.True(items[2].IsNull);

            // Slot 2 is empty after the shift, so nothing is discarded and check is set false.
            Assert.Contains("捨てようがありません", items[2].DeleteAction(ref check));
            Assert.False(check);
        }
    }
}
