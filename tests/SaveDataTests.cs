/*
 * Round-trips a game state through SaveData. The test runs in a fresh temporary folder so that no
 * save file exists at first. It fills the player, one enemy slot and one item slot with distinct
 * values, saves, wipes everything with NewGame, loads, and checks that each value comes back.
 * NewGame is also the common reset the other test classes call before they set up items or
 * enemies.
 */
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Moe_Dun.Game
{
    /// <summary>
    /// 起動時の読み込みと終了時の保存
    /// </summary>
    public class SaveDataTests
    {
        /// <summary>
        /// ActionList.GameReset と同じく、プレイヤー・敵・アイテムを初期状態に戻す
        /// </summary>
        internal static void NewGame()
        {
            // Every item slot, the player and every enemy slot are reset, which gives the empty
            // list and empty enemy slots that the other tests count on.
            foreach (ItemState item in ItemState.List) item.Reset();
            CharacterState.Player.Reset(CharacterState.CharacterType.Player);
            foreach (CharacterState enemy in CharacterState.EnemyArray) enemy.Reset(CharacterState.CharacterType.Enemy);
        }

        [Fact]
        public void SavedGameComesBackAfterResetAndLoad()
        {
            string before = Directory.GetCurrentDirectory();
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // Save and Load work against the current directory, so switching to an empty folder
            // makes the first Load return false and keeps any existing save data out of the test.
            Directory.SetCurrentDirectory(folder);
            try
            {
                NewGame();
                //初回の起動ではデータ.txtがないので読み込まない
                Assert.False(SaveData.Load());

                CharacterState player = CharacterState.Player;
                player.MaxHP = 31;
                // A fractional HP checks that NowHP is saved and loaded without rounding.
                player.NowHP = 12.5f;
                player.LV = 3;
                player.Power = 9;
                player.EXP = 7;
                player.FloorCount = 4;
                player.TurnLimit = 500;
                player.IsFindStairs = true;
                // No turn count is set with Sleep, yet AbnormalLimitTurn is expected to be 10
                // after loading, so that value comes from setting or restoring Sleep rather than
                // from this test.
                player.Abnormal = CharacterState.AbnormalType.Sleep;
                player.IsUseParalysisGuardItem = true;
                player.Weapon.EquipWeaponPlusNumber = 5;
                player.Ring.AddPower = 10;
                player.Ring.IsMagicGuard = true;
                // Enemy slot 1 is used so the load can be shown to leave slot 0 empty instead of
                // moving enemies forward.
                CharacterState enemy = CharacterState.EnemyArray[1];
                enemy.ID = 7;
                enemy.MaxHP = 11;
                enemy.NowHP = 4;
                enemy.Power = 3;
                enemy.EXP = 5;
                enemy.Abnormal = CharacterState.AbnormalType.Confusion;
                enemy.AbnormalLimitTurn = 6;
                enemy.AttackCount = 2;
                ItemState item = ItemState.List[0];
                item.ID = 0;
                item.ItemType = ItemData.ItemType.Weapon;
                item.PlusNumber = 4;
                item.IsEquip = true;

                Assert.True(SaveData.Save());
                NewGame();
                Assert.True(SaveData.Load());

                Assert.Equal(3, player.LV);
                Assert.Equal(31f, player.MaxHP);
                Assert.Equal(12.5f, player.NowHP);
                Assert.Equal(9, player.Power);
                Assert.Equal(7, player.EXP);
                Assert.Equal(4, player.FloorCount);
                Assert.Equal(500, player.TurnLimit);
                Assert.True(player.IsFindStairs);
                Assert.Equal(CharacterState.AbnormalType.Sleep, player.Abnormal);
                Assert.Equal(10, player.AbnormalLimitTurn);
                Assert.True(player.IsUseParalysisGuardItem);
                Assert.Equal(5, player.Weapon.EquipWeaponPlusNumber);
                Assert.Equal(10, player.Ring.AddPower);
                Assert.True(player.Ring.IsMagicGuard);
                // Only IsMagicGuard was set, so the poison guard must come back false rather than
                // share its value.
                Assert.False(player.Ring.IsPoisonGuard);

                Assert.True(CharacterState.EnemyArray[0].IsNull);
                Assert.Equal(7, enemy.ID);
                Assert.Equal(11f, enemy.MaxHP);
                Assert.Equal(4f, enemy.NowHP);
                Assert.Equal(3, enemy.Power);
                Assert.Equal(5, enemy.EXP);
                Assert.Equal(CharacterState.AbnormalType.Confusion, enemy.Abnormal);
                Assert.Equal(6, enemy.AbnormalLimitTurn);
                Assert.Equal(2, enemy.AttackCount);

                Assert.Equal(0, item.ID);
                Assert.Equal(ItemData.ItemType.Weapon, item.ItemType);
                Assert.Equal(4, item.PlusNumber);
                Assert.True(item.IsEquip);
                // Item slot 1 was never filled, so it must load as empty rather than copy slot 0.
                Assert.True(ItemState.List[1].IsNull);
            }
            finally
            {
                // The original directory is restored first, then the temporary folder and the save
                // file in it are removed, even when an assertion fails.
                Directory.SetCurrentDirectory(before);
                Directory.Delete(folder, true);
            }
        }
    }
}
