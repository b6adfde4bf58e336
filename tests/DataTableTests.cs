/*
 * Checks that the embedded data tables are complete and consistent. Every item and enemy enum
 * member has a row whose ID equals its index. Item types sit in bands ordered by enum value, and
 * every enemy has positive stats. Each of the 40 floors draws only enemies from its chapter's ID
 * range.
 */
using System;
using Xunit;

namespace Moe_Dun.Game
{
    /// <summary>
    /// 埋め込みリソースのデータ表
    /// </summary>
    public class DataTableTests
    {
        [Fact]
        public void TablesLoadWhole()
        {
            Assert.Equal(Enum.GetValues(typeof(ItemData.ItemName)).Length, ItemData.Array.Count);
            for (int i = 0; i < ItemData.Array.Count; i++)
            {
                ItemData item = ItemData.Array[i];
                ItemData.ItemName name = (ItemData.ItemName)i;
                // Sword alone is a weapon. Then come rings up to MagicGuardRing, books up to
                // ParalysisBook and sticks up to DeleteStick, and every later name is a use item,
                // so reordering the enum breaks this check.
                ItemData.ItemType type =
                    name == ItemData.ItemName.Sword ? ItemData.ItemType.Weapon :
                    name <= ItemData.ItemName.MagicGuardRing ? ItemData.ItemType.Ring :
                    name <= ItemData.ItemName.ParalysisBook ? ItemData.ItemType.Book :
                    name <= ItemData.ItemName.DeleteStick ? ItemData.ItemType.Stick : ItemData.ItemType.UseItem;
                Assert.Equal(i, item.ID);
                Assert.Equal(type, item.Type);
                Assert.NotEmpty(item.Name);
                Assert.NotEmpty(item.Message);
            }

            Assert.Equal(Enum.GetValues(typeof(EnemyData.EnemyName)).Length, EnemyData.Array.Count);
            for (int i = 0; i < EnemyData.Array.Count; i++)
            {
                EnemyData enemy = EnemyData.Array[i];
                Assert.Equal(i, enemy.ID);
                Assert.NotEmpty(enemy.Name);
                Assert.True(enemy.HP > 0 && enemy.Power > 0 && enemy.EXP > 0 && enemy.AttackCount >= 1);
            }
            //爆弾娘は傷ついてから爆発する
            Assert.True(EnemyData.Array[(int)EnemyData.EnemyName.BombGirl].HP > 40);

            //各階の敵はその階の章の敵（ActionList.EnemyAttackPatternSelect の区切り）
            int[] chapterFirstID = { 0, 13, 29, 43, EnemyData.Array.Count };
            Assert.Equal(40, EnemyEncouterData.Array.Length);
            for (int floor = 0; floor < EnemyEncouterData.Array.Length; floor++)
            {
                // Ten floors make a chapter, and Math.Min keeps the result at 3 or below. For
                // example, floor 25 gives chapter 2, so its IDs must lie between 29 and 42.
                int chapter = Math.Min(floor / 10, 3);
                Assert.NotEmpty(EnemyEncouterData.Array[floor]);
                foreach (int id in EnemyEncouterData.Array[floor])
                    Assert.InRange(id, chapterFirstID[chapter], chapterFirstID[chapter + 1] - 1);
            }
        }
    }
}
